/* Stand-in for Windows path handling on Linux, preloaded into the Mono process (LD_PRELOAD) in place
 * of Mono's removed MONO_IOMAP: the code builds paths with '\' (for example "..\IQProducts" or
 * Path.Combine(folder, "bin\\")), which Windows reads as separators. Every libc file call that Mono
 * makes gets its path arguments with '\' turned into '/'. Built as its own library, libiomap.so. */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <unistd.h>
#include <utime.h>

#define NEXT(name) static __typeof__(name) *next_##name; if (!next_##name) next_##name = (__typeof__(name) *)dlsym(RTLD_NEXT, #name)

/* A copy of the path with '\' as '/' when it has any, else the path itself. */
static const char *unix_path(const char *path, char *buffer, size_t size)
{
    size_t i;
    if (!path || !strchr(path, '\\') || strlen(path) >= size) return path;
    for (i = 0; path[i]; i++) buffer[i] = path[i] == '\\' ? '/' : path[i];
    buffer[i] = '\0';
    return buffer;
}

#define MAPPED(var, path) char var##_buf[4096]; const char *var = unix_path(path, var##_buf, sizeof var##_buf)

int open(const char *path, int flags, ...)
{
    mode_t mode = 0;
    va_list args;
    MAPPED(p, path);
    NEXT(open);
    va_start(args, flags);
    if (flags & (O_CREAT | O_TMPFILE)) mode = va_arg(args, mode_t);
    va_end(args);
    return next_open(p, flags, mode);
}

int open64(const char *path, int flags, ...)
{
    mode_t mode = 0;
    va_list args;
    MAPPED(p, path);
    NEXT(open64);
    va_start(args, flags);
    if (flags & (O_CREAT | O_TMPFILE)) mode = va_arg(args, mode_t);
    va_end(args);
    return next_open64(p, flags, mode);
}

FILE *fopen(const char *path, const char *mode) { MAPPED(p, path); NEXT(fopen); return next_fopen(p, mode); }
DIR *opendir(const char *path) { MAPPED(p, path); NEXT(opendir); return next_opendir(p); }
int stat(const char *path, struct stat *buf) { MAPPED(p, path); NEXT(stat); return next_stat(p, buf); }
int lstat(const char *path, struct stat *buf) { MAPPED(p, path); NEXT(lstat); return next_lstat(p, buf); }
int access(const char *path, int mode) { MAPPED(p, path); NEXT(access); return next_access(p, mode); }
int chdir(const char *path) { MAPPED(p, path); NEXT(chdir); return next_chdir(p); }
int chmod(const char *path, mode_t mode) { MAPPED(p, path); NEXT(chmod); return next_chmod(p, mode); }
int mkdir(const char *path, mode_t mode) { MAPPED(p, path); NEXT(mkdir); return next_mkdir(p, mode); }
int rmdir(const char *path) { MAPPED(p, path); NEXT(rmdir); return next_rmdir(p); }
int unlink(const char *path) { MAPPED(p, path); NEXT(unlink); return next_unlink(p); }
int utime(const char *path, const struct utimbuf *times) { MAPPED(p, path); NEXT(utime); return next_utime(p, times); }
int utimes(const char *path, const struct timeval times[2]) { MAPPED(p, path); NEXT(utimes); return next_utimes(p, times); }
char *realpath(const char *path, char *resolved) { MAPPED(p, path); NEXT(realpath); return next_realpath(p, resolved); }
ssize_t readlink(const char *path, char *buf, size_t size) { MAPPED(p, path); NEXT(readlink); return next_readlink(p, buf, size); }
int rename(const char *from, const char *to) { MAPPED(f, from); MAPPED(t, to); NEXT(rename); return next_rename(f, t); }
int link(const char *from, const char *to) { MAPPED(f, from); MAPPED(t, to); NEXT(link); return next_link(f, t); }
void *dlopen(const char *path, int flags) { MAPPED(p, path); NEXT(dlopen); return next_dlopen(p, flags); }
int symlink(const char *target, const char *path) { MAPPED(t, target); MAPPED(p, path); NEXT(symlink); return next_symlink(t, p); }
