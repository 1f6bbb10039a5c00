/* Stand-in for the Windows mpr.dll function the viewer calls (built as libmpr.so beside the exe).
   Linux has no mapped network drive letters: every name answers ERROR_NOT_CONNECTED. */
#include <stdint.h>

#define ERROR_NOT_CONNECTED 2250

int WNetGetConnectionW(const uint16_t *localName, uint16_t *remoteName, int *length)
{
    return ERROR_NOT_CONNECTED;
}

int WNetGetConnection(const uint16_t *localName, uint16_t *remoteName, int *length)
{
    return ERROR_NOT_CONNECTED;
}
