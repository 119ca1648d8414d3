/* Stand-in for the user32.dll functions that NativeMethods declares, for Mono on Linux. It keeps
   the extended style of each window it is given, and knows no windows of other processes. */
#include <stddef.h>

#define GWL_EXSTYLE (-20)
#define MAX_WINDOWS 256

typedef int (*EnumThreadDelegate)(void *window, void *parameter);

static struct
{
    void *window;
    int style;
} styles[MAX_WINDOWS];

static int *StyleOf(void *window)
{
    int i;
    for (i = 0; i < MAX_WINDOWS && styles[i].window != NULL; i++)
        if (styles[i].window == window)
            return &styles[i].style;
    if (i == MAX_WINDOWS)
        return NULL;
    styles[i].window = window;
    return &styles[i].style;
}

int GetWindowLong(void *window, int index)
{
    int *style = index == GWL_EXSTYLE ? StyleOf(window) : NULL;
    return style ? *style : 0;
}

int SetWindowLong(void *window, int index, int newLong)
{
    int *style = index == GWL_EXSTYLE ? StyleOf(window) : NULL;
    int before = style ? *style : 0;
    if (style)
        *style = newLong;
    return before;
}

int EnumThreadWindows(unsigned int threadId, EnumThreadDelegate callback, void *parameter)
{
    return 1;
}

int PostMessage(void *window, int message, void *wParam, void *lParam)
{
    return 0;
}
