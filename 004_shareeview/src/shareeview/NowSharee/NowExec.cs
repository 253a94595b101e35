using System;
using System.Runtime.InteropServices;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowExec : NowObject
    {
        private const uint NOW_EXEC_RUN = 0x0001;
        private const uint NOW_EXEC_CMD = 0x0002;
        private const uint NOW_EXEC_SHELL = 0x0004;
        private const uint NOW_EXEC_PROCESS = 0x0008;

        private const uint NOW_EXEC_BATCH = 0x0010;
        private const uint NOW_EXEC_POWERSHELL = 0x0020;
        private const uint NOW_EXEC_APPLESCRIPT = 0x0040;
        
        // ==================================================
        // Constructors
        // ==================================================
        public NowExec(IntPtr iface) : base(iface)
        {
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public IntPtr AppleScript(string content)
        {
            return Run(NOW_EXEC_APPLESCRIPT, content);
        }

        public IntPtr Batch(string content)
        {
            return Run(NOW_EXEC_BATCH, content);
        }
        
        public int Cancel(IntPtr session)
        {
            return NativeNow.NowExecChannel_Cancel(NowPointer, session);
        }
        
        public IntPtr Cmd(string command)
        {
            return Run(NOW_EXEC_CMD, command);
        }

        public int Execute(ref IntPtr session, IntPtr parameters)
        {
            return NativeNow.NowExecChannel_Execute(NowPointer, ref session, parameters, NowPointer);
        }

        public IntPtr PowerShell(string content)
        {
            return Run(NOW_EXEC_POWERSHELL, content);
        }
        
        public IntPtr Run(string command)
        {
            return Run(NOW_EXEC_RUN, command);
        }
        
        public void SetCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                if (NativeNow.NowTie_SetRemoteExecCallback(NowPointer, nameStr.Ptr, 
                    WaykMarshaller.GetDelegateAddress(function)) != 1)
                {
                    Console.WriteLine("Error trying to set callback '" + name + "'");
                }
            }
        }

        public IntPtr Shell(string content, string shell)
        {
            var session = IntPtr.Zero;
            NowExecSessionParameters p = default(NowExecSessionParameters);
            p.execStyle = NOW_EXEC_SHELL;
            p.command = content;
            p.parameters = shell;
            var paramsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(p));
            Marshal.StructureToPtr(p, paramsPtr, false);
            Execute(ref session, paramsPtr);
            return session;
        }

        public IntPtr StartProcess(string filename, string p, string directory)
        {
            var session = IntPtr.Zero;
            NowExecSessionParameters i = default(NowExecSessionParameters);
            i.execStyle = NOW_EXEC_PROCESS;
            i.command = filename;
            i.directory = directory;
            i.parameters = p;
            var paramsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(i));
            Marshal.StructureToPtr(i, paramsPtr, false);
            Execute(ref session, paramsPtr);
            return session;
        }

        public void StopChannel()
        {
            NativeNow.NowExecChannel_Stop(NowPointer);
        }
        
        private IntPtr Run(uint type, string content)
        {
            var session = IntPtr.Zero;
            NowExecSessionParameters parameters = default(NowExecSessionParameters);
            parameters.execStyle = type;
            parameters.command = content;
            var paramsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(parameters));
            Marshal.StructureToPtr(parameters, paramsPtr, false);
            Execute(ref session, paramsPtr);
            return session;
        }
    }
}
