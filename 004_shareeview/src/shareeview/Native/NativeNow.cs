using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// P/Invoke declarations of the Wayk Now native core, as the viewer calls them. Strings are UTF-8 (NativeUtf8String),
    /// objects are opaque pointers owned by the core, callbacks are registered by name.
    /// </summary>
    public static class NativeNow
    {
        const string Library = "NowNative";

        // ==================================================
        // NowAccessControl
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowAccessControl_CanEnable(IntPtr access, ushort id);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowAccessControl_GetReasonText(uint id, uint reason);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowAccessControl_IsEnabled(IntPtr access, ushort id);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowAccessControl_RegisterCallback(IntPtr access, IntPtr name, IntPtr function, IntPtr param);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowAccessControl_SendRequest(IntPtr access, ushort id, int flags);

        // ==================================================
        // NowApp
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowApp_Get();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowApp_IsEnterpriseVersion(IntPtr app);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowApp_LoadLicense(IntPtr app);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowApp_Release();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowApp_SetDownloadPath(IntPtr app, IntPtr path);

        // ==================================================
        // NowAuth, NowPfp
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowAuth_Free(IntPtr auth);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowAuth_GetPfp(IntPtr auth);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowAuth_Init(IntPtr auth);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowAuth_IsSupported(IntPtr auth, NowAuthType type);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowAuth_RegisterCallback(IntPtr auth, IntPtr name, IntPtr function, IntPtr param);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowAuth_SetPassword(IntPtr auth, IntPtr password);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowAuth_SetType(IntPtr auth, NowAuthType type);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowAuth_SetUsername(IntPtr auth, IntPtr username);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowPfp_GetQuestion(IntPtr pfp);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowPfp_RegisterCallback(IntPtr pfp, IntPtr name, IntPtr function, IntPtr param);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowPfp_SetAnswer(IntPtr pfp, IntPtr answer);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowPfp_SetFriendlyName(IntPtr pfp, IntPtr name);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowPfp_SetFriendlyText(IntPtr pfp, IntPtr text);

        // ==================================================
        // NowCapabilities, NowCert, NowCertStore
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowCapabilities_GetInputActionDef(IntPtr capabilities, NowInputAction action);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowCert_GetRawData(IntPtr cert, ref IntPtr data);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowCertStore_AddException(IntPtr store, IntPtr cert, IntPtr hostname);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowCertStore_Get();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowCertStore_Release();

        // ==================================================
        // Channels: NowClipboardChannel, NowExecChannel, NowFileTransferChannel, NowTie
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowClipboardChannel_Start(IntPtr channel);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowClipboardChannel_Stop(IntPtr channel);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowExecChannel_Cancel(IntPtr channel, IntPtr session);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowExecChannel_Execute(IntPtr channel, ref IntPtr session, IntPtr parameters, IntPtr param);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowExecChannel_Stop(IntPtr channel);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowFileTransferChannel_Cancel(IntPtr channel, IntPtr session);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowFileTransferChannel_Create(IntPtr channel, ref IntPtr session, IntPtr filename);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowFileTransferChannel_GetSessionById(IntPtr channel, ushort id);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowFileTransferChannel_Resume(IntPtr channel, IntPtr session);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowFileTransferChannel_Retry(IntPtr channel, ref IntPtr session, IntPtr filename, ushort id);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowFileTransferChannel_Start(IntPtr channel);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowFileTransferChannel_Stop(IntPtr channel);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowFileTransferChannel_Suspend(IntPtr channel, IntPtr session);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowFileTransferSessionContext_GetFileName(IntPtr session);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong NowFileTransferSessionContext_GetFileSize(IntPtr session);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowFileTransferSessionContext_GetId(IntPtr session);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong NowFileTransferSessionContext_GetTransferSize(IntPtr session);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowTie_SetCallback(IntPtr channel, IntPtr name, IntPtr function);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowTie_SetRemoteExecCallback(IntPtr channel, IntPtr name, IntPtr function);

        // ==================================================
        // NowCodec
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowCodec_Decode(IntPtr codec, IntPtr dstData, uint dstStep, uint x, uint y, uint width,
            uint height, IntPtr srcData, uint srcSize, ushort codecId);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowCodec_Reset(IntPtr codec);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowCodec_SetSize(IntPtr codec, uint width, uint height);

        // ==================================================
        // NowDenClient
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowDenClient_EditEnter(IntPtr den);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowDenClient_EditLeave(IntPtr den);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowDenClient_Get();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowDenClient_RegisterCallback(IntPtr den, IntPtr name, IntPtr function, IntPtr param);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowDenClient_SetEnabled(IntPtr den, bool enabled);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowDenClient_SetOnDemand(IntPtr den, bool onDemand);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowDenClient_SetSettings(IntPtr den, IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowDenClient_SetUrl(IntPtr den, IntPtr url);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowDenClient_Start(IntPtr den);

        // ==================================================
        // NowI18n
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowI18n_Get(bool create);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowI18n_Init(IntPtr i18n);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowI18n_SetLanguage(IntPtr i18n, IntPtr language);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowT(IntPtr text);

        // ==================================================
        // NowInput, NowKeyboard
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowInput_Free(IntPtr input);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowInput_IsEnabled(IntPtr input);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowInput_RegisterCallback(IntPtr input, IntPtr name, IntPtr function, IntPtr param);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowInput_ToggleViewOnlyMode(IntPtr input);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowKeyboard_Free(IntPtr keyboard);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowKeyboard_Input(IntPtr keyboard, uint input);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowKeyboard_New();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowKeyboard_RegisterCallback(IntPtr keyboard, IntPtr name, IntPtr function, IntPtr param);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint NowTie_GetVirtualKeyCodeFromKeyCode(uint keycode, uint flags);

        // ==================================================
        // NowSettings
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint NowSettings_GetLoggingLevel(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowSettings_GetPreferRelay(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern NowQualityMode NowSettings_GetQualityMode(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSettings_GetTargetHostname(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSettings_GetTargetId(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSettings_GetTargetPassword(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint NowSettings_GetTargetPort(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSettings_GetTargetUsername(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSettings_New(int flags, IntPtr parent);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSettings_SetLoggingLevel(IntPtr settings, uint level);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSettings_SetPreferRelay(IntPtr settings, bool preferRelay);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSettings_SetQualityMode(IntPtr settings, NowQualityMode mode);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSettings_SetTargetHostname(IntPtr settings, IntPtr hostname);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSettings_SetTargetId(IntPtr settings, IntPtr id);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSettings_SetTargetPassword(IntPtr settings, IntPtr password);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSettings_SetTargetPort(IntPtr settings, uint port);

        // ==================================================
        // NowSharee, NowShared
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowShared_GetAccessControl(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowShared_GetInput(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowShared_GetSurfaceManager(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_CheckEventHandles(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSharee_Close(IntPtr sharee, uint status);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_Closing(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_ConnectUrl(IntPtr sharee, IntPtr url, int timeout, IntPtr stopEvent);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowSharee_Free(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSharee_GetAuth(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSharee_GetCapabilities(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSharee_GetCodec(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint NowSharee_GetEventHandles(IntPtr sharee, IntPtr events);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern NowState NowSharee_GetState(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint NowSharee_GetStatus(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint NowSharee_GetSurfaceHeight(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint NowSharee_GetSurfaceWidth(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSharee_New(IntPtr settings);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_RegisterCallback(IntPtr sharee, IntPtr name, IntPtr function, IntPtr param);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_SendActionEvent(IntPtr sharee, NowInputActionFlags flags, NowInputAction action);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_SendAssociateRequest(IntPtr sharee, ushort flags, uint sessionId);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_SendKeyboardEvent(IntPtr sharee, byte flags, ushort code);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_SendMouseEvent(IntPtr sharee, byte flags, int x, int y);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_SendScrollEvent(IntPtr sharee, byte flags, int x, int y);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_SendToggleEvent(IntPtr sharee, byte flags, ushort keys);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_SendUnicodeEvent(IntPtr sharee, byte flags, byte[] code);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSharee_Start(IntPtr sharee);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowStatus_GetText(uint status);

        // ==================================================
        // NowSurfaceManager
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowSurfaceManager_GetSurface(IntPtr manager, ushort index);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSurfaceManager_GetSurfaceCount(IntPtr manager);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort NowSurfaceManager_GetSurfaceId(IntPtr manager);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowSurfaceManager_SelectSurface(IntPtr manager, ushort index);

        // ==================================================
        // Transport, protocol, events
        // ==================================================
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowProto_ParseId(IntPtr target);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint NowTie_WaitForMultipleObjects(uint count, IntPtr[] handles, bool waitAll, uint milliseconds);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowTransport_IsAddress(IntPtr target, int flags);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int NowTransport_WSAStartup();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WinPR_CreateEvent(IntPtr attributes, bool manualReset, bool initialState, IntPtr name);
    }
}
