/*
 * Drives the second-factor step of a login as a small state machine and returns the token it
 * yields. ExecuteWithHttp wraps a session, the context from authentication, a UI and an HTTP
 * client in one flow object, then Run picks a starting state from the context's method and device
 * count. Each state's Next asks the UI or calls the service, then returns a new state, itself to
 * repeat a prompt, or a terminal state. ResolvedState ends with a token; ErrorState ends without
 * one and makes Run throw. Every state reads session, context, UI and client through the shared
 * flow object.
 */
using System;
using System.Linq;

namespace Daldevel.TrueKeyManagement
{
    /// <summary>
    /// One instance serves a single run and is only created by ExecuteWithHttp; the nested state
    /// classes read its private fields directly.
    /// </summary>
    class AuthenticationFlow
    {
        private readonly TrueKeyService.VaultSession session;
        private readonly IHttpClient http;
        /// <summary>
        /// Supplies username, secret, device list and method to every state; it is never changed
        /// during a run.
        /// </summary>
        private readonly AuthenticationFlow.AuthenticationContext context;
        private readonly ITrueKeyUI ui;

        private AuthenticationFlow(TrueKeyService.VaultSession session, AuthenticationFlow.AuthenticationContext context, ITrueKeyUI ui, IHttpClient http)
        {
            this.session = session;
            this.context = context;
            this.ui = ui;
            this.http = http;
        }

        /// <summary>
        /// Creates a new HttpClient for the run; callers that supply their own client go through
        /// ExecuteWithHttp instead.
        /// </summary>
        public static string Execute(TrueKeyService.VaultSession session, AuthenticationFlow.AuthenticationContext context, ITrueKeyUI ui)
        {
            return ExecuteWithHttp(session, context, ui, new HttpClient());
        }

        public static string ExecuteWithHttp(TrueKeyService.VaultSession session, AuthenticationFlow.AuthenticationContext context, ITrueKeyUI ui, IHttpClient http)
        {
            // Returns the token from the terminal ResolvedState, or throws when the flow ends in
            // ErrorState, on Cancel or on an unexpected answer.
            return new AuthenticationFlow(session, context, ui, http).Run(context.Method);
        }

        /// <summary>
        /// Chooses the first state; for example Push with 2 devices opens the chooser, with 1
        /// device pushes straight to device 0, and with none falls back to email.
        /// </summary>
        private AuthenticationFlow.FlowState CreateInitialState(AuthenticationFlow.AuthMethod method)
        {
            switch (method)
            {
                case AuthenticationFlow.AuthMethod.Token:
                    // Skips every prompt: Run sees a completed state at once and returns the
                    // context's token as it is.
                    return new AuthenticationFlow.ResolvedState(context.Token);
                case AuthenticationFlow.AuthMethod.Email:
                    // Starts waiting for an email without sending one first, unlike
                    // SendEmailState.
                    return new AuthenticationFlow.ConstantSource();
                case AuthenticationFlow.AuthMethod.Device:
                    // More than one device asks the user to pick; otherwise the wait starts on
                    // device 0 without sending a push first.
                    if (context.Devices.Length > 1)
                    {
                        return new AuthenticationFlow.ChooseDeviceState();
                    }
                    else
                    {
                        return new AuthenticationFlow.NumericSource(0);
                    }
                case AuthenticationFlow.AuthMethod.Manual:
                    // Manual always shows the chooser, whatever the device count.
                    return new AuthenticationFlow.ChooseDeviceState();
                case AuthenticationFlow.AuthMethod.Push:
                case AuthenticationFlow.AuthMethod.Sms:
                    // Push and Sms share one path.
                    if (context.Devices.Length == 0)
                    {
                        return new AuthenticationFlow.SendEmailState();
                    }
                    else if (context.Devices.Length == 1)
                    {
                        return new AuthenticationFlow.ResendToDeviceState(0);
                    }
                    else
                    {
                        return new AuthenticationFlow.ChooseDeviceState();
                    }
                default:
                    // Any other value, such as an integer cast to AuthMethod outside the declared
                    // members, ends here.
                    throw new InvalidOperationException($"Is2faTypeSupported=({method}) 0x0009B46E");
            }
        }

        /// <summary>
        /// Loops until a state reports IsComplete; only ResolvedState and ErrorState do, so
        /// choosing Resend keeps the loop going while Check always ends it.
        /// </summary>
        private string Run(AuthenticationFlow.AuthMethod method)
        {
            AuthenticationFlow.FlowState state = this.CreateInitialState(method);
            while (!state.IsComplete)
            {
                state = state.Next(this);
            }

            // ErrorState leaves HasResult false, so its message goes into the exception text
            // instead of being returned.
            if (state.HasResult)
            {
                return state.Result;
            }
            else
            {
                throw new InvalidOperationException($"is2faEvent.IsError=({state.Result}) 0x0009AF33");
            }
        }

        /// <summary>
        /// Name is what the user sees in prompts; DeviceId is where push requests go.
        /// </summary>
        public class DeviceEntry
        {
            public readonly string DeviceId;
            public readonly string Name;

