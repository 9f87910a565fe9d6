/* Stand-in for the PDF engine wpdfcontrol.dll: the WPDF_* entry points that the report designer's PDF export
   calls (012: WelnoRix.Functions declares them, rpExportPDF calls them; CalvaVex.ReportPro3.dll.config maps
   wpdfcontrol.dll onto this library). The PDF itself is written by the managed stand-in stubs/WPDF (WPDF.dll,
   through PDFsharp): on the first call this file loads WPDF.dll from beside this library into the running
   Mono (its embedding API, found in the process) and takes the table of entry points WPDF.Engine.EntryPoints
   gives; each call goes on to it, a metafile handed on as its bytes. The licence call does nothing: the
   stand-in has no licence to check and unlocks nothing. Without WPDF.dll every call fails (0). */
#define _GNU_SOURCE
#include "win32gui.h"
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <pthread.h>

enum { P_INIT, P_FINAL, P_BEGIN, P_END, P_STARTPAGEEX, P_ENDPAGE, P_DRAWMETA, P_BOOKMARK, P_HYPERLINK, P_COUNT };
static void *procs[P_COUNT];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

UINT GetEnhMetaFileBits(HENHMETAFILE h, UINT n, BYTE *buf);

static int wpdf_load(void)
{
    pthread_mutex_lock(&lock);
    if (!procs[P_INIT]) {
        void *(*domain_get)(void) = dlsym(RTLD_DEFAULT, "mono_domain_get");
        void *(*assembly_open)(void *, const char *) = dlsym(RTLD_DEFAULT, "mono_domain_assembly_open");
        void *(*get_image)(void *) = dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
        void *(*class_from_name)(void *, const char *, const char *) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
        void *(*get_method)(void *, const char *, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
        void *(*invoke)(void *, void *, void **, void **) = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
        void *(*unbox)(void *) = dlsym(RTLD_DEFAULT, "mono_object_unbox");
        Dl_info di;
        if (domain_get && assembly_open && get_image && class_from_name && get_method && invoke && unbox
            && dladdr((void *)wpdf_load, &di) && di.dli_fname) {
            char path[4096];
            snprintf(path, sizeof path, "%s", di.dli_fname);
            char *slash = strrchr(path, '/');
            snprintf(slash ? slash + 1 : path, sizeof path - (slash ? (size_t)(slash + 1 - path) : 0), "WPDF.dll");
            void *assembly = assembly_open(domain_get(), path);
            void *klass = assembly ? class_from_name(get_image(assembly), "WPDF", "Engine") : NULL;
            void *method = klass ? get_method(klass, "EntryPoints", 0) : NULL;
            void *exc = NULL;
            void *result = method ? invoke(method, NULL, NULL, &exc) : NULL;
            if (result && !exc) memcpy(procs, *(void **)unbox(result), sizeof procs);
        }
    }
    pthread_mutex_unlock(&lock);
    return procs[P_INIT] != NULL;
}

int WPDF_Initialize(void) { return wpdf_load() ? ((int (*)(void))procs[P_INIT])() : 0; }
void WPDF_Finalize(int pdf) { if (wpdf_load()) ((void (*)(int))procs[P_FINAL])(pdf); }
void WPDF_SetLicenseKey(DWORD number, const char *name, const char *code) { (void)number; (void)name; (void)code; }
int WPDF_BeginDoc(int pdf, const char *file, int stream) { return wpdf_load() ? ((int (*)(int, const char *, int))procs[P_BEGIN])(pdf, file, stream) : 0; }
void WPDF_EndDoc(int pdf) { if (wpdf_load()) ((void (*)(int))procs[P_END])(pdf); }
void WPDF_StartPageEx(int pdf, int w, int h, int rot) { if (wpdf_load()) ((void (*)(int, int, int, int))procs[P_STARTPAGEEX])(pdf, w, h, rot); }
void WPDF_StartPage(int pdf) { WPDF_StartPageEx(pdf, 0, 0, 0); }
void WPDF_EndPage(int pdf) { if (wpdf_load()) ((void (*)(int))procs[P_ENDPAGE])(pdf); }
void WPDF_Bookmark(int pdf, int x, int y, const char *text) { if (wpdf_load()) ((void (*)(int, int, int, const char *))procs[P_BOOKMARK])(pdf, x, y, text); }
void WPDF_Hyperlink(int pdf, int x, int y, int w, int h, const char *url) { if (wpdf_load()) ((void (*)(int, int, int, int, int, const char *))procs[P_HYPERLINK])(pdf, x, y, w, h, url); }

void WPDF_DrawMetafile(int pdf, HENHMETAFILE meta, int x, int y, int w, int h)
{
    UINT n = GetEnhMetaFileBits(meta, 0, NULL);
    if (!n || !wpdf_load()) return;
    BYTE *bits = malloc(n);
    GetEnhMetaFileBits(meta, n, bits);
    ((void (*)(int, BYTE *, int, int, int, int, int))procs[P_DRAWMETA])(pdf, bits, (int)n, x, y, w, h);
    free(bits);
}
