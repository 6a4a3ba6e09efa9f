/* Stand-in for the BCWipe wiping library (BCWipe.dll on Windows), built by gcc into libBCWipe.so. It answers the
   licence query only, and always with "not licensed": a licence stand-in refuses. */
#include <stdio.h>
#include "../native/utf16.h"

int GetLicenseInfoJson(const uint16_t *filePath)
{
    char path[4096];
    FILE *file;

    utf16_to_utf8(filePath, path, sizeof path);
    file = fopen(path, "w");
    if (!file)
        return 1;
    fputs("{\"IsLicensed\":false,\"Status\":\"Not licensed\"}", file);
    return fclose(file) == 0 ? 0 : 1;
}