            /// <summary>
            /// Arguments come name first, then id.
            /// </summary>
            public DeviceEntry(string name, string deviceId)
            {
                this.Name = name;
                this.DeviceId = deviceId;
            }
        }

        /// <summary>
        /// Input to a run, built by the authentication call; Devices must not be null because
        /// several states read its Length.
        /// </summary>
        public class AuthenticationContext
        {
            public readonly AuthenticationFlow.DeviceEntry[] Devices;
            public readonly string Username;
            public readonly AuthenticationFlow.AuthMethod Method;
            public readonly string Token;
            public readonly string Secret;

            public AuthenticationContext(AuthenticationFlow.AuthMethod method, string secret, string username, AuthenticationFlow.DeviceEntry[] devices, string token)
            {
                this.Method = method;
                this.Secret = secret;
                this.Username = username;
                this.Devices = devices;
                this.Token = token;
            }

            /// <summary>
            /// True only for the Token method with a non-empty Token; Vault.Open skips trusting the
            /// device when it is true.
            /// </summary>
            public bool NeedsToken
            {
                get
                {
                    if (this.Method == AuthenticationFlow.AuthMethod.Token)
                    {
                        return !String.IsNullOrEmpty(this.Token);
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Offers every device plus email in one prompt and starts whichever the user picks.
        /// </summary>
        private class ChooseDeviceState : AuthenticationFlow.FlowState
        {
            private const int FirstDeviceAnswer = 3;

            public override AuthenticationFlow.FlowState Next(AuthenticationFlow flow)
            {
                ITrueKeyUI.Answer answer;
                string[] names = flow.context.Devices.Select((device) => device.Name).ToArray();
                // Each device gets the answer value 3 plus its position, then Email is appended;
                // with 2 devices the offered answers are 3, 4 and Email.
                ITrueKeyUI.Answer[] answers = Enumerable.Range(0, flow.context.Devices.Length).Select((position) => (ITrueKeyUI.Answer)(FirstDeviceAnswer + position)).Concat(new ITrueKeyUI.Answer[] { ITrueKeyUI.Answer.Email }).ToArray();

                // Cancel is handled even though it is not in the offered list.
                switch (answer = flow.ui.AskToChooseOob(names, flow.context.Username, answers))
                {
                    case ITrueKeyUI.Answer.Cancel:
                        throw new UserCancelledException("Login cancelled 0x0009B15B");
                    case ITrueKeyUI.Answer.Email:
                        // Sends the email here because the email wait state only sends again on
                        // Resend.
                        TrueKeyService.SendVerificationEmail(flow.session, flow.context.Username, flow.context.Secret, flow.http);
                        return new AuthenticationFlow.ConstantSource();
                    default:
                        {
                            // Maps the answer back to a device position: value 4 gives index 1.
                            int index = (int)answer - FirstDeviceAnswer;

                            // Answers below 3 or past the last device fall through to the
                            // exception.
                            if (index >= 0)
                            {
                                if (index < flow.context.Devices.Length)
                                {
                                    // Pushes to the chosen device, then waits on that same index.
                                    TrueKeyService.SendPushNotification(flow.session, flow.context.Devices[index].DeviceId, flow.context.Secret, flow.http);
                                    return new AuthenticationFlow.NumericSource(index);
                                }
                            }

                            throw new InvalidOperationException($"Answer=({answer}) 0x0009B7DB");
                        }
                }
            }
        }

        /// <summary>
        /// Terminal state holding the value Run returns; it is stored unchecked, so a null or empty
        /// context token in the Token method comes back unchanged.
        /// </summary>
        private class ResolvedState : AuthenticationFlow.FlowState
        {
            private readonly string result;

            public ResolvedState(string result)
            {
                this.result = result;
            }

            public override bool IsComplete
            {
                get
                {
                    return true;
                }
            }

            public override bool HasResult
            {
                get
                {
                    return true;
                }
            }

            public override string Result
            {
                get
                {
                    return this.result;
                }
            }
        }

        /// <summary>
        /// Terminal state without a result: Result gives the message, which Run puts into its
        /// exception.
        /// </summary>
        private class ErrorState : AuthenticationFlow.FlowState
        {
            private readonly string message;

            public ErrorState(string message)
            {
                this.message = message;
            }

            public override bool IsComplete
            {
                get
                {
                    return true;
                }
            }

            public override string Result
            {
                get
                {
                    return this.message;
                }
            }
        }

        /// <summary>
        /// Starting state for Push or Sms with no devices: sends one email, then hands over to the
        /// email wait.
        /// </summary>
        private class SendEmailState : AuthenticationFlow.FlowState
        {
            public override AuthenticationFlow.FlowState Next(AuthenticationFlow flow)
            {
                TrueKeyService.SendVerificationEmail(flow.session, flow.context.Username, flow.context.Secret, flow.http);
                return new AuthenticationFlow.ConstantSource();
            }
        }

        /// <summary>
        /// Starting state for Push or Sms with exactly one device: pushes once to that device, then
        /// waits on it.
        /// </summary>
        private class ResendToDeviceState : AuthenticationFlow.FlowState
        {
            private readonly int deviceIndex;

            public ResendToDeviceState(int deviceIndex)
            {
                this.deviceIndex = deviceIndex;
            }

            public override AuthenticationFlow.FlowState Next(AuthenticationFlow flow)
            {
                TrueKeyService.SendPushNotification(flow.session, flow.context.Devices[this.deviceIndex].DeviceId, flow.context.Secret, flow.http);
                return new AuthenticationFlow.NumericSource(this.deviceIndex);
            }
        }

        /// <summary>
        /// Defaults describe a state that is not terminal; subclasses override Next, or override
        /// IsComplete and Result to end the run. Reading Result on a state that is not terminal, or
        /// calling Next on a terminal one, throws.
        /// </summary>
        private abstract class FlowState
        {
            public virtual bool IsComplete
            {
                get
                {
                    return false;
                }
            }

            public virtual bool HasResult
            {
                get
                {
                    return false;
                }
            }

            public virtual string Result
            {
                get
                {
                    throw new InvalidOperationException("0x0009B7ED");
                }
            }

            public virtual AuthenticationFlow.FlowState Next(AuthenticationFlow flow)
            {
                throw new InvalidOperationException("0x0009B7ED");
            }

            /// <summary>
            /// Shared by both wait states after Check: one PollToken call, where a non-null token
            /// ends the run successfully and null ends it in ErrorState.
            /// </summary>
            protected AuthenticationFlow.FlowState ResolveToken(AuthenticationFlow flow)
            {
                string token = TrueKeyService.PollToken(flow.session, flow.context.Secret, flow.http);
                if (token != null)
                {
                    return new AuthenticationFlow.ResolvedState(token);
                }
                else
                {
                    return new AuthenticationFlow.ErrorState("0x0009B810");
                }
            }
        }

        /// <summary>
        /// Waits for the user to confirm an email, offering Check and Resend.
        /// </summary>
        private class ConstantSource : AuthenticationFlow.FlowState
        {
            public override AuthenticationFlow.FlowState Next(AuthenticationFlow flow)
            {
                ITrueKeyUI.Answer answer;

                answer = flow.ui.AskToWaitForEmail(flow.context.Username, new ITrueKeyUI.Answer[]
                {
                    ITrueKeyUI.Answer.Check,
                    ITrueKeyUI.Answer.Resend
                });
                switch (answer)
                {
                    case ITrueKeyUI.Answer.Check:
                        return this.ResolveToken(flow);
                    case ITrueKeyUI.Answer.Resend:
                        TrueKeyService.SendVerificationEmail(flow.session, flow.context.Username, flow.context.Secret, flow.http);
                        // Returning the same instance makes Run show the wait prompt again.
                        return this;
                    case ITrueKeyUI.Answer.Cancel:
                        throw new UserCancelledException("Login cancelled 0x0009B15B");
                    default:
                        throw new InvalidOperationException($"Answer=({answer}) 0x0009B7DB");
                }
            }
        }

        /// <summary>
        /// Waits for confirmation on the device at deviceIndex, which must be a valid position in
        /// the context's Devices.
        /// </summary>
        private class NumericSource : AuthenticationFlow.FlowState
        {
            private readonly int deviceIndex;

            public NumericSource(int deviceIndex)
            {
                this.deviceIndex = deviceIndex;
            }

            public override AuthenticationFlow.FlowState Next(AuthenticationFlow flow)
            {
                ITrueKeyUI.Answer answer;

                answer = flow.ui.AskToWaitForOob(flow.context.Devices[this.deviceIndex].Name, flow.context.Username, new ITrueKeyUI.Answer[] {
                    ITrueKeyUI.Answer.Check,
                    ITrueKeyUI.Answer.Resend,
                    ITrueKeyUI.Answer.Email
                });
                switch (answer)
                {
                    case ITrueKeyUI.Answer.Check:
                        return this.ResolveToken(flow);
                    case ITrueKeyUI.Answer.Resend:
                        TrueKeyService.SendPushNotification(flow.session, flow.context.Devices[this.deviceIndex].DeviceId, flow.context.Secret, flow.http);
                        return this;
                    // Switching to email sends it first; the flow then stays in the email wait and
                    // never returns to this device.
                    case ITrueKeyUI.Answer.Email:
                        TrueKeyService.SendVerificationEmail(flow.session, flow.context.Username, flow.context.Secret, flow.http);
                        return new AuthenticationFlow.ConstantSource();
                    case ITrueKeyUI.Answer.Cancel:
                        throw new UserCancelledException("Login cancelled 0x0009B15B");
                    default:
                        throw new InvalidOperationException($"Answer=({answer}) 0x0009B7DB");
                }
            }
        }

        public enum AuthMethod
        {
            Token,
            Device,
            Manual,
            Email,
            Push,
            Sms
        }
    }
}
