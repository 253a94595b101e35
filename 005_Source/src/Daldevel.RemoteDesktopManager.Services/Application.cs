/*
 * Holds a process-wide stack of clients, with the active client on top, and drives startup and
 * shutdown. Run starts a 100 ms timer that raises Tick, sets the certificate check, loads
 * localization, the business manager and options, then calls ServiceMediator.Run. Shutdown asks
 * every ShutdownRequested handler and, unless one refuses, stops the timer, the mediator and each
 * client from the top down.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static class Application
    {
        private static readonly Stack<IBaseClient> _clientStack = new Stack<IBaseClient>();
        /// <summary>
        /// True only while EvaluateShutdownCondition runs, including while clients shut down; it is
        /// false again afterwards whether or not shutdown went ahead.
        /// </summary>
        private static bool shuttingDown;
        private static Timer tickTimer;

        public delegate bool ShutdownRequestHandler();

        public static event Action<IBaseClient> ClientAdded;

        public static event ShutdownRequestHandler ShutdownRequested;

        public static event Action Tick;

        public static IBaseClient ActiveClient
        {
            get
            {
                lock (_clientStack)
                {
                    // Stack.Peek throws InvalidOperationException when no client was pushed, so
                    // check HasClient first.
                    return _clientStack.Peek();
                }
            }
        }

        public static bool HasClient
        {
            get { return _clientStack.Count > 0; }
        }

        public static bool ShuttingDown
        {
            get { return shuttingDown; }
        }

        public static void Initialise()
        {
            ServiceMediator.DefaultInitialise();
            ApplicationManager.InDesign = false;
        }
        public static IBaseClient PopClient()
        {
            lock (_clientStack)
            {
                return _clientStack.Pop();
            }
        }

        public static void PushClient(IBaseClient client)
        {
            lock (_clientStack)
            {
                _clientStack.Push(client);
            }

            if (ClientAdded != null)
            {
                ClientAdded(client);
            }

        }

        public static void Run()
        {

            // The first Tick can fire on a thread-pool thread before the setup steps below finish.
            tickTimer = new Timer(Tick_Tick, null, 0, 100);

            SetServicePointManagerOptions();
            LocalizationManager.Initialize();
            ApplicationManager.InitializeBusinessManager();
            OptionManager.LoadOptions();
            ServiceMediator.Run();
        }

        public static void Shutdown()
        {
            EvaluateShutdownCondition();
        }

        private static void ShutdownClients()
        {
            tickTimer.Dispose();
            ServiceMediator.Shutdown();
            lock (_clientStack)
            {
                while (_clientStack.Count > 0)
                {
                    // The client is popped only after its Shutdown returns, so it is still
                    // ActiveClient while shutting down.
                    var client = _clientStack.Peek();
                    client.Shutdown();
                    _clientStack.Pop();
                }
            }
        }


        private static void SetServicePointManagerOptions()
        {
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
        }

        private static void Tick_Tick(object state)
        {
            // The local copy keeps a handler removed on another thread from nulling the event
            // between the check and the call.
            var tickCallback = Tick;

            if (tickCallback != null)
            {
                tickCallback();
            }
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when SslPolicyErrors reports no error at all.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private static bool ShutdownRequest()
        {
            var shutdownRequest = ShutdownRequested;
            if (shutdownRequest != null)
            {
                // Handlers are asked in subscription order; the first that returns false vetoes
                // the shutdown and the rest are not asked. With no handlers the shutdown is
                // allowed.
                foreach (ShutdownRequestHandler handler in shutdownRequest.GetInvocationList())
                {
                    if (!handler())
                        return false;
                }
            }
            return true;
        }

        private static void EvaluateShutdownCondition()
        {
            shuttingDown = true;

            if (ShutdownRequest())
                ShutdownClients();

            shuttingDown = false;
        }

    }
}
