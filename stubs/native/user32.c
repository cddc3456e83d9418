/* Stand-in for user32.dll on Mono/Linux: there is no console window to find here, so FindWindow
 * finds nothing and ShowWindow does nothing. */
#include <stddef.h>

void *FindWindow(const char *className, const char *windowName)
{
    (void)className;
    (void)windowName;
    return NULL;
}

int ShowWindow(void *window, int command)
{
    (void)window;
    (void)command;
    return 0;
}
