/*
 * Runs a connection's configured event actions at points in its lifecycle: init (the
 * pre-connection prompt), before connect, after connect and after disconnect. Each entry point
 * reads one ConnectionEventInfo from the connection's Events and passes it to ExecuteOnEventInfo,
 * which switches on the event type to run a command line or script, a macro, a message or a
 * clipboard copy. Before connect can also wake the host with Wake-on-LAN and poll its port,
 * returning false to abort when that fails. After connect can start a timer that, once the
 * configured delay has passed, runs a typing macro on the connection in Typing mode.
 */
using System.Timers;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Timer = System.Timers.Timer;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class EventManager
    {
        /// <summary>
        /// With no prompt message this returns true without asking; otherwise the user's answer to
        /// the prompt decides whether the connection goes ahead.
        /// </summary>
        public static bool PromptBeforeConnectionMessage(ConnectionEvents events)
        {
            return string.IsNullOrEmpty(events.BeforeConnectionPromptMessage) || UIService.PromptBeforeConnectionMessage(events);
        }

        /// <summary>
        /// Execute on after connect event from connection OR his parents list.
        /// </summary>
        /// <param name="connection">Connection to start from</param>
        /// <returns>True if we should continue the open connection event.</returns>
        public static bool ExecuteOnAfterConnect(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // The result of ExecuteOnEventInfo is discarded here, so a failed event, such as a
            // macro the security role denies, does not stop the flow: any non-null connection
            // returns true.
            ConnectionEventInfo ei = connection.Events.GetAfterConnectEvent();
            ExecuteOnEventInfo(ei, connection);
            
            if (connection.Events.AfterConnectionTypingMacroEnabled)
            {
                ExecuteTypingMacro(connection);
            }

            return true;
        }

        public static bool ExecuteOnAfterDisconnect(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            ConnectionEventInfo ei = connection.Events.GetAfterDisconnectEvent();

            //The check in automatically must be run here for external disconnect
            ActionService.CheckInAutomaticallyOnClose(ConnectionManager.FindConnection(connection.ID));

            // The automatic check-in above runs whatever the event does; only the event's result
            // is returned.
            return ExecuteOnEventInfo(ei, connection);
        }

        public static bool ExecuteOnBeforeConnect(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // This result is kept, but a Wake-on-LAN failure or an unreachable host overrides it
            // with false.
            ConnectionEventInfo ei = connection.Events.GetBeforeConnectEvent(false);
            bool result = ExecuteOnEventInfo(ei, connection);

            var connectionPowerOnMode = connection.Events.BeforeConnectionPowerOnMode;
            bool isReachable = true;
            int port = 0;

            if (connectionPowerOnMode == BeforeConnectionPowerOnMode.WakeOnLAN)
            {
                // A HostPort below 1 counts as unset. For example, a HostPort of 0 falls back to
                // the connection type's default port.
                if (connection.HostPort < 1)
                {
                    port = ConnectionTypeManager.GetDefaultPort(connection);
                }
                else
                {
                    port = connection.HostPort;
                }

                if (!PingManager.WakeUp(connection))
                {
                    UIService.ShowErrorMessage(MsgResources.WakeOnLANFailedPleaseVerifyYourSettings, false);
                    return false;
                }

                // Reachability must now be proven by the port scan. Without Wake-on-LAN,
                // isReachable stays true and no scan happens.
                isReachable = false;

                UIService.ShowWaitProgress(string.Format(MsgResources.TryingToReachHostOnPortX, port), () =>
                {
                    // The loop runs the retry count plus one times. With a retry count of 3, up to
                    // 4 scans run, stopping at the first success. The assignment stores each
                    // scan's result in the captured isReachable, which is checked below.
                    for (int i = 0; i <= connection.Events.BeforeConnectionWOLRetryCount; i++)
                    {
                        if (isReachable = PingManager.ExecutePortScan(connection.Host, port, connection.Events.BeforeConnectionWOLPortScanTimeout)) break;
                    }
                });

            }

            if (!isReachable)
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.TheHostIsUnreachableOnPortX, port), false);
                return false;
            }

            return result;
        }

        public static bool ExecuteOnConnectionInit(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // When the prompt is marked late, init skips it here and lets the connection proceed.
            if (connection.Events.BeforeConnectionPromptMessageLate)
            {
                return true;
            }

            return PromptBeforeConnectionMessage(connection.Events);
        }

        /// <summary>
        /// Execute all event on connection
        /// </summary>
        /// <param name="ei">Event info to execute</param>
        /// <param name="owner">Connection Owner</param>
        /// <returns>True if do to continue</returns>
        private static bool ExecuteOnEventInfo(ConnectionEventInfo ei, Connection owner)
        {
            // A null event info gives false, which the before-connect and after-disconnect paths
            // pass on as their result.
            if (ei == null)
            {
                return false;
            }

            switch (ei.EventType)
            {
                // Default falls through to the final return true, so it acts like None and runs
                // nothing.
                case ConnectionEventType.Default:
                    break;
                case ConnectionEventType.None:
                    return true;
                case ConnectionEventType.CommandLine:
                    BusinessHelper.RunCommandLine(ei.CommandLine, ei.UseDefaultWorkingDirectory, null, ei.WaitForExit, ei.Timeout, true, ei.Pause);
                    return true;
                case ConnectionEventType.Script:
                    // This differs from the CommandLine case only in running ScriptFileName
                    // instead of CommandLine.
                    BusinessHelper.RunCommandLine(ei.ScriptFileName, ei.UseDefaultWorkingDirectory, null, ei.WaitForExit, ei.Timeout, true, ei.Pause);
                    return true;
                case ConnectionEventType.Macro:
                    Connection connection = ConnectionManager.FindConnection(ei.MacroScriptConnectionID);

                    // A macro connection that is not found is skipped with true, while a security
                    // denial returns false and stops the caller.
                    if (connection == null)
                    {
                        return true;
                    }

                    if (!SecurityRoleManager.CanExecute(connection))
                    {
                        return false;
                    }
                    
                    ActionService.ExecuteMacroScript(owner, connection, ExecuteMacroScriptMode.FromAssociatedEvent);
                    break;
                case ConnectionEventType.Prompt:
                    if (!string.IsNullOrEmpty(ei.PromptMessage))
                    {
                        UIService.ShowMessage(ei.PromptMessage);
                    }
                    break;
                case ConnectionEventType.CopyToClipboard:
                    // Variables in the text are expanded before it is copied.
                    ClipboardManager.Copy(VariableManager.ExpandVariables(ei.CopyToClipboard), false);
                    break;
                default:
                    return true;
            }

            return true;
        }
        
        public static void ExecuteTypingMacro(Connection connection)
        {
            // && binds tighter than ||. The timer is skipped for Custom mode with empty macro
            // text, or for Typing mode with an empty macro ID; any other mode starts it.
            if (connection.Events.AfterConnectionMode == AfterConnectionMacroMode.Custom &&
                string.IsNullOrEmpty(connection.Events.AfterConnectionTypingMacro) ||
                connection.Events.AfterConnectionMode == AfterConnectionMacroMode.Typing &&
                string.IsNullOrEmpty(connection.Events.AfterConnectionTypingMacroID))
            {
                return;
            }
            ConnectionTimerTyper ctt = new ConnectionTimerTyper(connection);
            ctt.Elapsed += ctt_Elapsed;
            // The interval is in milliseconds: one second plus the delay in seconds. A delay of 2
            // gives 3000 ms.
            ctt.Interval = 1000 + connection.Events.AfterConnectionTypingMacroInitialDelay*1000;
            ctt.Start();
        }

        /// <summary>
        /// A Timer that carries its connection, so the static Elapsed handler can recover it from
        /// the sender.
        /// </summary>
        class ConnectionTimerTyper : Timer
        {
            private readonly Connection connection;
            public ConnectionTimerTyper(Connection connection)
            {
                this.connection = connection;
            }
            public Connection Connection
            {
                get { return this.connection; }
            }
        }

        static void ctt_Elapsed(object sender, ElapsedEventArgs e)
        {
            Timer timer = sender as Timer;
            // Stopping on the first tick means the timer fires only once.
            timer.Stop();

            ConnectionTimerTyper ctt = timer as ConnectionTimerTyper;

            if (ctt == null)
            {
                return;
            }

            // Only Typing mode acts here, so a timer started in Custom mode fires and does
            // nothing. The macro connection is looked up by its ID when the timer fires.
            if (ctt.Connection.Events.AfterConnectionMode == AfterConnectionMacroMode.Typing)
            {
                ActionService.ExecuteTypingMacro(ConnectionManager.FindConnection(ctt.Connection.Events.AfterConnectionTypingMacroID), ExecuteMacroScriptMode.FromAssociatedEvent, ctt.Connection);
            }
        }
    }
}
