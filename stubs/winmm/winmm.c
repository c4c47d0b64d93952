/*
 * Stands in for winmm.dll's PlaySound (Windows) for the timing plug-in under Mono on Linux, where
 * no winmm exists. It plays nothing: if WINMM_STANDIN_LOG names a file, each call appends the sound
 * (backslashes turned into slashes) and its flags to that file; otherwise it does nothing.
 * It always returns 1 (TRUE), as PlaySound does when it succeeds.
 *
 * Build (the plug-in's csproj does this after each build on Linux):
 *     gcc -shared -fPIC -O2 -o libwinmm.so winmm.c
 * Place libwinmm.so beside the plug-in DLL: Mono probes the folder of the assembly that declares
 * the import. Mono passes the string as UTF-8 and looks the entry point up as plain PlaySound.
 */
#include <stdio.h>
#include <stdlib.h>

int PlaySound(const char *sound, int module, int flags)
{
    const char *path = getenv("WINMM_STANDIN_LOG");
    const char *c;
    FILE *file;

    (void)module;
    if (path == NULL || *path == '\0')
        return 1;
    file = fopen(path, "a");
    if (file == NULL)
        return 1;
    fputs("PlaySound ", file);
    for (c = sound != NULL ? sound : "(null)"; *c != '\0'; c++)
        fputc(*c == '\\' ? '/' : *c, file);
    fprintf(file, " flags=0x%05x\n", (unsigned int)flags);
    fclose(file);
    return 1;
}
