using System;
using System.Runtime.InteropServices;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowSharee : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowSharee(WaykShareeSettings settings) : base(IntPtr.Zero)
        {
            NowShareeSettings = new NowSettings();
            NowShareeSettings.SetQualityMode(settings.QualityMode);
            NowShareeSettings.SetPreferRelay(settings.PreferRelay);
            NowShareeSettings.SetTargetHostName(settings.Hostname);
            NowShareeSettings.SetTargetPassword(settings.Password);
            NowShareeSettings.SetTargetPort((uint)settings.Port);
            NowPointer = NativeNow.NowSharee_New(NowShareeSettings.NowPointer);
            NativeNow.NowTransport_WSAStartup();
        }
        
        // ==================================================
        // Properties
        // ==================================================
        public NowSettings NowShareeSettings { get; private set; }

        // ==================================================
        // Methods
        // ==================================================
		public void Close(int status)
        {
            NativeNow.NowSharee_Close(NowPointer, (uint) status);
        }

        public int Connect(int authTimeout)
        {
            uint count;
            var ret = -1;
            var host = NowShareeSettings.GetTargetHostName();
            var port = NowShareeSettings.GetTargetPort();
            bool isAddress;

            using (var targetStr = new NativeUtf8String(host))
            {
                if (NativeNow.NowProto_ParseId(targetStr.Ptr) < 0)
                {
                    return -1;
                }

                isAddress = NativeNow.NowTransport_IsAddress(targetStr.Ptr, 0);
            }

            string url = isAddress && host.Length > 7 ? host + ":" + port.ToString() : host;

            var nowEvent = NativeNow.WinPR_CreateEvent(IntPtr.Zero, true, false, IntPtr.Zero);

            using (var urlStr = new NativeUtf8String(url))
            {
                ret = NativeNow.NowSharee_ConnectUrl(NowPointer, urlStr.Ptr, 10000, nowEvent);
            }

            // Wait for authentication
            var events = new IntPtr[64];
            uint wait = 0;

            while (ret > 0)
            {
                count = 0;
                events[count++] = nowEvent;

                var size = Marshal.SizeOf(typeof(IntPtr)) * events.Length;
                var pUnmanagedEvents = Marshal.AllocHGlobal(size);
                var pInputUnmanagedEvents = pUnmanagedEvents + Marshal.SizeOf(nowEvent);
                Marshal.Copy(events, 0, pUnmanagedEvents, events.Length);
                count += NativeNow.NowSharee_GetEventHandles(NowPointer, pInputUnmanagedEvents);
                Marshal.Copy(pUnmanagedEvents, events, 0, events.Length);
                Marshal.FreeHGlobal(pUnmanagedEvents);

                var waitAction = new Action(() =>
                {
                    wait = NativeNow.NowTie_WaitForMultipleObjects(count, events, false, (uint)(authTimeout * 1000));
                });

                IAsyncResult waitTask = waitAction.BeginInvoke(null, null);

                if (!waitTask.AsyncWaitHandle.WaitOne((authTimeout * 1000)) || wait == 0x102) // WAIT_TIMEOUT
                {
                    waitAction.EndInvoke(waitTask);
                    Free();
                    ret = -1;
                    break;
                }

                if (wait == uint.MaxValue)
                {
                    ret = -1;
                    break;
                }
                
                if (wait == 0)
                {
                    ret = 0;
                    break;
                }

                ret = NativeNow.NowSharee_CheckEventHandles(NowPointer);

                if (ret <= 0)
                {
                    break;
                }

                if (NativeNow.NowSharee_GetState(NowPointer) == NowState.NOW_AUTHENTICATING)
                {
                    ret = 1;
                    break;
                }

                if (NativeNow.NowSharee_GetState(NowPointer) == NowState.NOW_FAILED)
                {
                    ret = 0;
                    break;
                }
            }
            return ret;
        }

		public void Free()
        {
            if (NowPointer != IntPtr.Zero)
            {
                NativeNow.NowSharee_Free(NowPointer);
                NowPointer = IntPtr.Zero;
            }
        }

        public IntPtr GetCapabilities()
        {
            return NativeNow.NowSharee_GetCapabilities(NowPointer);
        }

        public UInt32 GetStatus(IntPtr sharee)
        {
            return NativeNow.NowSharee_GetStatus(sharee);
        }

        public UInt32 GetSurfaceHeight()
        {
            return NativeNow.NowSharee_GetSurfaceHeight(NowPointer);
        }

        public UInt32 GetSurfaceWidth()
        {
            return NativeNow.NowSharee_GetSurfaceWidth(NowPointer);
        }

        public string GetTargetPassword()
        {
            return WaykMarshaller.GetUtf8String(NativeNow.NowSettings_GetTargetPassword(NowShareeSettings.NowPointer));
        }

        public string GetTargetUsername()
        {
            return WaykMarshaller.GetUtf8String(NativeNow.NowSettings_GetTargetUsername(NowShareeSettings.NowPointer));
        }

        public void RegisterCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowSharee_RegisterCallback(NowPointer, nameStr.Ptr, 
                    WaykMarshaller.GetDelegateAddress(function), NowPointer);
            }
        }

        public int SendActionEvent(byte flags, ushort code)
        {
            return NowPointer == IntPtr.Zero ? 0 : NativeNow.NowSharee_SendActionEvent(NowPointer, (NowInputActionFlags)flags, (NowInputAction)code);
        }

        public int SendAssociateRequest(IntPtr sharee, ushort flags, uint sessionId)
        {
            return NativeNow.NowSharee_SendAssociateRequest(sharee, flags, sessionId);
        }

        public int SendKeyboardEvent(byte flag, ushort code)
        {
            return NowPointer == IntPtr.Zero ? 0 : NativeNow.NowSharee_SendKeyboardEvent(NowPointer, flag, code);
        }
        
        public int SendMouseEvent(byte flag, int x, int y)
        {
            return NowPointer == IntPtr.Zero ? 0 : NativeNow.NowSharee_SendMouseEvent(NowPointer, flag, x, y);
        }

        public int SendMouseScrollEvent(byte flag, int x, int y)
        {
            return NowPointer == IntPtr.Zero ? 0 : NativeNow.NowSharee_SendScrollEvent(NowPointer, flag, x, y);
        }
        
        public int SendToggleEvent(byte flag, ushort keys)
        {
            return NowPointer == IntPtr.Zero ? 0 : NativeNow.NowSharee_SendToggleEvent(NowPointer, flag, keys);
        }

        public int SendUnicodeEvent(byte flag, byte[] code)
        {
            return NowPointer == IntPtr.Zero ? 0 : NativeNow.NowSharee_SendUnicodeEvent(NowPointer, flag, code);
        }

        public bool Start()
        {
            return NativeNow.NowSharee_Start(NowPointer) == 1;
        }
    }
}
