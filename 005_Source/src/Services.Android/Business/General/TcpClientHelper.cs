/*
 * Opens a TcpClient with a limit on the wait by running the blocking TcpClient constructor on a
 * background thread and joining it for the given number of milliseconds. The worker stores either
 * the connected client or the caught exception in fields, and Connect reads those fields after the
 * join. A timeout throws TimeoutException, and a failed connect rethrows the worker's exception.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class TcpClientHelper
    {
        private readonly string _hostname;

        private readonly int _port;

        private readonly int _timeout;

        private bool _done = false;

        private TcpClient _tcpClient;

        private Exception _exception;

        public TcpClientHelper(string hostname, int port, int timeout_milliseconds)
        {
            _hostname = hostname;
            _port = port;
            _timeout = timeout_milliseconds;
        }

        public TcpClient Connect()
        {
            // Clearing _exception keeps an error from an earlier call from being rethrown now.
            _done = false;
            _exception = null;

            Thread thread = new Thread(this.BeginConnect)
            {
                IsBackground = true
            };

            thread.Start();
            // Join returns false while the worker is still running: with a 5000 ms timeout and a
            // host that takes 8 seconds to answer, this throws TimeoutException.
            if (!thread.Join(_timeout))
            {
                thread.Abort();
                throw new TimeoutException($"Unable to connect to {_hostname}:{_port}.");
            }

            if (_exception != null)
            {
                thread.Abort();
                throw _exception;
            }

            thread.Abort();
            return _tcpClient;
        }

        protected void BeginConnect()
        {
            try
            {
                _tcpClient = new TcpClient(_hostname, _port);
                _done = true;
            }
            catch (Exception ex)
            {
                _exception = ex;
            }
        }
    }
}
