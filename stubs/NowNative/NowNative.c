/*
 * NowNative: stand-in for the Wayk Now native core (libNowNative.so), the library behind the viewer's P/Invoke layer
 * Daldevel.Wayk.Native.NativeNow (004_shareeview). Not the product's code: a plain replacement written from the
 * viewer's calls, so that the viewer's own code runs end to end.
 *  - It keeps the objects the viewer creates, sets and reads (app, i18n, settings, Wayk Den client, sharee, auth and
 *    prompt for permission, access control, input, keyboard, codec, surfaces, channels and their sessions, certificate
 *    store) and calls back the callbacks registered on them, on the calling thread.
 *  - The remote peer lives in this process: one peer, reached by its numeric id through the Wayk Den client, with a
 *    self-signed certificate, a user name and password, a screen of 32-bit pixels sent raw (the only codec), access
 *    rights, and a folder that receives files. Remote commands run on this machine under /bin/sh (or the shell named).
 *    No network, no encryption.
 *  - Licences: the stand-in holds none and refuses every licence load.
 * NowStub_* (at the end) set up the peer and read what it received: they serve the tests and are not Wayk API.
 * Build: cc -shared -fPIC -o libNowNative.so NowNative.c -lpthread
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

enum { NOW_INITIAL, NOW_CONNECTING, NOW_AUTHENTICATING, NOW_ACTIVE, NOW_CLOSED, NOW_FAILED };
enum { STATUS_SUCCESS, STATUS_INVALID_TARGET, STATUS_DEN_UNAVAILABLE, STATUS_PEER_NOT_FOUND, STATUS_CERT_REJECTED,
       STATUS_AUTH_UNSUPPORTED, STATUS_AUTH_FAILED, STATUS_COUNT };
static const char* const g_statusText[STATUS_COUNT] = { "Success", "Invalid target", "Wayk Den unavailable",
    "Peer not found", "Certificate rejected", "Authentication type not supported", "Authentication failed" };

enum { AUTH_PFP = 1, AUTH_USER_PASSWORD = 8 };
enum { ACCESS_REASON_DENIED = 1, ACCESS_REASON_UNKNOWN = 2 };
enum { SESSION_ACTIVE, SESSION_SUSPENDED, SESSION_FINISHED, SESSION_CANCELLED, SESSION_ABORTED };
enum { EXEC_RUN = 0x1, EXEC_CMD = 0x2, EXEC_SHELL = 0x4, EXEC_PROCESS = 0x8 };
enum { EXEC_STATUS_UNSUPPORTED = 0x100, EXEC_STATUS_FAILED = 0x101 };
enum { CERT_UNTRUSTED = 1, DEN_STATE_CONNECTED = 2, CODEC_RAW = 0 };

#define WAIT_TIMEOUT 0x102u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define CHUNK 16384

static char* copy(const char* s) { return s ? strdup(s) : NULL; }
static void set_str(char** field, const char* value) { free(*field); *field = copy(value); }
static int same(const char* a, const char* b) { return a && b && strcmp(a, b) == 0; }

/* ---------- callbacks, registered by name with the param they are called back with ---------- */

typedef struct { char name[32]; void* fn; void* param; } Callback;
typedef struct { Callback items[16]; int count; } Callbacks;

static int callbacks_set(Callbacks* cbs, const char* name, void* fn, void* param)
{
    if (!cbs || !name || strlen(name) >= sizeof cbs->items[0].name)
        return 0;
    int i = 0;
    while (i < cbs->count && strcmp(cbs->items[i].name, name) != 0)
        i++;
    if (i == 16)
        return 0;
    if (i == cbs->count)
        strcpy(cbs->items[cbs->count++].name, name);
    cbs->items[i].fn = fn;
    cbs->items[i].param = param;
    return 1;
}

static Callback* callbacks_get(Callbacks* cbs, const char* name)
{
    for (int i = 0; i < cbs->count; i++)
        if (strcmp(cbs->items[i].name, name) == 0 && cbs->items[i].fn)
            return &cbs->items[i];
    return NULL;
}

