/* Stand-in for dwmapi.dll's DwmIsCompositionEnabled, for Mono on Linux: composition is on
   unless STUB_COMPOSITION is 0. */
#include <stdlib.h>
#include <string.h>

int DwmIsCompositionEnabled(int *enabled)
{
    const char *composition = getenv("STUB_COMPOSITION");
    *enabled = !(composition && strcmp(composition, "0") == 0);
    return 0;
}
