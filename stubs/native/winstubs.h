/* Shared helpers of the Windows API stand-ins (kernel32.c, msi.c, user32.c, oleaut32.c), which are
 * built into one library, libwinstubs.so, for Mono's dllmap. Not Windows code: text comes in as
 * UTF-16 where the C# declaration says CharSet.Unicode and as UTF-8 otherwise, and Windows paths
 * have their backslashes read as slashes. */
#ifndef WINSTUBS_H
#define WINSTUBS_H

#include <stdint.h>

typedef uint16_t WCHAR;

typedef struct {
    char *section;
    char *key;
    char *value;
} ini_entry;

typedef struct {
    ini_entry *items;
    int count;
} ini_file;

/* Reads an INI file; a file that cannot be opened reads as empty. */
void winstub_ini_read(const char *path, ini_file *ini);
void winstub_ini_free(ini_file *ini);
/* Value of section/key, both matched without regard to case, or NULL. */
const char *winstub_ini_value(const ini_file *ini, const char *section, const char *key);

/* UTF-16 to a new UTF-8 string (NULL stays NULL); the caller frees it. */
char *winstub_narrow(const WCHAR *text);
/* Number of UTF-16 units that a UTF-8 string needs, without the terminator. */
int winstub_wide_length(const char *text);
/* Copies a UTF-8 string as UTF-16 into buf, at most size - 1 units and a terminator; returns the
 * units copied. */
int winstub_widen(const char *text, WCHAR *buf, int size);
/* A new copy of a Windows path with '\' turned into '/'. */
char *winstub_path(const char *path);

#endif