/* calls back `name` with its param first, or gives `fallback` when nothing is registered under that name */
#define CALLBACK(cbs, name, type, fallback, ...) \
    (callbacks_get(cbs, name) ? ((type) callbacks_get(cbs, name)->fn)(callbacks_get(cbs, name)->param, ##__VA_ARGS__) \
                              : (fallback))

typedef int (*fnPtr)(void*);
typedef int (*fnPtrPtr)(void*, void*);
typedef int (*fnPtrPtrPtr)(void*, void*, void*);
typedef int (*fnChannel)(void*, const char*, uint32_t, void*);
typedef int (*fnCert)(void*, void*, uint32_t, uint32_t);
typedef int (*fnAccessEnable)(void*, void*, uint16_t);
typedef int (*fnAccessFailure)(void*, void*, uint16_t, uint16_t);
typedef int (*fnMousePosition)(void*, void*, uint8_t, int16_t, int16_t);
typedef int (*fnKeyboardOutput)(void*, void*, uint32_t);
typedef int (*fnExecOutput)(void*, void*, const char*, uint32_t, int32_t, void*);
typedef int (*fnExecStatus)(void*, void*, uint32_t, void*);
typedef int (*fnDenState)(void*, int32_t);

/* ---------- events (WinPR style), waited on from any thread ---------- */

typedef struct { int manualReset; int signaled; } Event;
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_signal = PTHREAD_COND_INITIALIZER;

static void event_set(Event* e)
{
    pthread_mutex_lock(&g_lock);
    e->signaled = 1;
    pthread_cond_broadcast(&g_signal);
    pthread_mutex_unlock(&g_lock);
}

EXPORT Event* WinPR_CreateEvent(void* attributes, int32_t manualReset, int32_t initialState, const char* name)
{
    Event* e = calloc(1, sizeof *e);
    e->manualReset = manualReset;
    e->signaled = initialState;
    return e;
}

/* gives the index of the first signaled handle (waitAll is not supported: the viewer waits for any) */
EXPORT uint32_t NowTie_WaitForMultipleObjects(uint32_t count, Event** handles, int32_t waitAll, uint32_t milliseconds)
{
    if (count == 0 || count > 64)
        return WAIT_FAILED;
    for (uint32_t i = 0; i < count; i++)
        if (!handles[i])
            return WAIT_FAILED;
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += milliseconds / 1000;
    until.tv_nsec += (long) (milliseconds % 1000) * 1000000L;
    if (until.tv_nsec >= 1000000000L)
    {
        until.tv_sec++;
        until.tv_nsec -= 1000000000L;
    }
    pthread_mutex_lock(&g_lock);
    for (;;)
    {
        for (uint32_t i = 0; i < count; i++)
        {
            if (handles[i]->signaled)
            {
                if (!handles[i]->manualReset)
                    handles[i]->signaled = 0;
                pthread_mutex_unlock(&g_lock);
                return i;
            }
        }
        int rc = milliseconds == INFINITE ? pthread_cond_wait(&g_signal, &g_lock)
                                          : pthread_cond_timedwait(&g_signal, &g_lock, &until);
        if (rc == ETIMEDOUT)
        {
            pthread_mutex_unlock(&g_lock);
            return WAIT_TIMEOUT;
        }
    }
}

/* ---------- the peer ---------- */

typedef struct { char data[128]; size_t size; } NowCert;
typedef struct { uint16_t code; uint16_t flags; } NowInputActionDef;
typedef struct { NowInputActionDef actions[2]; int count; } NowCapabilities;

static struct
{
    char* id;
    char* username;
    char* password;
    char* folder;
    uint32_t rights;
    uint16_t width, height;
    uint32_t* pixels;
    unsigned serial;
    int mouseX, mouseY, mouseButtons, scroll, keyCode, keyFlags, toggles, unicode, action, clipboard;
} g_peer;

static NowCert g_cert;
static NowCapabilities g_caps = { { { 1, 0 }, { 2, 0 } }, 2 }; /* the input actions the peer performs */

/* ---------- app, i18n, status ---------- */

static struct { char* downloadPath; } g_app;
static struct { char language[16]; int initialized; } g_i18n;

EXPORT void* NowApp_Get(void) { return &g_app; }
EXPORT void NowApp_Release(void) { set_str(&g_app.downloadPath, NULL); }
EXPORT void NowApp_SetDownloadPath(void* app, const char* path) { set_str(&g_app.downloadPath, path); }
/* the stand-in holds no licence and can check none: every load is refused, so no enterprise version */
EXPORT int32_t NowApp_LoadLicense(void* app) { return -1; }
EXPORT int32_t NowApp_IsEnterpriseVersion(void* app) { return 0; }

EXPORT void* NowI18n_Get(int32_t create) { return &g_i18n; }
EXPORT void NowI18n_SetLanguage(void* i18n, const char* language)
{
    snprintf(g_i18n.language, sizeof g_i18n.language, "%s", language ? language : "");
}
EXPORT int32_t NowI18n_Init(void* i18n) { return g_i18n.initialized = 1; }
/* the stand-in has the English texts only */
EXPORT const char* NowT(const char* text) { return text; }

EXPORT const char* NowStatus_GetText(uint32_t status)
{
    return status < STATUS_COUNT ? g_statusText[status] : "Connection closed";
}

/* ---------- settings ---------- */

typedef struct
{
    char* hostname;
    char* id;
    char* username;
    char* password;
    uint32_t port;
    int32_t preferRelay;
    int32_t qualityMode;
    uint32_t loggingLevel;
} NowSettings;

EXPORT NowSettings* NowSettings_New(int32_t flags, void* parent) { return calloc(1, sizeof(NowSettings)); }
EXPORT uint32_t NowSettings_GetLoggingLevel(NowSettings* s) { return s->loggingLevel; }
EXPORT int32_t NowSettings_GetPreferRelay(NowSettings* s) { return s->preferRelay; }
EXPORT int32_t NowSettings_GetQualityMode(NowSettings* s) { return s->qualityMode; }
EXPORT const char* NowSettings_GetTargetHostname(NowSettings* s) { return s->hostname; }
EXPORT const char* NowSettings_GetTargetId(NowSettings* s) { return s->id; }
EXPORT const char* NowSettings_GetTargetPassword(NowSettings* s) { return s->password; }
EXPORT uint32_t NowSettings_GetTargetPort(NowSettings* s) { return s->port; }
EXPORT const char* NowSettings_GetTargetUsername(NowSettings* s) { return s->username; }
EXPORT void NowSettings_SetLoggingLevel(NowSettings* s, uint32_t level) { s->loggingLevel = level; }
EXPORT void NowSettings_SetPreferRelay(NowSettings* s, int32_t preferRelay) { s->preferRelay = preferRelay; }
EXPORT void NowSettings_SetQualityMode(NowSettings* s, int32_t mode) { s->qualityMode = mode; }
EXPORT void NowSettings_SetTargetHostname(NowSettings* s, const char* value) { set_str(&s->hostname, value); }
EXPORT void NowSettings_SetTargetId(NowSettings* s, const char* value) { set_str(&s->id, value); }
EXPORT void NowSettings_SetTargetPassword(NowSettings* s, const char* value) { set_str(&s->password, value); }
EXPORT void NowSettings_SetTargetPort(NowSettings* s, uint32_t port) { s->port = port; }

/* ---------- Wayk Den client: resolves peer ids; settings change between EditEnter and EditLeave ---------- */

typedef struct
{
    int editing;
    char* url;
    int32_t enabled;
    int32_t onDemand;
    int connected;
    void* settings;
    Callbacks callbacks;
} NowDenClient;

static NowDenClient g_den;

static int den_connect(NowDenClient* den)
{
    if (!den->enabled || !den->url || !*den->url)
        return 0;
    if (!den->connected)
    {
        den->connected = 1;
        CALLBACK(&den->callbacks, "OnStateChange", fnDenState, 0, DEN_STATE_CONNECTED);
    }
    return 1;
}

EXPORT NowDenClient* NowDenClient_Get(void) { return &g_den; }
EXPORT void NowDenClient_EditEnter(NowDenClient* den) { den->editing = 1; }
EXPORT int32_t NowDenClient_EditLeave(NowDenClient* den)
{
    int editing = den->editing;
    den->editing = 0;
    den->connected = den->connected && den->enabled;
    return editing;
}
EXPORT int32_t NowDenClient_SetUrl(NowDenClient* den, const char* url)
{
    if (den->editing)
        set_str(&den->url, url);
    return den->editing;
}
EXPORT int32_t NowDenClient_SetEnabled(NowDenClient* den, int32_t enabled)
{
    if (den->editing)
        den->enabled = enabled;
    return den->editing;
}
EXPORT int32_t NowDenClient_SetOnDemand(NowDenClient* den, int32_t onDemand)
{
    if (den->editing)
        den->onDemand = onDemand;
    return den->editing;
}
EXPORT void NowDenClient_SetSettings(NowDenClient* den, void* settings) { den->settings = settings; }
EXPORT int32_t NowDenClient_RegisterCallback(NowDenClient* den, const char* name, void* fn, void* param)
{
    return callbacks_set(&den->callbacks, name, fn, param);
}
/* 0 when started or nothing to start (disabled, or on demand: it connects when a peer id is resolved) */
EXPORT int32_t NowDenClient_Start(NowDenClient* den)
{
    return !den->enabled || den->onDemand || den_connect(den) ? 0 : -1;
}

/* ---------- certificates ---------- */

typedef struct { char* host; NowCert cert; } CertException;
typedef struct { CertException items[32]; int count; } NowCertStore;
static NowCertStore* g_store;

EXPORT NowCertStore* NowCertStore_Get(void)
{
    if (!g_store)
        g_store = calloc(1, sizeof *g_store);
    return g_store;
}

EXPORT void NowCertStore_Release(void)
{
    for (int i = 0; g_store && i < g_store->count; i++)
        free(g_store->items[i].host);
    free(g_store);
    g_store = NULL;
}

EXPORT int32_t NowCertStore_AddException(NowCertStore* store, NowCert* cert, const char* hostname)
{
    if (!store || !cert || !hostname || store->count == 32)
        return 0;
    store->items[store->count].host = strdup(hostname);
    store->items[store->count++].cert = *cert;
    return 1;
}

EXPORT size_t NowCert_GetRawData(NowCert* cert, const char** data)
{
    *data = cert ? cert->data : NULL;
    return cert ? cert->size : 0;
}

static int cert_trusted(const char* host, const NowCert* cert)
{
    for (int i = 0; g_store && i < g_store->count; i++)
    {
        const CertException* e = &g_store->items[i];
        if (same(e->host, host) && e->cert.size == cert->size && memcmp(e->cert.data, cert->data, cert->size) == 0)
            return 1;
    }
    return 0;
}

/* ---------- the sharee's parts ---------- */

typedef struct Session
{
    struct Session* next;
    uint16_t id;
    int state;
    char* filename;
    char* target;
    uint64_t fileSize;
    uint64_t transferSize;
    FILE* in;
    FILE* out;
} Session;

typedef struct
{
    const char* name;
    uint32_t id;
    int open;
    int started;
    Callbacks callbacks;
    Session* sessions;
    uint16_t lastId;
} Channel;

typedef struct
{
    int32_t type;
    int ready;
    char* username;
    char* password;
    Callbacks callbacks;
    struct { char* friendlyName; char* friendlyText; char* answer; char question[96]; Callbacks callbacks; } pfp;
} NowAuth;

typedef struct { uint32_t enabled; Callbacks callbacks; } NowAccessControl;
typedef struct { int viewOnly; Callbacks callbacks; } NowInput;
typedef struct { Callbacks callbacks; } NowKeyboard;
typedef struct { uint32_t width, height; } NowCodec;

typedef struct
{
    uint16_t size, flags, surfaceId, orientation;
    int16_t rect[4];
    uint16_t dpiX, dpiY, pctScaleX, pctScaleY;
    uint16_t nativeRect[4];
} NowSurfaceDef;

typedef struct NowSharee NowSharee;
typedef struct { int count; uint16_t current; NowSurfaceDef surfaces[1]; NowSharee* sharee; } NowSurfaceManager;

#pragma pack(push, 2)
typedef struct
{
    uint32_t msgSize;
    uint8_t msgFlags, msgType, subType, flags;
    uint16_t codecId, surfaceId, frameId;
    int32_t updateFlags;
    uint16_t x, y, width, height;
    uint32_t updateSize;
    const void* updateData;
} NowUpdateGraphicsMsg;

typedef struct
{
    int32_t msgSize;
    uint8_t msgFlags, msgType, subtype, flags;
    uint16_t sequenceId, desktopWidth, desktopHeight;
    uint8_t surfaceCount;
    uint16_t surfaces[4];
} NowSurfaceListReqMsg;
#pragma pack(pop)
_Static_assert(offsetof(NowUpdateGraphicsMsg, updateData) == 30, "layout of NativeNowUpdateGraphicsMsg");
_Static_assert(offsetof(NowSurfaceListReqMsg, surfaces) == 16, "layout of NowSurfaceListReqMsgStruct");

typedef struct { uint32_t msgSize; uint8_t msgFlags, msgType, subtype, reserved; uint16_t flags; uint32_t sessionId; }
    NowAssociateInfoMsg;

typedef struct
{
    uint32_t execStyle;
    const char* command;
    const char* shell;
    const char* filename;
    const char* parameters;
    const char* directory;
    int32_t outputToDisk;
    const char* outputPath;
} NowExecParams;

struct NowSharee
{
    NowSettings* settings;
    char* target;
    int32_t state;
    uint32_t status;
    Event* event;
    Event* stopEvent;
    uint16_t width, height;
    uint32_t associateSession;
    Callbacks callbacks;
    NowAuth auth;
    NowAccessControl access;
    NowInput input;
    NowCodec codec;
    NowSurfaceManager surfaces;
    Channel channels[3];
};

/* ---------- sharee: connect, authenticate, start, close ---------- */

static int fail(NowSharee* s, uint32_t status)
{
    s->state = NOW_FAILED;
    s->status = status;
    return 0;
}

/* 1: a peer id (digits), 0: a host name or address, -1: neither */
static int parse_target(const char* target)
{
    if (!target || !*target)
        return -1;
    int digits = 1;
    for (const char* p = target; *p; p++)
    {
        if (!isalnum((unsigned char) *p) && !strchr(".-_:[]", *p))
            return -1;
        digits = digits && isdigit((unsigned char) *p);
    }
    return digits;
}

EXPORT int32_t NowProto_ParseId(const char* target) { return parse_target(target); }
EXPORT int32_t NowTransport_IsAddress(const char* target, int32_t flags) { return parse_target(target) == 0; }
EXPORT int32_t NowTransport_WSAStartup(void) { return 0; }

EXPORT NowSharee* NowSharee_New(NowSettings* settings)
{
    static const char* const names[3] = { "NowClipboard", "NowFileTransfer", "NowExec" };
    NowSharee* s = calloc(1, sizeof *s);
    s->settings = settings;
    s->event = WinPR_CreateEvent(NULL, 0, 0, NULL);
    s->surfaces.sharee = s;
    for (int i = 0; i < 3; i++)
    {
        s->channels[i].name = names[i];
        s->channels[i].id = i + 1;
    }
    return s;
}

EXPORT void NowSharee_Free(NowSharee* s)
{
    if (!s)
        return;
    for (int i = 0; i < 3; i++)
    {
        for (Session* x = s->channels[i].sessions, *next; x; x = next)
        {
            next = x->next;
            if (x->in)
                fclose(x->in);
            if (x->out)
                fclose(x->out);
            free(x->filename);
            free(x->target);
            free(x);
        }
    }
    free(s->auth.username);
    free(s->auth.password);
    free(s->auth.pfp.friendlyName);
    free(s->auth.pfp.friendlyText);
    free(s->auth.pfp.answer);
    free(s->target);
    free(s->event);
    free(s);
}

EXPORT int32_t NowSharee_RegisterCallback(NowSharee* s, const char* name, void* fn, void* param)
{
    return callbacks_set(&s->callbacks, name, fn, param);
}

EXPORT NowAuth* NowSharee_GetAuth(NowSharee* s) { return &s->auth; }
EXPORT NowCapabilities* NowSharee_GetCapabilities(NowSharee* s) { return &g_caps; }
EXPORT NowCodec* NowSharee_GetCodec(NowSharee* s) { return &s->codec; }
EXPORT NowAccessControl* NowShared_GetAccessControl(NowSharee* s) { return &s->access; }
EXPORT NowInput* NowShared_GetInput(NowSharee* s) { return &s->input; }
EXPORT NowSurfaceManager* NowShared_GetSurfaceManager(NowSharee* s) { return &s->surfaces; }
EXPORT int32_t NowSharee_GetState(NowSharee* s) { return s->state; }
EXPORT uint32_t NowSharee_GetStatus(NowSharee* s) { return s->status; }
EXPORT uint32_t NowSharee_GetSurfaceWidth(NowSharee* s) { return s->width; }
EXPORT uint32_t NowSharee_GetSurfaceHeight(NowSharee* s) { return s->height; }
EXPORT int32_t NowSharee_Closing(NowSharee* s) { return s->state == NOW_CLOSED; }

EXPORT uint32_t NowSharee_GetEventHandles(NowSharee* s, Event** events)
{
    events[0] = s->event;
    return 1;
}

/* starts connecting to a peer id (resolved by the Wayk Den) or an address; 1 while in progress, 0 on failure */
EXPORT int32_t NowSharee_ConnectUrl(NowSharee* s, const char* url, int32_t timeout, Event* stopEvent)
{
    int kind = parse_target(url);
    s->stopEvent = stopEvent;
    set_str(&s->target, url);
    if (kind < 0)
        return fail(s, STATUS_INVALID_TARGET);
    if (kind == 1 && !g_den.connected && !(g_den.onDemand && den_connect(&g_den)))
        return fail(s, STATUS_DEN_UNAVAILABLE);
    if (kind == 0 || !same(url, g_peer.id)) /* the stand-in's peer answers by its id only */
        return fail(s, STATUS_PEER_NOT_FOUND);
    s->state = NOW_CONNECTING;
    s->status = STATUS_SUCCESS;
    event_set(s->event);
    return 1;
}

/* the handshake: the peer's certificate, then the authentication the viewer sets up in OnClientBegin */
EXPORT int32_t NowSharee_CheckEventHandles(NowSharee* s)
{
    if (s->state != NOW_CONNECTING)
        return 1;
    if (!cert_trusted(s->target, &g_cert)
        && !CALLBACK(&s->callbacks, "VerifyCertificate", fnCert, 0, &g_cert, CERT_UNTRUSTED, 0))
        return fail(s, STATUS_CERT_REJECTED), 1;

    s->state = NOW_AUTHENTICATING;
    s->width = g_peer.width;
    s->height = g_peer.height;
    NowSurfaceDef* d = &s->surfaces.surfaces[0];
    *d = (NowSurfaceDef) { sizeof *d, 0, 0, 0, { 0, 0, s->width, s->height }, 96, 96, 100, 100, { 0, 0, s->width, s->height } };
    s->surfaces.count = 1;
    s->surfaces.current = 0;

    NowAuth* a = &s->auth;
    a->ready = 0;
    if (!CALLBACK(&a->callbacks, "OnClientBegin", fnPtr, 0) || !a->ready)
        return fail(s, STATUS_AUTH_UNSUPPORTED), 1;
    const char* secret = a->password;
    if (a->type == AUTH_PFP)
    {
        snprintf(a->pfp.question, sizeof a->pfp.question, "Password of %s?", g_peer.id);
        CALLBACK(&a->pfp.callbacks, "OnPfpChallenge", fnPtrPtrPtr, 0, &a->pfp, a->pfp.question);
        secret = a->pfp.answer;
    }
    if (!same(secret, g_peer.password) || (a->type == AUTH_USER_PASSWORD && !same(a->username, g_peer.username)))
    {
        CALLBACK(&a->callbacks, "OnFailure", fnPtrPtr, 0, NULL);
        return fail(s, STATUS_AUTH_FAILED), 1;
    }
    CALLBACK(&a->callbacks, "OnSuccess", fnPtrPtr, 0, NULL);
    return 1;
}

/* the peer describes its desktop, then sends the selected surface whole */
static void send_surface(NowSharee* s)
{
    NowSurfaceListReqMsg req = { .msgSize = sizeof req, .desktopWidth = s->width, .desktopHeight = s->height,
                                 .surfaceCount = s->surfaces.count, .surfaces = { s->surfaces.current } };
    CALLBACK(&s->callbacks, "OnSurfaceListReq", fnPtrPtr, 0, &req);
    if (!g_peer.pixels || g_peer.width != s->width || g_peer.height != s->height)
        return;
    NowUpdateGraphicsMsg gfx = { .msgSize = sizeof gfx, .codecId = CODEC_RAW, .surfaceId = s->surfaces.current,
                                 .width = s->width, .height = s->height, .updateSize = (uint32_t) s->width * s->height * 4,
                                 .updateData = g_peer.pixels };
    CALLBACK(&s->callbacks, "GraphicsUpdate", fnPtrPtr, 0, &gfx);
}

/* once authenticated: the peer opens its channels, offers its session and sends its screen */
EXPORT int32_t NowSharee_Start(NowSharee* s)
{
    if (s->state != NOW_AUTHENTICATING)
        return 0;
    s->state = NOW_ACTIVE;
    for (int i = 0; i < 3; i++)
    {
        Channel* c = &s->channels[i];
        c->open = 1;
        CALLBACK(&s->callbacks, "ChannelOpen", fnChannel, 0, c->name, c->id, c);
    }
    NowAssociateInfoMsg info = { sizeof info, 0, 0, 0, 0, 0, s->associateSession = 1 };
    CALLBACK(&s->callbacks, "OnAssociateInfo", fnPtrPtrPtr, 0, s, &info);
    send_surface(s);
    return 1;
}

EXPORT void NowSharee_Close(NowSharee* s, uint32_t status)
{
    if (s->state == NOW_CLOSED)
        return;
    for (int i = 0; i < 3; i++)
    {
        Channel* c = &s->channels[i];
        if (c->open)
        {
            c->open = 0;
            CALLBACK(&s->callbacks, "ChannelClose", fnChannel, 0, c->name, c->id, c);
        }
    }
    s->state = NOW_CLOSED;
    s->status = status;
    CALLBACK(&s->callbacks, "Terminated", fnPtrPtr, 0, s);
    if (s->stopEvent)
        event_set(s->stopEvent);
}

EXPORT int32_t NowSharee_SendAssociateRequest(NowSharee* s, uint16_t flags, uint32_t sessionId)
{
    return s->state == NOW_ACTIVE && s->associateSession == sessionId;
}

/* ---------- auth, prompt for permission ---------- */

EXPORT int32_t NowAuth_RegisterCallback(NowAuth* a, const char* name, void* fn, void* param)
{
    return callbacks_set(&a->callbacks, name, fn, param);
}
EXPORT int32_t NowAuth_IsSupported(NowAuth* a, int32_t type)
{
    return type == 0 || type == AUTH_PFP || type == 2 || type == AUTH_USER_PASSWORD;
}
EXPORT void NowAuth_SetType(NowAuth* a, int32_t type) { a->type = type; }
EXPORT void NowAuth_SetUsername(NowAuth* a, const char* username) { set_str(&a->username, username); }
EXPORT void NowAuth_SetPassword(NowAuth* a, const char* password) { set_str(&a->password, password); }
EXPORT int32_t NowAuth_Init(NowAuth* a)
{
    set_str(&a->pfp.answer, NULL);
    return a->ready = NowAuth_IsSupported(a, a->type);
}
EXPORT void* NowAuth_GetPfp(NowAuth* a) { return a->type == AUTH_PFP ? &a->pfp : NULL; }
EXPORT void NowAuth_Free(NowAuth* a)
{
    set_str(&a->username, NULL);
    set_str(&a->password, NULL);
    a->ready = 0;
}

typedef __typeof__(((NowAuth*) 0)->pfp) NowPfp;
EXPORT int32_t NowPfp_RegisterCallback(NowPfp* p, const char* name, void* fn, void* param)
{
    return callbacks_set(&p->callbacks, name, fn, param);
}
EXPORT const char* NowPfp_GetQuestion(NowPfp* p) { return p->question; }
EXPORT void NowPfp_SetAnswer(NowPfp* p, const char* answer) { set_str(&p->answer, answer); }
EXPORT void NowPfp_SetFriendlyName(NowPfp* p, const char* name) { set_str(&p->friendlyName, name); }
EXPORT void NowPfp_SetFriendlyText(NowPfp* p, const char* text) { set_str(&p->friendlyText, text); }

/* ---------- access control: rights the peer grants or refuses ---------- */

EXPORT int32_t NowAccessControl_RegisterCallback(NowAccessControl* a, const char* name, void* fn, void* param)
{
    return callbacks_set(&a->callbacks, name, fn, param);
}
EXPORT int32_t NowAccessControl_IsEnabled(NowAccessControl* a, uint16_t id) { return id < 32 && (a->enabled >> id & 1); }
EXPORT int32_t NowAccessControl_CanEnable(NowAccessControl* a, uint16_t id)
{
    return id < 32 && (g_peer.rights >> id & 1) && !(a->enabled >> id & 1);
}
EXPORT int32_t NowAccessControl_SendRequest(NowAccessControl* a, uint16_t id, int32_t flags)
{
    uint16_t reason = id >= 32 ? ACCESS_REASON_UNKNOWN : !(g_peer.rights >> id & 1) ? ACCESS_REASON_DENIED : 0;
    if (reason)
        return CALLBACK(&a->callbacks, "OnFailure", fnAccessFailure, 0, a, id, reason), 0;
    a->enabled |= 1u << id;
    CALLBACK(&a->callbacks, "OnEnable", fnAccessEnable, 0, a, id);
    return 1;
}
EXPORT const char* NowAccessControl_GetReasonText(uint32_t id, uint32_t reason)
{
    return reason == ACCESS_REASON_DENIED ? "Refused by the peer"
         : reason == ACCESS_REASON_UNKNOWN ? "Unknown access right" : "";
}

/* ---------- input, keyboard ---------- */

static int input_allowed(NowSharee* s) { return s && s->state == NOW_ACTIVE && !s->input.viewOnly; }

EXPORT int32_t NowInput_RegisterCallback(NowInput* in, const char* name, void* fn, void* param)
{
    return callbacks_set(&in->callbacks, name, fn, param);
}
EXPORT int32_t NowInput_IsEnabled(NowInput* in) { return !in->viewOnly; }
EXPORT void NowInput_ToggleViewOnlyMode(NowInput* in) { in->viewOnly = !in->viewOnly; }
EXPORT void NowInput_Free(NowInput* in) { memset(&in->callbacks, 0, sizeof in->callbacks); }

/* the peer moves its pointer and reports the position back */
EXPORT int32_t NowSharee_SendMouseEvent(NowSharee* s, uint8_t flags, int32_t x, int32_t y)
{
    if (!input_allowed(s))
        return 0;
    g_peer.mouseX = x;
    g_peer.mouseY = y;
    g_peer.mouseButtons = flags;
    CALLBACK(&s->input.callbacks, "OnMousePosition", fnMousePosition, 0, &s->input, flags, (int16_t) x, (int16_t) y);
    return 1;
}
EXPORT int32_t NowSharee_SendScrollEvent(NowSharee* s, uint8_t flags, int32_t x, int32_t y)
{
    return input_allowed(s) ? (g_peer.scroll += y, 1) : 0;
}
EXPORT int32_t NowSharee_SendKeyboardEvent(NowSharee* s, uint8_t flags, uint16_t code)
{
    return input_allowed(s) ? (g_peer.keyCode = code, g_peer.keyFlags = flags, 1) : 0;
}
EXPORT int32_t NowSharee_SendToggleEvent(NowSharee* s, uint8_t flags, uint16_t keys)
{
    return input_allowed(s) ? (g_peer.toggles = keys, 1) : 0;
}
/* code: the character's UTF-16 code unit, 2 bytes */
EXPORT int32_t NowSharee_SendUnicodeEvent(NowSharee* s, uint8_t flags, const uint8_t* code)
{
    return input_allowed(s) && code ? (g_peer.unicode = code[0] | code[1] << 8, 1) : 0;
}

EXPORT NowInputActionDef* NowCapabilities_GetInputActionDef(NowCapabilities* caps, int32_t action)
{
    for (int i = 0; caps && i < caps->count; i++)
        if (caps->actions[i].code == action)
            return &caps->actions[i];
    return NULL;
}
EXPORT int32_t NowSharee_SendActionEvent(NowSharee* s, int32_t flags, int32_t action)
{
    return input_allowed(s) && NowCapabilities_GetInputActionDef(&g_caps, action) ? (g_peer.action = action, 1) : 0;
}

EXPORT NowKeyboard* NowKeyboard_New(void) { return calloc(1, sizeof(NowKeyboard)); }
EXPORT void NowKeyboard_Free(NowKeyboard* k) { free(k); }
EXPORT int32_t NowKeyboard_RegisterCallback(NowKeyboard* k, const char* name, void* fn, void* param)
{
    return callbacks_set(&k->callbacks, name, fn, param);
}
/* input: flags << 16 | virtual key code; the stand-in has no keyboard layout, so each key goes out as it came in */
EXPORT int32_t NowKeyboard_Input(NowKeyboard* k, uint32_t input)
{
    return CALLBACK(&k->callbacks, "OnOutput", fnKeyboardOutput, 0, k, input);
}

/* Android key code to Windows virtual key code; 0 when there is none */
EXPORT uint32_t NowTie_GetVirtualKeyCodeFromKeyCode(uint32_t keycode, uint32_t flags)
{
    static const uint16_t keys[][2] = { { 19, 0x26 }, { 20, 0x28 }, { 21, 0x25 }, { 22, 0x27 }, { 57, 0xA4 },
        { 58, 0xA5 }, { 59, 0xA0 }, { 60, 0xA1 }, { 61, 0x09 }, { 62, 0x20 }, { 66, 0x0D }, { 67, 0x08 },
        { 111, 0x1B }, { 112, 0x2E }, { 113, 0xA2 }, { 114, 0xA3 }, { 115, 0x14 } };
    if (keycode >= 29 && keycode <= 54)
        return 0x41 + keycode - 29;
    if (keycode >= 7 && keycode <= 16)
        return 0x30 + keycode - 7;
    for (size_t i = 0; i < sizeof keys / sizeof keys[0]; i++)
        if (keys[i][0] == keycode)
            return keys[i][1];
    return 0;
}

/* ---------- codec: raw 32-bit pixels ---------- */

EXPORT void NowCodec_SetSize(NowCodec* c, uint32_t width, uint32_t height)
{
    c->width = width;
    c->height = height;
}
EXPORT void NowCodec_Reset(NowCodec* c) { /* raw pixels keep no state between frames */ }
EXPORT int32_t NowCodec_Decode(NowCodec* c, uint8_t* dst, uint32_t dstStep, uint32_t x, uint32_t y, uint32_t width,
    uint32_t height, const uint8_t* src, uint32_t srcSize, uint16_t codecId)
{
    if (!dst || !src || codecId != CODEC_RAW || x + width > c->width || y + height > c->height
        || dstStep < c->width * 4 || srcSize < (uint64_t) width * height * 4)
        return 0;
    for (uint32_t row = 0; row < height; row++)
        memcpy(dst + (size_t) (y + row) * dstStep + (size_t) x * 4, src + (size_t) row * width * 4, (size_t) width * 4);
    return 1;
}

/* ---------- surfaces ---------- */

EXPORT int32_t NowSurfaceManager_GetSurfaceCount(NowSurfaceManager* m) { return m->count; }
EXPORT uint16_t NowSurfaceManager_GetSurfaceId(NowSurfaceManager* m) { return m->current; }
EXPORT NowSurfaceDef* NowSurfaceManager_GetSurface(NowSurfaceManager* m, uint16_t index)
{
    return index < m->count ? &m->surfaces[index] : NULL;
}
EXPORT int32_t NowSurfaceManager_SelectSurface(NowSurfaceManager* m, uint16_t index)
{
    if (index >= m->count)
        return 0;
    m->current = index;
    if (m->sharee->state == NOW_ACTIVE)
        send_surface(m->sharee);
    return 1;
}

/* ---------- channels ---------- */

EXPORT int32_t NowTie_SetCallback(Channel* c, const char* name, void* fn) { return callbacks_set(&c->callbacks, name, fn, c); }
EXPORT int32_t NowTie_SetRemoteExecCallback(Channel* c, const char* name, void* fn)
{
    return callbacks_set(&c->callbacks, name, fn, c);
}

/* the peer's clipboard follows once the viewer starts the channel */
EXPORT int32_t NowClipboardChannel_Start(Channel* c) { return c->started = g_peer.clipboard = c->open; }
EXPORT int32_t NowClipboardChannel_Stop(Channel* c) { return c->started = g_peer.clipboard = 0, 1; }

static Session* session_new(Channel* c)
{
    Session* x = calloc(1, sizeof *x);
    x->id = ++c->lastId;
    x->next = c->sessions;
    c->sessions = x;
    return x;
}

/* ---------- file transfer: files go to the peer's folder, CHUNK bytes an update ---------- */

static void transfer_end(Session* x, int state)
{
    if (x->in)
        fclose(x->in);
    if (x->out)
        fclose(x->out);
    x->in = x->out = NULL;
    x->state = state;
    if (state != SESSION_FINISHED && x->target)
        remove(x->target);
}

/* runs until the file is sent, or a callback suspends or cancels the session */
static void transfer_run(Channel* c, Session* x)
{
    char buffer[CHUNK];
    while (x->state == SESSION_ACTIVE && x->transferSize < x->fileSize)
    {
        size_t n = fread(buffer, 1, sizeof buffer, x->in);
        if (n == 0 || fwrite(buffer, 1, n, x->out) != n)
        {
            transfer_end(x, SESSION_ABORTED);
            CALLBACK(&c->callbacks, "OnAbort", fnPtrPtrPtr, 0, x, NULL);
            return;
        }
        x->transferSize += n;
        CALLBACK(&c->callbacks, "OnUpdate", fnPtrPtr, 0, x);
    }
    if (x->state == SESSION_ACTIVE)
    {
        transfer_end(x, SESSION_FINISHED);
        CALLBACK(&c->callbacks, "OnFinish", fnPtrPtr, 0, x);
    }
}

/* 0 when the file can't be read; else the session runs (or aborts when the peer can't write it) */
static int transfer_start(Channel* c, Session** session, const char* filename, const char* reply)
{
    FILE* in = filename && c->started ? fopen(filename, "rb") : NULL;
    if (!in)
        return 0;
    Session* x = session_new(c);
    *session = x;
    x->in = in;
    set_str(&x->filename, filename);
    fseek(in, 0, SEEK_END);
    x->fileSize = (uint64_t) ftell(in);
    rewind(in);
    const char* base = strrchr(filename, '/');
    if (g_peer.folder && asprintf(&x->target, "%s/%s", g_peer.folder, base ? base + 1 : filename) > 0)
        x->out = fopen(x->target, "wb");
    if (reply)
        CALLBACK(&c->callbacks, reply, fnPtrPtrPtr, 0, x, NULL);
    if (!x->out)
    {
        transfer_end(x, SESSION_ABORTED);
        CALLBACK(&c->callbacks, "OnAbort", fnPtrPtrPtr, 0, x, NULL);
        return 1;
    }
    transfer_run(c, x);
    return 1;
}

EXPORT int32_t NowFileTransferChannel_Start(Channel* c) { return c->started = c->open; }
EXPORT int32_t NowFileTransferChannel_Stop(Channel* c) { return c->started = 0, 1; }
EXPORT int32_t NowFileTransferChannel_Create(Channel* c, Session** session, const char* filename)
{
    return transfer_start(c, session, filename, NULL);
}
EXPORT Session* NowFileTransferChannel_GetSessionById(Channel* c, uint16_t id)
{
    Session* x = c->sessions;
    while (x && x->id != id)
        x = x->next;
    return x;
}
EXPORT int32_t NowFileTransferChannel_Suspend(Channel* c, Session* x)
{
    if (!x || x->state != SESSION_ACTIVE)
        return 0;
    x->state = SESSION_SUSPENDED;
    CALLBACK(&c->callbacks, "OnSuspendRsp", fnPtrPtrPtr, 0, x, NULL);
    return 1;
}
EXPORT int32_t NowFileTransferChannel_Resume(Channel* c, Session* x)
{
    if (!x || x->state != SESSION_SUSPENDED)
        return 0;
    x->state = SESSION_ACTIVE;
    CALLBACK(&c->callbacks, "OnResumeRsp", fnPtrPtrPtr, 0, x, NULL);
    transfer_run(c, x);
    return 1;
}
EXPORT int32_t NowFileTransferChannel_Cancel(Channel* c, Session* x)
{
    if (!x || (x->state != SESSION_ACTIVE && x->state != SESSION_SUSPENDED))
        return 0;
    transfer_end(x, SESSION_CANCELLED);
    CALLBACK(&c->callbacks, "OnCancelRsp", fnPtrPtrPtr, 0, x, NULL);
    return 1;
}
/* sends the file again in a new session, for a session that was cancelled or aborted */
EXPORT int32_t NowFileTransferChannel_Retry(Channel* c, Session** session, const char* filename, uint16_t id)
{
    Session* old = NowFileTransferChannel_GetSessionById(c, id);
    if (!old || (old->state != SESSION_CANCELLED && old->state != SESSION_ABORTED))
        return 0;
    return transfer_start(c, session, filename, "OnRetryRsp");
}

EXPORT const char* NowFileTransferSessionContext_GetFileName(Session* x) { return x ? x->filename : NULL; }
EXPORT uint64_t NowFileTransferSessionContext_GetFileSize(Session* x) { return x ? x->fileSize : 0; }
EXPORT int32_t NowFileTransferSessionContext_GetId(Session* x) { return x ? x->id : -1; }
EXPORT uint64_t NowFileTransferSessionContext_GetTransferSize(Session* x) { return x ? x->transferSize : 0; }

/* ---------- remote commands: run on this machine, in the peer's folder ---------- */

/* runs `command` with `shell -c`, hands on its output, gives its exit status (-1 when it can't start) */
static int run(Channel* c, Session* x, const char* shell, const char* command, const char* directory, void* param)
{
    int out[2];
    if (pipe2(out, O_CLOEXEC) != 0)
        return -1;
    pid_t pid = fork();
    if (pid == 0)
    {
        dup2(out[1], 1);
        dup2(out[1], 2);
        if (directory && chdir(directory) != 0)
            _exit(127);
        execlp(shell, shell, "-c", command, (char*) NULL);
        _exit(127);
    }
    close(out[1]);
    char buffer[4096];
    for (ssize_t n; pid > 0;)
    {
        n = read(out[0], buffer, sizeof buffer);
        if (n < 0 && errno == EINTR)
            continue;
        if (n <= 0)
            break;
        CALLBACK(&c->callbacks, "OnOutput", fnExecOutput, 0, x, buffer, (uint32_t) n, 0, param);
    }
    close(out[0]);
    int status = 0;
    while (pid > 0 && waitpid(pid, &status, 0) < 0 && errno == EINTR)
        ;
    if (pid < 0)
        return -1;
    CALLBACK(&c->callbacks, "OnOutput", fnExecOutput, 0, x, buffer, 0, 1, param);
    return WIFEXITED(status) ? WEXITSTATUS(status) : 128 + WTERMSIG(status);
}

EXPORT int32_t NowExecChannel_Execute(Channel* c, Session** session, const NowExecParams* p, void* param)
{
    if (!c->open || !p || !p->command)
        return 0;
    Session* x = session_new(c);
    *session = x;
    char* command = NULL;
    const char* shell = "/bin/sh";
    const char* directory = g_peer.folder;
    if (p->execStyle == EXEC_RUN || p->execStyle == EXEC_CMD)
        command = strdup(p->command);
    else if (p->execStyle == EXEC_SHELL)
    {
        command = strdup(p->command);
        shell = p->shell ? p->shell : p->parameters ? p->parameters : shell;
    }
    else if (p->execStyle == EXEC_PROCESS && asprintf(&command, "%s %s", p->command, p->parameters ? p->parameters : "") > 0)
        directory = p->directory ? p->directory : directory;
    uint32_t unsupported = command ? 0 : EXEC_STATUS_UNSUPPORTED;
    int status = command ? run(c, x, shell, command, directory, param) : -1;
    free(command);
    x->state = status < 0 ? SESSION_ABORTED : SESSION_FINISHED;
    if (status < 0) /* batch, PowerShell and AppleScript have no interpreter on the stand-in's peer */
        CALLBACK(&c->callbacks, "OnAbort", fnExecStatus, 0, x, unsupported ? unsupported : EXEC_STATUS_FAILED, param);
    else
        CALLBACK(&c->callbacks, "OnResult", fnExecStatus, 0, x, (uint32_t) status, param);
    return 1;
}
/* commands run to their end inside Execute: only a session still running could be cancelled */
EXPORT int32_t NowExecChannel_Cancel(Channel* c, Session* x) { return x && x->state == SESSION_ACTIVE; }
EXPORT int32_t NowExecChannel_Stop(Channel* c) { return c->open = 0, 1; }

/* ---------- control of the stand-in's peer (tests) ---------- */

/* a new peer: id, credentials, the folder files go to (and commands run in), the rights it grants (bit per id) */
EXPORT void NowStub_SetPeer(const char* id, const char* username, const char* password, const char* folder, uint32_t rights)
{
    set_str(&g_peer.id, id);
    set_str(&g_peer.username, username);
    set_str(&g_peer.password, password);
    set_str(&g_peer.folder, folder);
    g_peer.rights = rights;
    free(g_peer.pixels);
    g_peer.pixels = NULL;
    g_peer.width = g_peer.height = 0;
    g_peer.mouseX = g_peer.mouseY = g_peer.mouseButtons = g_peer.scroll = g_peer.keyCode = g_peer.keyFlags = 0;
    g_peer.toggles = g_peer.unicode = g_peer.action = g_peer.clipboard = 0;
    int n = snprintf(g_cert.data, sizeof g_cert.data, "CN=%s, stand-in self-signed certificate #%u", id ? id : "",
        ++g_peer.serial);
    g_cert.size = n < (int) sizeof g_cert.data ? (size_t) n : sizeof g_cert.data - 1;
}

EXPORT void NowStub_SetScreen(uint16_t width, uint16_t height, const uint32_t* pixels)
{
    free(g_peer.pixels);
    g_peer.pixels = malloc((size_t) width * height * 4 + 1);
    memcpy(g_peer.pixels, pixels, (size_t) width * height * 4);
    g_peer.width = width;
    g_peer.height = height;
}

/* what the peer received: mouse.x, mouse.y, mouse.buttons, scroll, key.code, key.flags, toggles, unicode, action,
   clipboard (1 while the viewer's clipboard channel runs) */
EXPORT int32_t NowStub_GetPeerValue(const char* name)
{
    const struct { const char* name; int* value; } values[] = { { "mouse.x", &g_peer.mouseX },
        { "mouse.y", &g_peer.mouseY }, { "mouse.buttons", &g_peer.mouseButtons }, { "scroll", &g_peer.scroll },
        { "key.code", &g_peer.keyCode }, { "key.flags", &g_peer.keyFlags }, { "toggles", &g_peer.toggles },
        { "unicode", &g_peer.unicode }, { "action", &g_peer.action }, { "clipboard", &g_peer.clipboard } };
    for (size_t i = 0; i < sizeof values / sizeof values[0]; i++)
        if (same(name, values[i].name))
            return *values[i].value;
    return -1;
}
