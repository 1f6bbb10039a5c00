/* Stand-in for the Windows shell32.dll functions the viewer calls (built as libshell32.so beside the exe).
   Linux has no shell change notification: it registers nothing and maps no item id to a path. */
#include <stdint.h>

unsigned int SHChangeNotifyRegister(void *hwnd, int sources, unsigned int events, unsigned int msg, int entries, void *entry)
{
    return 0;
}

int SHGetPathFromIDListW(void *pidl, uint16_t *path)
{
    if (path) path[0] = 0;
    return 0;
}

int SHGetPathFromIDList(void *pidl, uint16_t *path)
{
    return SHGetPathFromIDListW(pidl, path);
}
