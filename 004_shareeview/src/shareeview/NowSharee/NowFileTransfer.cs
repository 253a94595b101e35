using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowFileTransfer : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowFileTransfer(IntPtr channel) : base(channel)
        {
        }

        // ==================================================
        // Methods
        // ==================================================
        public int Cancel(IntPtr session)
        {
            return NativeNow.NowFileTransferChannel_Cancel(NowPointer, session);
        }

        public IntPtr GetSessionById(int id)
        {
            return NativeNow.NowFileTransferChannel_GetSessionById(NowPointer, (ushort)id);
        }

        public void OpenChannel()
        {
        }

        public int Resume(IntPtr session)
        {
            return NativeNow.NowFileTransferChannel_Resume(NowPointer, session);
        }

        public int Retry(ref IntPtr session, string filename, int sessionId)
        {
            using (var filenameStr = new NativeUtf8String(filename))
            {
                return NativeNow.NowFileTransferChannel_Retry(NowPointer, ref session, filenameStr.Ptr, (ushort)sessionId);
            }
        }

        public int SendFile(ref IntPtr session, string filename)
        {
            using (var filenameStr = new NativeUtf8String(filename))
            {
                return NativeNow.NowFileTransferChannel_Create(NowPointer, ref session, filenameStr.Ptr);
            }
        }

        public void SetCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                if (NativeNow.NowTie_SetCallback(NowPointer, nameStr.Ptr, WaykMarshaller.GetDelegateAddress(function)) != 1)
                {
                    Console.Write("Error trying to set callback '" + name + "'");
                }
            }
        }
        
        public int StartChannel()
        {
            return NativeNow.NowFileTransferChannel_Start(NowPointer);
        }

        public void StopChannel()
        {
            NativeNow.NowFileTransferChannel_Stop(NowPointer);
        }

        public int Suspend(IntPtr session)
        {
            return NativeNow.NowFileTransferChannel_Suspend(NowPointer, session);
        }
    }
}
