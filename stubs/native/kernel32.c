/* Stand-in for kernel32.dll on Mono/Linux: only the functions this program calls.
 * GetPrivateProfileString reads INI files for real. CreateActCtx, ActivateActCtx and
 * DeactivateActCtx keep a side-by-side activation context as a handle and a cookie, created only
 * for a manifest file that exists. Windows DLLs cannot be loaded here, so LoadLibrary always fails
 * and GetProcAddress finds nothing. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include "winstubs.h"

static char *trim(char *text)
{
    char *end;
    while (isspace((unsigned char)*text)) text++;
    end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1])) *--end = '\0';
    return text;
}

void winstub_ini_read(const char *path, ini_file *ini)
{
    char line[4096];
    char *section = NULL;
    char *unix_path = winstub_path(path);
    FILE *file = unix_path ? fopen(unix_path, "r") : NULL;

    ini->items = NULL;
    ini->count = 0;
    free(unix_path);
    if (!file) return;

    while (fgets(line, sizeof line, file)) {
        char *text = trim(line), *equals;
        size_t length;
        if (text[0] == '[') {
            char *close = strchr(text, ']');
            if (!close) continue;
            *close = '\0';
            free(section);
            section = strdup(trim(text + 1));
            continue;
        }
        equals = strchr(text, '=');
        if (!section || text[0] == ';' || !equals) continue;
        *equals = '\0';
        text = trim(text);
        equals = trim(equals + 1);
        length = strlen(equals);
        if (length >= 2 && (equals[0] == '"' || equals[0] == '\'') && equals[length - 1] == equals[0]) {
            equals[length - 1] = '\0';
            equals++;
        }
        ini->items = realloc(ini->items, (ini->count + 1) * sizeof(ini_entry));
        ini->items[ini->count].section = strdup(section);
        ini->items[ini->count].key = strdup(text);
        ini->items[ini->count].value = strdup(equals);
        ini->count++;
    }
    free(section);
    fclose(file);
}

void winstub_ini_free(ini_file *ini)
{
    int i;
    for (i = 0; i < ini->count; i++) {
        free(ini->items[i].section);
        free(ini->items[i].key);
        free(ini->items[i].value);
    }
    free(ini->items);
    ini->items = NULL;
    ini->count = 0;
}

const char *winstub_ini_value(const ini_file *ini, const char *section, const char *key)
{
    int i;
    for (i = 0; i < ini->count; i++) {
        if (strcasecmp(ini->items[i].section, section) == 0 && strcasecmp(ini->items[i].key, key) == 0)
            return ini->items[i].value;
    }
    return NULL;
}

char *winstub_narrow(const WCHAR *text)
{
    size_t length = 0, i, out = 0;
    char *result;
    if (!text) return NULL;
    while (text[length]) length++;
    result = malloc(length * 3 + 1);
    for (i = 0; i < length; i++) {
        unsigned c = text[i];
        if (c < 0x80) {
            result[out++] = (char)c;
        } else if (c < 0x800) {
            result[out++] = (char)(0xC0 | (c >> 6));
            result[out++] = (char)(0x80 | (c & 0x3F));
        } else {
            result[out++] = (char)(0xE0 | (c >> 12));
            result[out++] = (char)(0x80 | ((c >> 6) & 0x3F));
            result[out++] = (char)(0x80 | (c & 0x3F));
        }
    }
    result[out] = '\0';
    return result;
}

/* Decodes one UTF-8 character (up to three bytes) and moves the pointer past it. */
static unsigned next_char(const unsigned char **text)
{
    const unsigned char *p = *text;
    unsigned c = *p++;
    if (c >= 0xE0 && p[0] && p[1]) {
        c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F);
        p += 2;
    } else if (c >= 0xC0 && p[0]) {
        c = ((c & 0x1F) << 6) | (p[0] & 0x3F);
        p += 1;
    }
    *text = p;
    return c;
}

int winstub_wide_length(const char *text)
{
    const unsigned char *p = (const unsigned char *)text;
    int count = 0;
    while (*p) {
        next_char(&p);
        count++;
    }
    return count;
}

int winstub_widen(const char *text, WCHAR *buf, int size)
{
    const unsigned char *p = (const unsigned char *)text;
    int count = 0;
    if (size <= 0) return 0;
    while (*p && count < size - 1) buf[count++] = (WCHAR)next_char(&p);
    buf[count] = 0;
    return count;
}

char *winstub_path(const char *path)
{
    char *result, *p;
    if (!path) return NULL;
    result = strdup(path);
    for (p = result; *p; p++)
        if (*p == '\\') *p = '/';
    return result;
}

/* Copies the value of a key, or the default when the section or key is absent. The result is
 * the number of characters copied; a value cut to fit returns size - 1. */
uint32_t GetPrivateProfileString(const WCHAR *appName, const WCHAR *keyName, const WCHAR *defaultValue,
                                 WCHAR *returned, uint32_t size, const WCHAR *fileName)
{
    char *file = winstub_narrow(fileName), *section = winstub_narrow(appName), *key = winstub_narrow(keyName);
    char *fallback = winstub_narrow(defaultValue);
    const char *value = NULL;
    ini_file ini;
    uint32_t copied;

    winstub_ini_read(file, &ini);
    if (section && key) value = winstub_ini_value(&ini, section, key);
    if (!value) value = fallback ? fallback : "";
    copied = (uint32_t)winstub_widen(value, returned, (int)size);

    winstub_ini_free(&ini);
    free(file);
    free(section);
    free(key);
    free(fallback);
    return copied;
}

/* The ACTCTX layout that IQTInvoker declares (strings marshalled as UTF-8). */
typedef struct {
    int32_t cbSize;
    uint32_t dwFlags;
    const char *lpSource;
    uint16_t wProcessorArchitecture;
    uint16_t wLangId;
    const char *lpAssemblyDirectory;
    const char *lpResourceName;
    const char *lpApplicationName;
} ACTCTX;

#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

static int contexts_created;
static uint32_t cookies_issued;
static uint32_t cookies_active;

void *CreateActCtx(const ACTCTX *actctx)
{
    char *manifest;
    int exists;
    if (!actctx || actctx->cbSize < (int32_t)sizeof(ACTCTX) || !actctx->lpSource) return INVALID_HANDLE_VALUE;
    manifest = winstub_path(actctx->lpSource);
    exists = access(manifest, R_OK) == 0;
    free(manifest);
    if (!exists) return INVALID_HANDLE_VALUE;
    return (void *)(intptr_t)++contexts_created;
}

int ActivateActCtx(void *context, uint32_t *cookie)
{
    intptr_t handle = (intptr_t)context;
    if (handle <= 0 || handle > contexts_created) {
        *cookie = 0;
        return 0;
    }
    *cookie = ++cookies_issued;
    cookies_active++;
    return 1;
}

int DeactivateActCtx(uint32_t flags, uint32_t cookie)
{
    (void)flags;
    if (cookie == 0 || cookie > cookies_issued || cookies_active == 0) return 0;
    cookies_active--;
    return 1;
}

static uint32_t error_mode;

uint32_t SetErrorMode(uint32_t mode)
{
    uint32_t previous = error_mode;
    error_mode = mode;
    return previous;
}

void *LoadLibrary(const WCHAR *fileName)
{
    (void)fileName;
    return NULL;
}

void *GetProcAddress(void *module, const char *procName)
{
    (void)module;
    (void)procName;
    return NULL;
}

int FreeLibrary(void *module)
{
    return module != NULL;
}
