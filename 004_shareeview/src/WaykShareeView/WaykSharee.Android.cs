/*
 * Connects a native remote-desktop sharee library to managed code by building the Now* wrappers,
 * registering static callbacks with them and turning each callback into a C# event. Native code
 * calls back with a pointer. The shared static contexts map resolves that pointer to the instance
 * that owns it, and the callback then raises the event or returns a fixed default. Initialize must
 * run first because it creates the wrappers, fills contexts and subscribes the built-in handlers.
 * Start then sizes Renderer and the codec before starting the session, and frames return through
 * OnUpdate into Renderer.Buffer, while outgoing input flows from the Handle* and Send* methods
 * through nowSharee and nowKeyboard, with mouse button state carried in currentMouseFlags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Daldevel.Wayk.Net;
using Daldevel.Wayk.Native;
using WaykView;

namespace WaykSharee
{
    /// <summary>
    /// This class is an abstraction around some Wayk Now's functions and structures for the Sharee application
    /// </summary>
    public class WaykSharee : Sharee, IRendered, IVirtualKeyCodeHandler
    {
        /// <summary>
        /// Input bit flags. KeyExtended has the same value as the 0x0100 bit that SendKeyboardKeys
        /// ORs into extended keys. MouseDown has the same value as the 0x8000 bit that
        /// GetMouseFlags sets for a press.
        /// </summary>
        public const int KeyDown = 0x4000;
        public const int KeyExtended = 0x100;
        public const int KeyUp = 0x8000;
        public const int MouseDown = 0x8000;
        public const int MouseLeft = 0x1;
        public const int MouseMiddle = 0x4;
        public const int MouseMove = 0x800;
        public const int MouseRight = 0x2;
        public const int MouseWheelDown = 0x200;
        public const int MouseWheelUp = 0x300;

        /// <summary>
        /// Virtual key code constants. Of these, only VK_CAPITAL is compared by name, in
        /// WaykSharee_KeyboardGetToggleKeys.
        /// </summary>
        public const ushort VK_CAPITAL = 0x14;
        public const ushort VK_CONTROL = 0xA2;
        public const ushort VK_LSHIFT = 0xA0;
        public const ushort VK_LWIN = 0x15B; //Map to 0x5B
        public const ushort VK_MENU = 0xA4;
        public const ushort VK_TAB = 0x09;

        /// <summary>
        /// Static map from native object pointers to the WaykSharee that owns them. Every static
        /// callback looks up its first pointer argument here to find its instance. Initialize adds
        /// the sharee, auth, access, input and keyboard pointers, WaykSharee_OnChannelOpen adds the
        /// file transfer and exec pointers, and WaykSharee_OnAuthBegin adds the Pfp pointer. A
        /// callback whose pointer is missing only logs a warning and returns its default.
        /// </summary>
        readonly static NativeContextDictionary<WaykSharee> contexts = new NativeContextDictionary<WaykSharee>();

        /// <summary>
        /// Initialize creates all of these wrappers except four. nowClipboard, nowFileTransfer and
        /// nowExec are created by WaykSharee_OnChannelOpen when a channel with that name opens, and
        /// nowPfp is created by WaykSharee_OnAuthBegin. Methods that use a wrapper before it exists
        /// throw NullReferenceException.
        /// </summary>
        NowAccess nowAccess;
        NowApp nowApp;
        NowAuth nowAuth;
        NowCapabilities nowCapabilities;
        NowClipboard nowClipboard;
        NowCodec nowCodec;
        NowDen nowDen;
        NowExec nowExec;
        NowFileTransfer nowFileTransfer;
        NowInput nowInput;
        NowKeyboard nowKeyboard;
        Daldevel.Wayk.Net.NowLicense nowLicense;
        NowPfp nowPfp;
        NowSharee nowSharee;
        NowSurfaceManager nowSurfaceManager;

        /// <summary>
        /// These delegates live in readonly instance fields, and the ones handed to
        /// RegisterCallback or SetCallback stay reachable as long as this object does. A delegate
        /// that was collected while native code still held its function pointer would fault on its
        /// next invocation, so these must not become locals.
        /// </summary>
        readonly fnAccessControlOnEnable accessControlEnableCallback = AccessControlEnableCallback;
        readonly fnAccessControlOnFailure accessControlFailureCallback = AccessControlFailureCallback;

        readonly fnFileTransferOnAbort fileTransferAbortCallback = FileTransferAbortCallback;
        readonly fnFileTransferOnCancelReq fileTransferCancelReqCallback = FileTransferCancelReqCallback;
        readonly fnFileTransferOnFinish fileTransferFinishCallback = FileTransferFinishCallback;
        readonly fnFileTransferOnResumeReq fileTransferResumeReqCallback = FileTransferResumeReqCallback;
        readonly fnFileTransferOnSuspendReq fileTransferSuspendReqCallback = FileTransferSuspendReqCallback;
        readonly fnFileTransferOnSuspendRsp fileTransferSuspendRspCallback = FileTransferSuspendRspCallback;
        readonly fnFileTransferOnCancelRsp fileTransferCancelRspCallback = FileTransferCancelRspCallback;
        readonly fnFileTransferOnResumeRsp fileTransferResumeRspCallback = FileTransferResumeRspCallback;
        readonly fnFileTransferOnRetryRsp fileTransferRetryRspCallback = FileTransferRetryRspCallback;

        readonly fnFileTransferOnUpdate fileTransferUpdateCallback = FileTransferUpdateCallback;
        readonly fnInputOnMouseCursor mouseCursorCallback = MouseCursorCallback;
        readonly fnInputOnMousePosition mousePositionCallback = MousePositionCallback;
        readonly fnInputOnMouseState mouseStateCallback = MouseStateCallback;
        readonly fnShareeOnAssociateInfo onAssociateInfoCallback = OnAssociateInfoCallback;

        readonly fnAuthOnClientBegin onAuthBeginCallback = OnAuthBeginCallback;

        readonly fnAuthOnFailure onAuthFailureCallback = OnAuthFailureCallback;
        readonly fnAuthOnSuccess onAuthSuccessCallback = OnAuthSuccessCallback;

        readonly fnShareeChannelClose onChannelCloseCallback = OnChannelCloseCallback;

        readonly fnShareeChannelOpen onChannelOpenCallback = OnChannelOpenCallback;
        readonly fnExecOnAbort onExecAbortCallback = OnExecAbortCallback;
        readonly fnExecOnResult onExecResultCallback = OnExecResultCallback;
        readonly fnExecOnOutput onOutputCallback = OnOutputCallback;

        readonly fnKeyboardGetToggleKeys onKeyboardGetToggleKeysCallback = OnKeyboardGetToggleKeysCallback;
        readonly fnKeyboardGetKeyState onKeyboardKeyStateCallback = OnKeyboardKeyStateCallback;
        readonly fnKeyboardOnOutput onKeyboardOuputCallback = OnKeyboardOuputCallback;
        readonly fnKeyboardOnToggle onKeyboardToggleCallback = OnKeyboardToggleCallback;
        readonly fnAuthOnPfpChallenge onPfpChallengeCallback = OnPfpChallengeCallback;

        readonly fnShareeOnSurfaceListReq onSurfaceListRequestCallback = OnSurfaceListRequestCallback;
        readonly fnShareeTerminated onTerminatedCallback = OnTerminatedCallback;
        readonly fnShareeGraphicsUpdate onUpdateCallback = OnSurfaceUpdateCallback;
        readonly fnShareeVerifyCertificate onVerifyCertificateCallback = OnVerifyCertificateCallback;

        readonly fnChatOnNameChange onNameChangeCallback = OnNameChangeCallback;
        readonly fnChatOnSync onSyncCallback = OnSyncCallback;
        readonly fnChatOnText onTextCallback = OnTextCallback;
        readonly fnDenClientOnStateChange onStateChange = OnDenClientOnStateChangeCallback;


        /// <summary>
        /// Read by WaykSharee_KeyboardGetToggleKeys to pick one toggle bit.
        /// </summary>
        int toggleKey;
        /// <summary>
        /// Mouse flags from the last press or Send*Mouse* call. HandleMouseMove resends this value
        /// with each new position, and HandleMouseUp resets it to zero.
        /// </summary>
        byte currentMouseFlags;

        public event AccessControlEnableEventHandler AccessControlEnable;
        public event AccessControlFailureEventHandler AccessControlFailure;
        public event FileTransferAbortEventHandler FileTransferAbort;
        public event FileTransferCancelReqEventHandler FileTransferCancelReq;
        public event FileTransferCancelRspEventHandler FileTransferCancelRsp;
        public event FileTransferCreateReqEventHandler FileTransferCreateReq;
        public event FileTransferFinishEventHandler FileTransferFinish;
        public event FileTransferOnGetOutputPathEventHandler FileTransferOnGetOutputPath;

        public event FileTransferResumeReqEventHandler FileTransferResumeReq;
        public event FileTransferResumeRspEventHandler FileTransferResumeRsp;
        public event FileTransferRetryRspEventHandler FileTransferRetryRsp;
        public event FileTransferSuspendReqEventHandler FileTransferSuspendReq;
        public event FileTransferSuspendRspEventHandler FileTransferSuspendRsp;

        public event FileTransferUpdateEventHandler FileTransferUpdate;

        //Input
        public event MouseCursorEventHandler MouseCursor;

        //Input
        public event MousePositionEventHandler MousePosition;

        public event MouseStateEventHandler MouseState;
        public event OnAssociateInfoEventHandler OnAssociateInfo;
        public event OnAssociateResponseEventHandler OnAssociateResponse;
        public event OnAuthBeginEventHandler OnAuthBegin;
        public event OnAuthFailureEventHandler OnAuthFailure;
        public event OnAuthSuccessEventHandler OnAuthSuccess;
        public event OnChannelCloseEventHandler OnChannelClose;
        public event OnChannelOpenEventHandler OnChannelOpen;
        public event OnCloseEventHandler OnClose;

        public event OnDenClientOnStateChangeEventHandler OnDenClientOnStateChange;
        public event OnExecAbortEventHandler OnExecAbort;

        //NowExec
        public event OnExecResultEventHandler OnExecResult;

        public event OnKeyboardGetToggleKeysEventHandler OnKeyboardGetToggleKeys;

        public event OnKeyboardKeyStateEventHandler OnKeyboardKeyState;

        public event OnKeyboardOuputEventHandler OnKeyboardOuput;

        //NowKeyboard
        public event OnKeyboardToggleEventHandler OnKeyboardToggle;

        public event OnNameChangeEventHandler OnNameChange;
        public event OnOutputEventHandler OnOutput;
        public event OnPfpChallengeEventHandler OnPfpChallenge;
        public event OnSurfaceListRequestEventHandler OnSurfaceListRequest;
        public event OnSurfaceListResponseEventHandler OnSurfaceListResponse;
        public event OnSyncEventHandler OnSync;
        public event OnTerminatedEventHandler OnTerminated;
        public event OnTextEventHandler OnText;
        public event OnUpdateEventHandler OnUpdate;
        public event OnVerifyCertificateEventHandler OnVerifyCertificate;
        public static object CursorImage { get; set; }

        /// <summary>
        /// Must be assigned before Start and before any GraphicsUpdate arrives. Start,
        /// InitializeRender and WaykSharee_OnUpdate all dereference it without a null check.
        /// </summary>
        public IRenderer Renderer { get; set; }
        /// <summary>
        /// Hides the base Settings with the typed settings. Everything in this class reads this
        /// property, including AuthType, Password, Language and DenAddress.
        /// </summary>
        public new WaykShareeSettings Settings { get; set; }

        public WaykSharee(WaykShareeSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Void callback, so whatever int the OnNameChange handler returns is discarded. An unknown
        /// ctx is logged and the event is not raised.
        /// </summary>
        static void OnNameChangeCallback(IntPtr ctx, uint timestamp, IntPtr friendlyName)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return;
            }

            context.OnNameChange?.Invoke(ctx, timestamp, friendlyName);
        }

        static void OnSyncCallback(IntPtr ctx, uint timestamp, uint capabilities, IntPtr friendlyName, NowChatStatus presence, IntPtr statusText)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return;
            }

            context.OnSync?.Invoke(ctx, timestamp, capabilities, friendlyName, presence, statusText);
        }

        /// <summary>
        /// The native flags byte widens implicitly to the handler's uint parameter.
        /// </summary>
        static void OnTextCallback(IntPtr ctx, byte flags, uint timestamp, uint messageId, IntPtr text)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return;
            }

            context.OnText?.Invoke(ctx, flags, timestamp, messageId, text);
        }

        /// <summary>
        /// Follows the same shape as most int callbacks below. It returns 0 when ctx is not in
        /// contexts, and otherwise returns the handler's result, or 1 when no handler is attached.
        /// The NowDenState enum is passed to the handler as its int value.
        /// </summary>
        static int OnDenClientOnStateChangeCallback(IntPtr ctx, NowDenState state)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }
            return context.OnDenClientOnStateChange?.Invoke(ctx, (int)state) ?? 1;
        }

        /// <summary>
        /// The lookup key is the channel argument. A channel callback is routed only if that exact
        /// pointer was added to contexts.
        /// </summary>
        static int OnChannelOpenCallback(IntPtr channel, IntPtr name, uint id, IntPtr iface)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.OnChannelOpen?.Invoke(channel, name, id, iface) ?? 1;
        }

        static int OnChannelCloseCallback(IntPtr channel, IntPtr name, uint id, IntPtr iface)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.OnChannelClose?.Invoke(channel, name, id, iface) ?? 1;
        }

        /// <summary>
        /// Raises OnUpdate. In Initialize this is wired to WaykSharee_OnUpdate, which decodes the
        /// frame into Renderer.Buffer.
        /// </summary>
        static int OnSurfaceUpdateCallback(IntPtr ctx, IntPtr graphics)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnUpdate?.Invoke(ctx, graphics) ?? 1;
        }

        /// <summary>
        /// Raises OnSurfaceListRequest. Initialize wires it to WaykSharee_OnSurfaceListRequest,
        /// which resizes the codec.
        /// </summary>
        static int OnSurfaceListRequestCallback(IntPtr ctx, IntPtr listReq)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnSurfaceListRequest?.Invoke(ctx, listReq) ?? 1;
        }

        static int OnTerminatedCallback(IntPtr ctx, IntPtr sharee)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnTerminated?.Invoke(ctx, sharee) ?? 1;
        }

        /// <summary>
        /// Unlike most callbacks, this one defaults to 0 when no handler is attached. With the
        /// built-in handler it returns 1 only for an AuthType the handler can set up.
        /// </summary>
        static int OnAuthBeginCallback(IntPtr auth)
        {
            WaykSharee context;

            if (contexts.TryGetValue(auth, out context) == false) {
                LogInvalidContext(auth);
                return 0;
            }

            return context.OnAuthBegin?.Invoke(auth) ?? 0;
        }

        static int OnAssociateInfoCallback(IntPtr ctx, IntPtr sharee, IntPtr info)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnAssociateInfo?.Invoke(ctx, sharee, info) ?? 1;
        }

        static int OnAssociateResponseCallback(IntPtr ctx, IntPtr sharee, IntPtr response)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnAssociateResponse?.Invoke(ctx, sharee, response) ?? 1;
        }

        /// <summary>
        /// The access control callbacks are keyed by ctx, which Initialize registers as the
        /// nowAccess pointer.
        /// </summary>
        static int AccessControlEnableCallback(IntPtr ctx, IntPtr access, ushort id)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            var result = context.AccessControlEnable?.Invoke(ctx, access, id) ?? 1;

            return result;
        }

        static int AccessControlFailureCallback(IntPtr ctx, IntPtr access, ushort id, ushort reason)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            var result = context.AccessControlFailure?.Invoke(ctx, access, id, reason) ?? 1;

            return result;
        }

        /// <summary>
        /// Maps the bool handler result onto an int. Example: a handler returning false gives 0. A
        /// handler returning true gives 1. With no handler, the null-conditional result is null,
        /// null == false is false, and the callback therefore also returns 1.
        /// </summary>
        static int OnPfpChallengeCallback(IntPtr ctx, IntPtr pfp, IntPtr challenge)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            if (context.OnPfpChallenge?.Invoke(ctx, pfp, challenge) == false)
                return 0;

            return 1;
        }

        /// <summary>
        /// Native coordinates are signed shorts cast to ushort for the handler, so a negative value
        /// wraps around. Example: x = -5 arrives as 65531.
        /// </summary>
        static int MousePositionCallback(IntPtr ctx, IntPtr input, byte flags, short x, short y)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.MousePosition?.Invoke(ctx, input, flags, (ushort)x, (ushort)y) ?? 1;
        }

        static int MouseCursorCallback(IntPtr ctx, IntPtr input, IntPtr cursor)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.MouseCursor?.Invoke(ctx, input, cursor) ?? 1;
        }

        static int MouseStateCallback(IntPtr ctx, IntPtr input, byte state)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.MouseState?.Invoke(ctx, input, state) ?? 1;
        }

        /// <summary>
        /// The file transfer callbacks are keyed by channel. They resolve only after
        /// WaykSharee_OnChannelOpen has added nowFileTransfer.NowPointer to contexts.
        /// </summary>
        static int FileTransferUpdateCallback(IntPtr channel, IntPtr session)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferUpdate?.Invoke(channel, session) ?? 1;
        }

        static int FileTransferFinishCallback(IntPtr channel, IntPtr session)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferFinish?.Invoke(channel, session) ?? 1;
        }

        static int FileTransferCancelReqCallback(IntPtr channel, IntPtr session, IntPtr req)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferCancelReq?.Invoke(channel, session, req) ?? 1;
        }

        static int FileTransferSuspendReqCallback(IntPtr channel, IntPtr session, IntPtr req)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferSuspendReq?.Invoke(channel, session, req) ?? 1;
        }

        static int FileTransferResumeReqCallback(IntPtr channel, IntPtr session, IntPtr req)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferResumeReq?.Invoke(channel, session, req) ?? 1;
        }

        static int FileTransferCancelRspCallback(IntPtr channel, IntPtr session, IntPtr rsp)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferCancelRsp?.Invoke(channel, session, rsp) ?? 1;
        }

        static int FileTransferSuspendRspCallback(IntPtr channel, IntPtr session, IntPtr rsp)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferSuspendRsp?.Invoke(channel, session, rsp) ?? 1;
        }

        static int FileTransferResumeRspCallback(IntPtr channel, IntPtr session, IntPtr rsp)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferResumeRsp?.Invoke(channel, session, rsp) ?? 1;
        }

        static int FileTransferRetryRspCallback(IntPtr channel, IntPtr session, IntPtr rsp)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferRetryRsp?.Invoke(channel, session, rsp) ?? 1;
        }

        static int FileTransferAbortCallback(IntPtr channel, IntPtr session, IntPtr abort)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferAbort?.Invoke(channel, session, abort) ?? 1;
        }

        static int FileTransferCreateReqCallback(IntPtr channel, IntPtr session, IntPtr req)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return 0;
            }

            return context.FileTransferCreateReq?.Invoke(channel, session, req) ?? 1;
        }

        /// <summary>
        /// Returns string.Empty both when the channel is unknown and when no OnGetOutputPath
        /// handler is attached, so callers cannot tell these cases apart from an empty path.
        /// </summary>
        static string FileTransferGetOutputCallback(IntPtr channel)
        {
            WaykSharee context;

            if (contexts.TryGetValue(channel, out context) == false) {
                LogInvalidContext(channel);
                return string.Empty;
            }

            return context.FileTransferOnGetOutputPath?.Invoke(channel) ?? string.Empty;
        }

        /// <summary>
        /// The exec callbacks resolve through nowExec.NowPointer, which WaykSharee_OnChannelOpen
        /// adds when the exec channel opens.
        /// </summary>
        static int OnOutputCallback(IntPtr execChannel, IntPtr session, IntPtr output, uint length, bool eof, IntPtr param)
        {
            WaykSharee context;

            if (contexts.TryGetValue(execChannel, out context) == false) {
                LogInvalidContext(execChannel);
                return 0;
            }

            return context.OnOutput?.Invoke(execChannel, session, output, length, eof, param) ?? 1;
        }

        static int OnExecResultCallback(IntPtr execChannel, IntPtr session, uint status, IntPtr param)
        {
            WaykSharee context;

            if (contexts.TryGetValue(execChannel, out context) == false) {
                LogInvalidContext(execChannel);
                return 0;
            }

            return context.OnExecResult?.Invoke(execChannel, session, status, param) ?? 1;
        }

        static int OnExecAbortCallback(IntPtr execChannel, IntPtr session, uint status, IntPtr param)
        {
            WaykSharee context;

            if (contexts.TryGetValue(execChannel, out context) == false) {
                LogInvalidContext(execChannel);
                return 0;
            }

            return context.OnExecAbort?.Invoke(execChannel, session, status, param) ?? 1;
        }

        /// <summary>
        /// Auth success and failure both default to 0 without a handler. The built-in handlers
        /// return 1.
        /// </summary>
        static int OnAuthFailureCallback(IntPtr ctx, IntPtr success)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnAuthFailure?.Invoke(ctx, success) ?? 0;
        }

        static int OnAuthSuccessCallback(IntPtr ctx, IntPtr success)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnAuthSuccess?.Invoke(ctx, success) ?? 0;
        }

        /// <summary>
        /// The uint result and flags are cast to int, so values of 0x80000000 and above reach the
        /// handler as negative numbers. Example: 0x80000000 becomes int.MinValue. The default
        /// without a handler is 0.
        /// </summary>
        static int OnVerifyCertificateCallback(IntPtr iface, IntPtr cert, uint result, uint flags)
        {
            WaykSharee context;

            if (contexts.TryGetValue(iface, out context) == false) {
                LogInvalidContext(iface);
                return 0;
            }

            return context.OnVerifyCertificate?.Invoke(iface, cert, (int)result, (int)flags) ?? 0;
        }

        /// <summary>
        /// Initialize wires this to WaykSharee_KeyboardOuput, which unpacks the flags and code from
        /// output.
        /// </summary>
        static int OnKeyboardOuputCallback(IntPtr ctx, IntPtr keyboard, uint output)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnKeyboardOuput?.Invoke(ctx, keyboard, (int)output) ?? 1;
        }

        static int OnKeyboardToggleCallback(IntPtr ctx, IntPtr keyboard, uint toggle)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnKeyboardToggle?.Invoke(ctx, keyboard, (int)toggle) ?? 1;
        }

        /// <summary>
        /// The handler's int is cast to ushort, so bits above 0xFFFF are dropped. With no handler
        /// the callback returns 1.
        /// </summary>
        static ushort OnKeyboardGetToggleKeysCallback(IntPtr ctx, IntPtr keyboard)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return (ushort)(context.OnKeyboardGetToggleKeys?.Invoke(ctx, keyboard) ?? 1);
        }

        static int OnKeyboardKeyStateCallback(IntPtr ctx, IntPtr keyboard, uint key)
        {
            WaykSharee context;

            if (contexts.TryGetValue(ctx, out context) == false) {
                LogInvalidContext(ctx);
                return 0;
            }

            return context.OnKeyboardKeyState?.Invoke(ctx, keyboard, key) ?? 1;
        }

        /// <summary>
        /// CallerMemberName fills in the name of the calling callback, so each warning says which
        /// native callback received a pointer that is not in contexts.
        /// </summary>
        static void LogInvalidContext(IntPtr context, [CallerMemberName] string caller = "")
        {
            Logger.Warning($"Received native callback for {caller} with invalid context {context}");
        }

        /// <summary>
        /// The hostname is converted to a native UTF-8 string that exists only for the duration of
        /// the NowCertStore_AddException call and is disposed right after.
        /// </summary>
        public int AddException(IntPtr store, IntPtr cert, string hostname, int port)
        {
            using (var nativeHostname = new NativeUtf8String(hostname)) {
                return NativeNow.NowCertStore_AddException(store, cert, nativeHostname);
            }
        }

        public void CancelFileTransfer(IntPtr session)
        {
            nowFileTransfer.Cancel(session);
        }

        public int Closing(IntPtr sharee)
        {
            return NativeNow.NowSharee_Closing(sharee);
        }

        public void EditEnter()
        {
            nowDen.EditEnter();
        }

        public bool EditLeave()
        {
            return nowDen.EditLeave();
        }

        /// <summary>
        /// Frees the keyboard wrapper first and then the sharee wrapper.
        /// </summary>
        public void FreeSharee()
        {
            nowKeyboard.Free();
            nowSharee.Free();
        }

        public bool GetAccessControlCanEnabled(int id)
        {
            return nowAccess.CanEnable(id);
        }

        public bool GetAccessControlEnabled(int id)
        {
            return nowAccess.IsEnabled(id);
        }

        /// <summary>
        /// Copies the native message into a managed struct. With default sequential layout, flags
        /// is read from byte offset 8.
        /// </summary>
        public int GetAssociateInfoFlags(IntPtr info)
        {
            var message = Marshal.PtrToStructure<NowAssociateInfoMessageStruct>(info);
            return message.flags;
        }

        /// <summary>
        /// Keys are the labels built by SetSurfaceName and values are surface ids. Dictionary.Add
        /// throws ArgumentException if two surfaces produce the same label, which happens only when
        /// they share both id and rectangle.
        /// </summary>
        public Dictionary<string, ushort> GetAvailableDisplays()
        {
            Dictionary<string, ushort> dict = new Dictionary<string, ushort>();
            var listSurfaceInfo = nowSurfaceManager.GetSurfaces();

            foreach (NowSurfaceDefStruct nowSurface in listSurfaceInfo) {
                dict.Add(SetSurfaceName(nowSurface), nowSurface.surfaceId);
            }
            return dict;
        }

        public IntPtr GetCapabilities()
        {
            return nowSharee.GetCapabilities();
        }

        public IntPtr GetCertStore()
        {
            return NativeNow.NowCertStore_Get();
        }

        public ulong GetFileLength(IntPtr session)
        {
            return NativeNow.NowFileTransferSessionContext_GetFileSize(session);
        }

        public IntPtr GetFileName(IntPtr session)
        {
            return NativeNow.NowFileTransferSessionContext_GetFileName(session);
        }

        public IntPtr GetInputActionDef(IntPtr capabilities, ushort code)
        {
            return nowCapabilities.GetInputActionDef(capabilities, code);
        }

        public string GetQuestion()
        {
            return nowPfp.GetQuestion();
        }

        public IntPtr GetRawData(IntPtr cert, ref IntPtr data)
        {
            return NativeNow.NowCert_GetRawData(cert, ref data);
        }

        /// <summary>
        /// The native reason text is read back as an ANSI string.
        /// </summary>
        public string GetReasonText(int id, int reason)
        {
            return Marshal.PtrToStringAnsi(nowAccess.GetReasonText(id, reason));
        }

        public IntPtr GetSessionById(int sessionId)
        {
            return nowFileTransfer.GetSessionById(sessionId);
        }

        public int GetSessionId(IntPtr session)
        {
            return NativeNow.NowFileTransferSessionContext_GetId(session);
        }

        public uint GetStatus(IntPtr sharee)
        {
            return nowSharee.GetStatus(sharee);
        }

        public ushort GetSurfaceId()
        {
            return nowSurfaceManager.GetSurfaceId();
        }

        public IntPtr GetText(uint status)
        {
            return NativeNow.NowStatus_GetText(status);
        }

        public ulong GetTransferSize(IntPtr session)
        {
            return NativeNow.NowFileTransferSessionContext_GetTransferSize(session);
        }

        public bool GetViewOnlyMode()
        {
            return nowInput.GetViewOnlyMode();
        }

        public uint GetVirtualKeyCodeFromKeyCode(uint keycode, uint flags)
        {
            return nowInput.GetVirtualKeyCodeFromKeyCode(keycode, flags);
        }

        /// <summary>
        /// Builds flags from the single button that changed rather than from the full buttons
        /// state. The result is stored so that later HandleMouseMove calls send the same flags
        /// during a drag.
        /// </summary>
        public bool HandleMouseDown(MouseButtons buttons, MouseButtons button, int x, int y)
        {
            currentMouseFlags = (byte)GetMouseFlags(button, true);

            nowSharee.SendMouseEvent(currentMouseFlags, x, y);
            return true;
        }

        /// <summary>
        /// Sends only the new position with the stored flags. A move after a press therefore
        /// carries the pressed button, and a move after HandleMouseUp carries none.
        /// </summary>
        public bool HandleMouseMove(MouseButtons buttons, int x, int y)
        {
            nowSharee.SendMouseEvent(currentMouseFlags, x, y);

            return true;
        }

        public bool HandleMouseScroll(MouseButtons buttons, int x, int y, int delta)
        {
            nowSharee.SendMouseScrollEvent(0, 0, delta);

            return true;
        }

        /// <summary>
        /// Flags are cleared before sending, so the release goes out with no button bits and later
        /// moves carry none either.
        /// </summary>
        public bool HandleMouseUp(MouseButtons buttons, MouseButtons button, int x, int y)
        {
            currentMouseFlags = 0;

            nowSharee.SendMouseEvent(currentMouseFlags, x, y);
            return true;
        }

        /// <summary>
        /// Key down and key up both go through SendKeyboardKeys and differ only in the keydown
        /// argument. Both methods always return true.
        /// </summary>
        public bool HandleVirtualKeyCodeDown(uint virtualKeyCode)
        {
            SendKeyboardKeys(virtualKeyCode, true);
            return true;
        }

        public bool HandleVirtualKeyCodeUp(uint virtualKeyCode)
        {
            SendKeyboardKeys(virtualKeyCode, false);
            return true;
        }

        public void InitializeRender(uint width, uint height)
        {
            Renderer.InitializeRender(width, height);
        }

        public int LoadLicense()
        {
            return nowApp.LoadLicense();
        }

        public void RegisterCallback(string name, Delegate function)
        {
            nowDen.RegisterCallback(name, function);
        }

        public void ReleaseCertStore()
        {
            NativeNow.NowCertStore_Release();
        }

        public void Reset()
        {
            nowCodec.Reset();
        }

        public void ResumeFileTransfer(IntPtr session)
        {
            nowFileTransfer.Resume(session);
        }

        /// <summary>
        /// The session is passed by ref, so the caller's variable holds whatever pointer the
        /// wrapper leaves in it after the retry.
        /// </summary>
        public void RetryFileTransfer(ref IntPtr session, string filename, int sessionId)
        {
            nowFileTransfer.Retry(ref session, filename, sessionId);
        }

        public int SendActionEvent(byte flags, ushort code)
        {
            return nowSharee.SendActionEvent(flags, code);
        }

        public IntPtr SendAppleScript(string content)
        {
            return nowExec.AppleScript(content);
        }

        /// <summary>
        /// Replies with flags 0 and the sessionId taken from the associate info message. Example:
        /// an info message whose sessionId is 42 produces a request for session 42.
        /// </summary>
        public int SendAssociateRequest(IntPtr sharee, IntPtr info)
        {
            var message = Marshal.PtrToStructure<NowAssociateInfoMessageStruct>(info);

            var returnValue = nowSharee.SendAssociateRequest(sharee, 0, message.sessionId);

            return returnValue;
        }

        public IntPtr SendBatch(string content)
        {
            return nowExec.Batch(content);
        }

        public IntPtr SendCommand(string command)
        {
            return nowExec.Cmd(command);
        }

        public int SendFile(ref IntPtr session, string filename)
        {
            return nowFileTransfer.SendFile(ref session, filename);
        }

        /// <summary>
        /// Adds the 0x0100 extended bit for certain key codes and then sends the key to nowKeyboard
        /// as down (1) or up (0).
        /// </summary>
        public void SendKeyboardKeys(uint code, bool keydown)
        {
            var isDown = keydown ? 1 : 0;
            var extend = false;

            // Only the low byte is range-checked. Any higher bits in code pass through unchanged
            // into the sent value.
            var vkcode = (code & 0xFF);
            // Mapping for extended keys
            if ((vkcode >= 0x21 && vkcode <= 0x28) || vkcode == 0x2D || vkcode == 0x2E || (vkcode >= 0x5B && vkcode <= 0x5D)) {
                extend = true;
            }

            if (code == 0xA1) {
                extend = false;
            }

            // Example: code 0x25 falls in 0x21–0x28, so it is sent as 0x125. VK_LWIN (0x15B) has
            // low byte 0x5B, which is in range, and already contains 0x100, so it is sent
            // unchanged.
            if (extend) {
                code |= 0x0100;
            }

            // code is truncated to ushort and isDown to byte before the native call.
            nowKeyboard.Input((byte)isDown, (ushort)code);
        }

        /// <summary>
        /// Overwrites currentMouseFlags, so following HandleMouseMove calls repeat this flag until
        /// a press or release replaces it.
        /// </summary>
        public void SendMouseEvent(byte flag, int x, int y)
        {
            currentMouseFlags = flag;
            nowSharee.SendMouseEvent(currentMouseFlags, x, y);
        }

        /// <summary>
        /// Also overwrites currentMouseFlags. The next HandleMouseMove therefore resends this
        /// scroll flag with its position.
        /// </summary>
        public void SendMouseScrollEvent(byte flag, int x, int y)
        {
            currentMouseFlags = flag;
            nowSharee.SendMouseScrollEvent(currentMouseFlags, x, y);
        }

        public IntPtr SendPowerShell(string content)
        {
            return nowExec.PowerShell(content);
        }

        public void SendRequest(int id)
        {
            nowAccess.SendRequest(id);
        }

        public IntPtr SendRun(string command)
        {
            return nowExec.Run(command);
        }

        public IntPtr SendShell(string content, string shell)
        {
            return nowExec.Shell(content, shell);
        }

        public IntPtr SendStartProcess(string filename, string parameters, string directory)
        {
            return nowExec.StartProcess(filename, parameters, directory);
        }

        public void SendUnicodeEvent(byte flag, byte[] code)
        {
            nowSharee.SendUnicodeEvent(flag, code);
        }

        public int SetEnabled(bool enabled)
        {
            return nowDen.SetEnabled(enabled);
        }

        public int SetOnDemand(bool onDemand)
        {
            return nowDen.SetOnDemand(onDemand);
        }

        public void SetRenderNewSize(float ratio)
        {
        }

        /// <summary>
        /// Hands the native settings pointer of nowSharee to the den, so it can only run after
        /// Initialize has created nowSharee.
        /// </summary>
        public void SetSettings()
        {
            nowDen.SetSettings(nowSharee.NowShareeSettings.NowPointer);
        }

        public void SetSize(uint width, uint height)
        {
            nowCodec.SetSize(width, height);
        }

        public void SetSurface(ushort id)
        {
            nowSurfaceManager.SetSurface(id);
        }

        public int SetUrl(string url)
        {
            return nowDen.SetUrl(url);
        }

        public int StartDen()
        {
            return nowDen.Start();
        }

        public void StartFileTransferChannel()
        {
            nowFileTransfer.StartChannel();
        }
        public void StopFileTransferChannel()
        {
            nowFileTransfer.StopChannel();
        }
        public void SuspendFileTransfer(IntPtr session)
        {
            nowFileTransfer.Suspend(session);
        }

        /// <summary>
        /// Converts value to UTF-8, asks NowT for the translated text and copies the result back as
        /// an ANSI string. The copy is made before the native input string is disposed.
        /// </summary>
        public string T(string value)
        {
            using (var nativeString = new NativeUtf8String(value)) {
                return Marshal.PtrToStringAnsi(NativeNow.NowT(nativeString));
            }
        }

        public void ToggleViewOnlyMode()
        {
            nowInput.SetViewOnlyMode();
        }

        /// <summary>
        /// Maps toggleKey to one toggle bit. The else-if chain sets at most one bit. Example:
        /// toggleKey equal to VK_CAPITAL (0x14) gives 0x04, and a value matching none of the four
        /// gives 0.
        /// </summary>
        public int WaykSharee_KeyboardGetToggleKeys(IntPtr ctx, IntPtr keyboard)
        {
            var toggle = 0;

            if (toggleKey == 0x91)
                toggle |= 0x01;
            else if (toggleKey == 0x90)
                toggle |= 0x02;
            else if (toggleKey == VK_CAPITAL)
                toggle |= 0x04;
            else if (toggleKey == 0x15)
                toggle |= 0x08;

            return toggle;
        }

        public int WaykSharee_KeyboardKeyState(IntPtr ctx, IntPtr keyboard, uint key)
        {
            int status = 0;

            return status;
        }

        /// <summary>
        /// Unpacks output with flags in bits 16–23 and the code in the low 16 bits. Example:
        /// 0x0001002A gives flags 0x01 and code 0x002A. While input is disabled it returns 1
        /// without sending anything. Otherwise it returns the result of SendKeyboardEvent.
        /// </summary>
        public int WaykSharee_KeyboardOuput(IntPtr ctx, IntPtr keyboard, int output)
        {
            int error;
            var flags = (byte)(output >> 16 & 0xFF);
            var code = (ushort)(output & 0xFFFF);

            if (!NativeNow.NowInput_IsEnabled(nowInput.NowPointer))
                return 1;

            error = nowSharee.SendKeyboardEvent(flags, code);

            return error;
        }

        /// <summary>
        /// Uses the same packing as WaykSharee_KeyboardOuput, with flags in bits 16–23 and toggle
        /// bits in the low 16. It also returns 1 without sending while input is disabled.
        /// </summary>
        public int WaykSharee_KeyboardToggle(IntPtr ctx, IntPtr keyboard, int toggle)
        {
            var flags = (byte)(toggle >> 16 & 0xFF);
            var toggles = (ushort)(toggle & 0xFFFF);

            if (!NativeNow.NowInput_IsEnabled(nowInput.NowPointer))
                return 1;

            var status = nowSharee.SendToggleEvent(flags, toggles);

            return status;
        }

        /// <summary>
        /// Configures nowAuth from Settings.AuthType. In every handled branch the credentials and
        /// type are set before Init. Returning 1 reports that auth was set up, and returning 0 is
        /// passed back through OnAuthBeginCallback when the type is unsupported.
        /// </summary>
        public int WaykSharee_OnAuthBegin(IntPtr auth)
        {
            switch (Settings.AuthType) {
                case 1:
                    if (nowAuth.IsSupported(1)) {
                        var friendlyname = Settings.FriendlyName;
                        var friendlyText = Settings.FriendlyText;

                        nowAuth.SetType(1);
                        nowAuth.Init();

                        // A new NowPfp wrapper is built around the pointer that nowAuth returns
                        // after Init. Its pointer must then be added to contexts, or
                        // OnPfpChallengeCallback could not find this instance.
                        nowPfp = new NowPfp(nowAuth.GetPfp());

                        // The pointer is mapped before the challenge callback is registered, so
                        // any challenge raised from then on resolves to this instance.
                        contexts.Add(nowPfp.NowPointer, this);

                        nowPfp.SetFriendlyName(friendlyname);
                        nowPfp.SetFriendlyText(friendlyText);

                        nowPfp.RegisterCallback("OnPfpChallenge", onPfpChallengeCallback);

                        return 1;

                    }

                    // Type 1 not supported by nowAuth falls through to return 0.
                    break;

                // Types 0 and 2 share one path that sets only the password from Settings.
                case 0:
                case 2:

                    nowAuth.SetPassword(Settings.Password);

                    nowAuth.SetType(Settings.AuthType);
                    nowAuth.Init();
                    return 1;

                // Type 8 sets both the username and the password from Settings before the type.
                case 8:


                    nowAuth.SetUsername(Settings.Username);
                    nowAuth.SetPassword(Settings.Password);
                    nowAuth.SetType(Settings.AuthType);
                    nowAuth.Init();
                    return 1;
                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Stops the wrapper that matches the closing channel's UTF-8 name. Any other name is
        /// ignored, and 1 is returned in every case.
        /// </summary>
        public int WaykSharee_OnChannelClose(IntPtr channel, IntPtr name, uint id, IntPtr iface)
        {
            var channelName = WaykMarshaller.GetUtf8String(name);

            if (channelName == "NowClipboard") {
                nowClipboard.StopChannel();

            } else if (channelName == "NowFileTransfer") {
                nowFileTransfer.StopChannel();
            } else if (channelName == "NowExec") {
                nowExec.StopChannel();
            }

            return 1;
        }

        /// <summary>
        /// Creates the wrapper for a newly opened channel on the given interface pointer, based on
        /// its UTF-8 name. Names other than the three listed are ignored, and 1 is returned in
        /// every case.
        /// </summary>
        public int WaykSharee_OnChannelOpen(IntPtr channel, IntPtr name, uint id, IntPtr iface)
        {
            var channelName = WaykMarshaller.GetUtf8String(name);

            if (channelName == "NowClipboard") {
                nowClipboard = new NowClipboard(iface);
                nowClipboard.StartChannel();

            } else if (channelName == "NowFileTransfer") {
                // The file transfer callbacks are set before StartChannel, and the wrapper's
                // pointer is added to contexts so the static FileTransfer*Callback methods can
                // resolve it.
                nowFileTransfer = new NowFileTransfer(iface);

                nowFileTransfer.SetCallback("OnUpdate", fileTransferUpdateCallback);
                nowFileTransfer.SetCallback("OnFinish", fileTransferFinishCallback);
                nowFileTransfer.SetCallback("OnSuspendRsp", fileTransferSuspendRspCallback);
                nowFileTransfer.SetCallback("OnResumeRsp", fileTransferResumeRspCallback);
                nowFileTransfer.SetCallback("OnCancelReq", fileTransferCancelReqCallback);
                nowFileTransfer.SetCallback("OnCancelRsp", fileTransferCancelRspCallback);
                nowFileTransfer.SetCallback("OnRetryRsp", fileTransferRetryRspCallback);
                nowFileTransfer.SetCallback("OnAbort", fileTransferAbortCallback);

                nowFileTransfer.StartChannel();

                contexts.Add(nowFileTransfer.NowPointer, this);
            } else if (channelName == "NowExec") {
                // The exec wrapper gets its callbacks and a contexts entry, but unlike the other
                // two channels, StartChannel is not called here.
                nowExec = new NowExec(iface);

                nowExec.SetCallback("OnResult", onExecResultCallback);
                nowExec.SetCallback("OnAbort", onExecAbortCallback);
                nowExec.SetCallback("OnOutput", onOutputCallback);

                contexts.Add(nowExec.NowPointer, this);
            }

            return 1;
        }


        /// <summary>
        /// Answers every Pfp challenge with Settings.Answer and reports success.
        /// OnPfpChallengeCallback then returns 1.
        /// </summary>
        public bool WaykSharee_OnPfpChallenge(IntPtr context, IntPtr pfp, IntPtr challenge)
        {
            nowPfp.SetAnswer(Settings.Answer);

            return true;
        }

        /// <summary>
        /// Copies the native graphics message, decodes its payload into Renderer.Buffer with the
        /// message's codecId, and then tells the renderer which rectangle changed. Decoding has to
        /// happen before Update so the renderer sees the new pixels. Example: x=100, y=50,
        /// width=64, height=32 updates Rectangle(100, 50, 64, 32).
        /// </summary>
        public int WaykSharee_OnUpdate(IntPtr ctx, IntPtr graphics)
        {
            var gfx = Marshal.PtrToStructure<NativeNowUpdateGraphicsMsg>(graphics);
            nowCodec.Decode(Renderer.Buffer, Renderer.Stride, gfx.x, gfx.y, gfx.width, gfx.height, gfx.updateData, gfx.updateSize, gfx.codecId);
            Renderer.Update(new Rectangle((int)gfx.x, (int)gfx.y, (int)gfx.width, (int)gfx.height));
            return 1;
        }

        /// <summary>
        /// Any status above 0 counts as success. Otherwise the error text comes from the native
        /// status of the sharee when its pointer exists, and is empty when it does not.
        /// </summary>
        protected override Result Connect()
        {
            var status = nowSharee.Connect(Settings.AuthTimeout);
            if (status > 0)
                return new Result(true, new Error(string.Empty));

            if (nowSharee.NowPointer != IntPtr.Zero) {
                var err = GetStatus(nowSharee.NowPointer);
                var message = WaykMarshaller.GetUtf8String(GetText(err));
                return new Result(false, new Error(message));
            }

            return new Result(false, new Error(string.Empty));
        }

        /// <summary>
        /// Closes the native sharee with 0 before letting the base class finish the disconnect.
        /// </summary>
        protected override Result Disconnect()
        {
            nowSharee.Close(0);
            return base.Disconnect();
        }

        /// <summary>
        /// Order matters here. The language is set before i18n Init. Den settings are changed
        /// inside the EditEnter/EditLeave bracket before StartDen. nowSharee must exist before the
        /// wrappers built on its pointer. Pointers go into contexts and native callbacks are
        /// registered before the managed handlers are subscribed.
        /// </summary>
        protected override Result Initialize()
        {
            nowApp = new NowApp();

            // Load Internationalization file for Language
            IntPtr i18n = NativeNow.NowI18n_Get(false);

            // The native language string exists only for the SetLanguage call.
            using (var language = new NativeUtf8String(Settings.Language)) {
                NativeNow.NowI18n_SetLanguage(i18n, language);
            }

            NativeNow.NowI18n_Init(i18n);

            nowDen = new NowDen();

            // SetUrl, SetEnabled and SetOnDemand are applied between EditEnter and EditLeave.
            EditEnter();

            SetUrl(Settings.DenAddress);
            SetEnabled(Settings.UseWaykDen);
            SetOnDemand(true);

            EditLeave();

            var error = StartDen();

            nowKeyboard = new NowKeyboard();

            nowLicense = new Daldevel.Wayk.Net.NowLicense();

            nowCapabilities = new NowCapabilities();

            nowSharee = new NowSharee(Settings);

            // auth, access, input, codec and surface manager are all created from
            // nowSharee.NowPointer, so they cannot be created before nowSharee.
            nowAuth = new NowAuth(nowSharee.NowPointer);
            nowAccess = new NowAccess(nowSharee.NowPointer);
            nowInput = new NowInput(nowSharee.NowPointer);

            nowCodec = new NowCodec(nowSharee.NowPointer);
            nowSurfaceManager = new NowSurfaceManager(nowSharee.NowPointer);


            // Every pointer that native code passes as the first argument of a callback registered
            // below must appear here, or that callback only logs and returns its default.
            contexts.Add(nowSharee.NowPointer, this);
            contexts.Add(nowAuth.NowPointer, this);
            contexts.Add(nowAccess.NowPointer, this);
            contexts.Add(nowInput.NowPointer, this);
            contexts.Add(nowKeyboard.NowPointer, this);

            nowSharee.RegisterCallback("ChannelOpen", onChannelOpenCallback);
            nowSharee.RegisterCallback("ChannelClose", onChannelCloseCallback);
            nowSharee.RegisterCallback("GraphicsUpdate", onUpdateCallback);
            nowSharee.RegisterCallback("OnSurfaceListReq", onSurfaceListRequestCallback);
            nowSharee.RegisterCallback("Terminated", onTerminatedCallback);
            nowSharee.RegisterCallback("VerifyCertificate", onVerifyCertificateCallback);
            nowSharee.RegisterCallback("OnAssociateInfo", onAssociateInfoCallback);

            nowAuth.RegisterCallback("OnClientBegin", onAuthBeginCallback);
            nowAuth.RegisterCallback("OnSuccess", onAuthSuccessCallback);
            nowAuth.RegisterCallback("OnFailure", onAuthFailureCallback);

            nowAccess.RegisterCallback("OnEnable", accessControlEnableCallback);
            nowAccess.RegisterCallback("OnFailure", accessControlFailureCallback);

            nowInput.RegisterCallback("OnMousePosition", mousePositionCallback);
            nowInput.RegisterCallback("OnMouseCursor", mouseCursorCallback);
            nowInput.RegisterCallback("OnMouseState", mouseStateCallback);

            nowKeyboard.RegisterCallback("OnOutput", onKeyboardOuputCallback);
            nowKeyboard.RegisterCallback("OnToggle", onKeyboardToggleCallback);
            nowKeyboard.RegisterCallback("GetToggleKeys", onKeyboardGetToggleKeysCallback);
            nowKeyboard.RegisterCallback("GetKeyState", onKeyboardKeyStateCallback);

            // Without these subscriptions the events stay null and the callbacks return defaults.
            // For example, GraphicsUpdate would return 1 without decoding anything, and auth begin
            // would return 0.
            OnAuthBegin += WaykSharee_OnAuthBegin;
            OnChannelOpen += WaykSharee_OnChannelOpen;
            OnChannelClose += WaykSharee_OnChannelClose;
            OnUpdate += WaykSharee_OnUpdate;
            OnSurfaceListRequest += WaykSharee_OnSurfaceListRequest;
            OnAuthSuccess += WaykSharee_OnAuthSuccess;
            OnAuthFailure += WaykSharee_OnAuthFailure;
            OnPfpChallenge += WaykSharee_OnPfpChallenge;

            OnKeyboardKeyState += WaykSharee_KeyboardKeyState;
            OnKeyboardToggle += WaykSharee_KeyboardToggle;
            OnKeyboardOuput += WaykSharee_KeyboardOuput;
            OnKeyboardGetToggleKeys += WaykSharee_KeyboardGetToggleKeys;

            return base.Initialize();
        }

        /// <summary>
        /// Reads the surface size from the sharee, then sizes Renderer, its buffer and the codec
        /// before nowSharee.Start. If Initialize has not created nowSharee and nowCodec, only
        /// base.Start runs.
        /// </summary>
        protected override Result Start()
        {
            if (nowSharee != null && nowCodec != null) {
                var width = nowSharee.GetSurfaceWidth();
                var height = nowSharee.GetSurfaceHeight();

                Renderer.Width = width;
                Renderer.Height = height;
                InitializeRender(width, height);
                nowCodec.SetSize(width, height);

                nowSharee.Start();
            }
            return base.Start();
        }

        protected override Result Stop()
        {
            return base.Stop();
        }

        /// <summary>
        /// contexts is static, so Clear removes every entry, including entries added by any other
        /// instance. After this, native callbacks log a warning and return their defaults.
        /// </summary>
        protected override Result Uninitialize()
        {
            contexts.Clear();

            return base.Uninitialize();
        }

        /// <summary>
        /// Returns a single button value rather than a combination. Each match overwrites the
        /// previous one, so Left plus Right gives the MOUSE2 value. With no button set it returns
        /// 0.
        /// </summary>
        int GetMouseButtonFlags(MouseButtons button)
        {
            var flags = 0;
            if (button.HasFlag(MouseButtons.Left)) {

                flags = (int)NowInputMouseFlags.NOW_INPUT_MOUSE_MOUSE1;
            }
            if (button.HasFlag(MouseButtons.Right)) {
                flags = (int)NowInputMouseFlags.NOW_INPUT_MOUSE_MOUSE2;
            }
            if (button.HasFlag(MouseButtons.Middle)) {
                flags = (int)NowInputMouseFlags.NOW_INPUT_MOUSE_MOUSE3;
            }

            return flags;
        }

        /// <summary>
        /// Example: a Left press gives 0x8000 OR'd with the MOUSE1 value. A release gives the
        /// button value alone.
        /// </summary>
        int GetMouseFlags(MouseButtons button, bool down)
        {
            return ((down) ? 0x8000 : 0) | GetMouseButtonFlags(button);
        }

        /// <summary>
        /// Treats rect as left, top, right, bottom. Example: id 2 with rect {-1920, 0, 0, 1080}
        /// gives "[2] 1920x1080 -1920+0". A sign is added only for non-negative offsets, because
        /// negative numbers already print their minus sign.
        /// </summary>
        string SetSurfaceName(NowSurfaceDefStruct surface)
        {
            var width = surface.rect[2] - surface.rect[0];
            var height = surface.rect[3] - surface.rect[1];

            var surfaceName = $"[{surface.surfaceId}] {width}x{height} {(surface.rect[0] < 0 ? "" : "+")}{surface.rect[0].ToString()}{(surface.rect[1] < 0 ? "" : "+")}{surface.rect[1].ToString()}";

            return surfaceName;
        }

        /// <summary>
        /// Both auth handlers only acknowledge the result with 1.
        /// </summary>
        int WaykSharee_OnAuthFailure(IntPtr ctx, IntPtr success)
        {
            return 1;
        }

        int WaykSharee_OnAuthSuccess(IntPtr ctx, IntPtr success)
        {
            return 1;
        }

        /// <summary>
        /// Resets the codec and resizes it to the desktop size from the request. Example: a
        /// 2560x1440 desktop leads to SetSize(2560, 1440).
        /// </summary>
        int WaykSharee_OnSurfaceListRequest(IntPtr ctx, IntPtr listReq)
        {
            // With Pack = 2, desktopWidth is read from byte offset 10 and desktopHeight from byte
            // offset 12.
            var req = Marshal.PtrToStructure<NowSurfaceListReqMsgStruct>(listReq);
            var desktopWidth = req.desktopWidth;
            var desktopHeight = req.desktopHeight;

            Reset();

            SetSize(desktopWidth, desktopHeight);

            return 1;
        }

        /// <summary>
        /// Handler signatures for the events. Except for the void callbacks, a handler's return
        /// value becomes what its static callback hands back to native code, after the casts
        /// described on each callback.
        /// </summary>
        public delegate int AccessControlEnableEventHandler(IntPtr ctx, IntPtr access, ushort id);

        public delegate int AccessControlFailureEventHandler(IntPtr ctx, IntPtr access, ushort id, ushort reason);

        public delegate int FileTransferAbortEventHandler(IntPtr channel, IntPtr session, IntPtr abort);

        public delegate int FileTransferCancelReqEventHandler(IntPtr channel, IntPtr session, IntPtr req);

        public delegate int FileTransferCancelRspEventHandler(IntPtr channel, IntPtr session, IntPtr rsp);

        public delegate int FileTransferCreateReqEventHandler(IntPtr channel, IntPtr session, IntPtr req);

        public delegate int FileTransferFinishEventHandler(IntPtr channel, IntPtr session);

        public delegate string FileTransferOnGetOutputPathEventHandler(IntPtr channel);

        public delegate int FileTransferResumeReqEventHandler(IntPtr channel, IntPtr session, IntPtr req);

        public delegate int FileTransferResumeRspEventHandler(IntPtr channel, IntPtr session, IntPtr rsp);

        public delegate int FileTransferRetryRspEventHandler(IntPtr channel, IntPtr session, IntPtr rsp);

        public delegate int FileTransferSuspendReqEventHandler(IntPtr channel, IntPtr session, IntPtr req);

        public delegate int FileTransferSuspendRspEventHandler(IntPtr channel, IntPtr session, IntPtr rsp);

        public delegate int FileTransferUpdateEventHandler(IntPtr channel, IntPtr session);

        public delegate int MouseCursorEventHandler(IntPtr ctx, IntPtr input, IntPtr cursor);

        public delegate int MousePositionEventHandler(IntPtr ctx, IntPtr input, byte flags, ushort x, ushort y);

        public delegate int MouseStateEventHandler(IntPtr ctx, IntPtr input, byte state);

        /// <summary>
        /// Explicit byte offsets mirror the native graphics update message. PtrToStructure in
        /// WaykSharee_OnUpdate reads each field at exactly the offset given.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 2)]
        public struct NativeNowUpdateGraphicsMsg
        {
            [FieldOffset(0)]
            public uint msgSize;

            [FieldOffset(4)]
            public byte msgFlags;

            [FieldOffset(5)]
            public byte msgType;

            [FieldOffset(6)]
            public byte subType;

            [FieldOffset(7)]
            public byte flags;

            [FieldOffset(8)]
            public ushort codecId;

            [FieldOffset(10)]
            public ushort surfaceId;

            [FieldOffset(12)]
            public ushort frameId;

            /// <summary>
            /// updateFlags is four bytes at offsets 14–17, which is why x starts at offset 18.
            /// </summary>
            [FieldOffset(14)]
            public int updateFlags;

            [FieldOffset(18)]
            public ushort x; // x-coordinate from top left

            [FieldOffset(20)]
            public ushort y; // y-coordinate from top left

            [FieldOffset(22)]
            public ushort width; // Width of the update

            [FieldOffset(24)]
            public ushort height; // Height of the update

            [FieldOffset(26)]
            public uint updateSize; // Size of the update

            /// <summary>
            /// Read as a pointer-width value, four or eight bytes depending on the process, and
            /// passed to Decode together with updateSize.
            /// </summary>
            [FieldOffset(30)]
            public IntPtr updateData; // Is really a byte array
        }

        /// <summary>
        /// Uses default sequential layout. The eight one-byte and four-byte header fields end at
        /// offset 8, flags sits at 8, and two bytes of alignment padding put sessionId at offset
        /// 12.
        /// </summary>
        public struct NowAssociateInfoMessageStruct
        {
            public uint msgSize;
            public byte msgFlags;
            public byte msgType;
            public byte subtype;
            public byte reserved;

            public ushort flags;

            public uint sessionId;
        }

        public struct NowInputActionDef
        {
            public ushort code;
            public ushort flags;
        }
        /// <summary>
        /// With Pack = 2, this layout puts surfaceCount at offset 14 and the surfaces array at
        /// offset 16, for 24 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct NowSurfaceListReqMsgStruct
        {
            public int msgSize;
            public byte msgFlags;
            public byte msgType;
            public byte subtype;
            public byte flags;   //  union
            public ushort sequenceId;
            public ushort desktopWidth;
            public ushort desktopHeight;
            public byte surfaceCount;
            /// <summary>
            /// Only four ushort entries are copied from native memory. Any entries after the fourth
            /// are not read.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public ushort[] surfaces;   // is really [NOW_MAX_SURFACES]
        }

        public delegate int OnAssociateInfoEventHandler(IntPtr ctx, IntPtr sharee, IntPtr info);

        public delegate int OnAssociateResponseEventHandler(IntPtr ctx, IntPtr sharee, IntPtr response);

        public delegate int OnAuthBeginEventHandler(IntPtr auth);

        public delegate int OnAuthFailureEventHandler(IntPtr ctx, IntPtr success);

        public delegate int OnAuthSuccessEventHandler(IntPtr ctx, IntPtr success);

        public delegate int OnChannelCloseEventHandler(IntPtr channel, IntPtr name, uint id, IntPtr iface);

        public delegate int OnChannelOpenEventHandler(IntPtr channel, IntPtr name, uint id, IntPtr iface);

        public delegate int OnCloseEventHandler(IntPtr ctx, IntPtr sharer, int nstatus);

        public delegate int OnDenClientOnStateChangeEventHandler(IntPtr ctx, int state);

        //NowExec
        public delegate int OnExecAbortEventHandler(IntPtr execChannel, IntPtr session, uint status, IntPtr param);

        public delegate int OnExecResultEventHandler(IntPtr execChannel, IntPtr session, uint status, IntPtr param);

        public delegate int OnKeyboardGetToggleKeysEventHandler(IntPtr ctx, IntPtr keyboard);

        public delegate int OnKeyboardKeyStateEventHandler(IntPtr ctx, IntPtr keyboard, uint key);

        public delegate int OnKeyboardOuputEventHandler(IntPtr ctx, IntPtr keyboard, int output);

        //NowKeyboard
        public delegate int OnKeyboardToggleEventHandler(IntPtr ctx, IntPtr keyboard, int toggle);

        public delegate int OnNameChangeEventHandler(IntPtr ctx, uint timestamp, IntPtr friendlyName);

        public delegate int OnOutputEventHandler(IntPtr execChannel, IntPtr session, IntPtr output, uint length, bool eof, IntPtr param);

        public delegate bool OnPfpChallengeEventHandler(IntPtr context, IntPtr pfp, IntPtr challenge);

        public delegate int OnSurfaceListRequestEventHandler(IntPtr ctx, IntPtr listReq);

        public delegate int OnSurfaceListResponseEventHandler(IntPtr ctx, IntPtr listRsp);

        public delegate void OnSyncEventHandler(IntPtr ctx, uint timestamp, uint capabilities, IntPtr friendlyName, NowChatStatus presence, IntPtr statusText);

        public delegate int OnTerminatedEventHandler(IntPtr ctx, IntPtr sharee);

        public delegate void OnTextEventHandler(IntPtr ctx, uint flags, uint timestamp, uint messageId, IntPtr text);

        public delegate int OnUpdateEventHandler(IntPtr ctx, IntPtr graphics);

        public delegate int OnVerifyCertificateEventHandler(IntPtr iface, IntPtr cert, int result, int flags);
    }

    public struct NowExecSessionParameters
    {
        public uint execStyle;
        public string command;
        public string shell;
        public string filename;
        public string parameters;
        public string directory;
        public bool outputToDisk;
        public string outputPath;
    }

    /// <summary>
    /// Uses default sequential layout. The four ushort fields fill bytes 0–7, rect takes bytes
    /// 8–15, the DPI and scale fields take bytes 16–23, and nativeRect takes bytes 24–31.
    /// </summary>
    public struct NowSurfaceDefStruct
    {
        public ushort size;
        public ushort flags;
        public ushort surfaceId;
        public ushort orientation;
        /// <summary>
        /// SetSurfaceName reads these four shorts as left, top, right and bottom.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public short[] rect;
        public ushort dpiX;
        public ushort dpiY;
        public ushort pctScaleX;
        public ushort pctScaleY;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public ushort[] nativeRect;
    }
}
