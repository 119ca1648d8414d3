/* Stand-in for the powrprof.dll functions that NativeMethods declares, for Mono on Linux. The
   power plans are kept in the text file named by STUB_POWER_FILE: a line "active GUID", then a
   line "GUID name" for each plan. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define MAX_PLANS 16

typedef struct
{
    uint32_t Data1;
    uint16_t Data2;
    uint16_t Data3;
    uint8_t Data4[8];
} GUID;

typedef struct
{
    char guid[37];
    char name[256];
} Plan;

static Plan plans[MAX_PLANS];
static char active[37];

/* Reads the file into plans and active, and gives the number of plans, or -1. */
static int Load(void)
{
    const char *path = getenv("STUB_POWER_FILE");
    FILE *file = path ? fopen(path, "r") : NULL;
    int count = 0;
    if (file == NULL)
        return -1;
    if (fscanf(file, "active %36s\n", active) != 1)
        count = -1;
    while (count >= 0 && count < MAX_PLANS
           && fscanf(file, "%36s %255[^\n]\n", plans[count].guid, plans[count].name) == 2)
        count++;
    fclose(file);
    return count;
}

static void Format(const GUID *guid, char *text)
{
    sprintf(text, "%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x", guid->Data1, guid->Data2,
            guid->Data3, guid->Data4[0], guid->Data4[1], guid->Data4[2], guid->Data4[3],
            guid->Data4[4], guid->Data4[5], guid->Data4[6], guid->Data4[7]);
}

static void Parse(const char *text, GUID *guid)
{
    sscanf(text, "%8x-%4hx-%4hx-%2hhx%2hhx-%2hhx%2hhx%2hhx%2hhx%2hhx%2hhx", &guid->Data1,
           &guid->Data2, &guid->Data3, &guid->Data4[0], &guid->Data4[1], &guid->Data4[2],
           &guid->Data4[3], &guid->Data4[4], &guid->Data4[5], &guid->Data4[6], &guid->Data4[7]);
}

/* Gives the index of the plan with that GUID, or -1. */
static int Find(const GUID *guid, int count)
{
    char text[37];
    int i;
    Format(guid, text);
    for (i = 0; i < count; i++)
        if (strcasecmp(plans[i].guid, text) == 0)
            return i;
    return -1;
}

uint32_t PowerEnumerate(void *rootPowerKey, void *schemeGuid, void *subGroupGuid,
                        uint32_t accessFlags, uint32_t index, GUID *buffer, uint32_t *bufferSize)
{
    int count = Load();
    if (count < 0)
        return ERROR_FILE_NOT_FOUND;
    if (index >= (uint32_t)count)
        return ERROR_NO_MORE_ITEMS;
    Parse(plans[index].guid, buffer);
    *bufferSize = sizeof(GUID);
    return ERROR_SUCCESS;
}

/* The name is UTF-16 with its terminator; with no buffer, only its size in bytes is given. */
uint32_t PowerReadFriendlyName(void *rootPowerKey, const GUID *schemeGuid, void *subGroupGuid,
                               void *settingGuid, uint8_t *buffer, uint32_t *bufferSize)
{
    int plan = Find(schemeGuid, Load());
    uint32_t i, size;
    if (plan < 0)
        return ERROR_FILE_NOT_FOUND;
    size = (uint32_t)(strlen(plans[plan].name) + 1) * 2;
    if (buffer != NULL && *bufferSize < size)
    {
        *bufferSize = size;
        return ERROR_MORE_DATA;
    }
    *bufferSize = size;
    for (i = 0; buffer != NULL && i < size / 2; i++)
    {
        buffer[2 * i] = (uint8_t)plans[plan].name[i];
        buffer[2 * i + 1] = 0;
    }
    return ERROR_SUCCESS;
}

/* The GUID comes from malloc: the caller frees it. */
uint32_t PowerGetActiveScheme(void *rootPowerKey, GUID **activePolicyGuid)
{
    if (Load() < 0)
        return ERROR_FILE_NOT_FOUND;
    *activePolicyGuid = malloc(sizeof(GUID));
    Parse(active, *activePolicyGuid);
    return ERROR_SUCCESS;
}

uint32_t PowerSetActiveScheme(void *rootPowerKey, const GUID *schemeGuid)
{
    int count = Load(), i;
    FILE *file;
    if (Find(schemeGuid, count) < 0 || (file = fopen(getenv("STUB_POWER_FILE"), "w")) == NULL)
        return ERROR_FILE_NOT_FOUND;
    Format(schemeGuid, active);
    fprintf(file, "active %s\n", active);
    for (i = 0; i < count; i++)
        fprintf(file, "%s %s\n", plans[i].guid, plans[i].name);
    fclose(file);
    return ERROR_SUCCESS;
}
