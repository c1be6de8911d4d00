/*
 * Stand-in (stubs/) for the desktop calls of user32.dll, built as bin/libuser32.so.
 * There is no Windows desktop here: each call prints what it was asked and returns 1.
 */
#include <stdint.h>
#include <stdio.h>

int ShowWindow(void *hwnd, int flags)
{
    printf("user32: ShowWindow(%ld, %d)\n", (long)(intptr_t)hwnd, flags);
    fflush(stdout);
    return 1;
}

int SetForegroundWindow(void *hwnd)
{
    printf("user32: SetForegroundWindow(%ld)\n", (long)(intptr_t)hwnd);
    fflush(stdout);
    return 1;
}
