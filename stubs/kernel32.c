/* Stand-in for the kernel32.dll functions that NativeMethods declares, for Mono on Linux:
   the edition from STUB_EDITION, the process snapshot from /proc, libraries through dlopen. */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <malloc.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    uint32_t dwSize;
    uint32_t cntUsage;
    uint32_t th32ProcessID;
    uintptr_t th32DefaultHeapID;
    uint32_t th32ModuleID;
    uint32_t cntThreads;
    uint32_t th32ParentProcessID;
    int32_t pcPriClassBase;
    uint32_t dwFlags;
    char szExeFile[260];
} PROCESSENTRY32;

int GetProductInfo(int major, int minor, int spMajor, int spMinor, int *productType)
{
    const char *edition = getenv("STUB_EDITION");
    *productType = edition ? atoi(edition) : 1;
    return 1;
}

int SetProcessWorkingSetSize(void *process, int minimum, int maximum)
{
    if (minimum == -1 && maximum == -1)
        malloc_trim(0);
    return 1;
}

void *CreateToolhelp32Snapshot(uint32_t flags, uint32_t processId)
{
    return opendir("/proc");
}

/* Gives the next running process after the last one given, skipping zombies. */
int Process32Next(void *snapshot, PROCESSENTRY32 *entry)
{
    struct dirent *item;
    while ((item = readdir((DIR *)snapshot)) != NULL)
    {
        char path[300], line[512], *name, *end;
        FILE *file;
        if (!isdigit((unsigned char)item->d_name[0]))
            continue;
        snprintf(path, sizeof path, "/proc/%s/stat", item->d_name);
        if ((file = fopen(path, "r")) == NULL)
            continue;
        name = fgets(line, sizeof line, file) ? strchr(line, '(') : NULL;
        fclose(file);
        /* The name stands between the first '(' and the last ')', the state after it. */
        if (name == NULL || (end = strrchr(name, ')')) == NULL || end[1] == 0 || end[2] == 'Z')
            continue;
        snprintf(entry->szExeFile, sizeof entry->szExeFile, "%.*s", (int)(end - name - 1), name + 1);
        entry->th32ProcessID = (uint32_t)atoi(item->d_name);
        return 1;
    }
    return 0;
}

int Process32First(void *snapshot, PROCESSENTRY32 *entry)
{
    rewinddir((DIR *)snapshot);
    return Process32Next(snapshot, entry);
}

int CloseHandle(void *handle)
{
    return handle != NULL && closedir((DIR *)handle) == 0;
}

/* "name.dll" is looked for as Mono looks for it: libname.so on the library path. */
void *LoadLibrary(const char *fileName)
{
    char name[4096];
    size_t length = strlen(fileName);
    if (length > 4 && strcasecmp(fileName + length - 4, ".dll") == 0)
        snprintf(name, sizeof name, "lib%.*s.so", (int)(length - 4), fileName);
    else
        snprintf(name, sizeof name, "%s", fileName);
    return dlopen(name, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *procName)
{
    return dlsym(module, procName);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
