/* Stand-in for the vendor's native assembler library Sasm52.dll: only PcdIsSymbolValid, which
 * DevTool imports (003_ElveRoPG5/src/XMLTools/DevTool.cs) to check media mapping symbol names.
 * Built into libSasm52.so by stubs/Sbuild52/Sbuild52.csproj; Mono finds it for [DllImport("Sasm52.dll")].
 * Return codes follow DevTool.SYMVALID: 0 OK, 1 first char invalid, 2 invalid characters,
 * 3 reserved word (a media address such as R12, F3, T5), 4 too long, 5 too short. */
#include <ctype.h>
#include <string.h>

#define SYMBOL_MAX_LENGTH 80

int PcdIsSymbolValid(const char *pszSymName, int bAcceptGroups)
{
    size_t length = pszSymName ? strlen(pszSymName) : 0;
    if (length == 0)
        return 5;
    if (length > SYMBOL_MAX_LENGTH)
        return 4;
    if (!isalpha((unsigned char)pszSymName[0]))
        return 1;
    for (size_t i = 1; i < length; i++)
    {
        unsigned char c = (unsigned char)pszSymName[i];
        if (!isalnum(c) && c != '_' && !(bAcceptGroups && c == '.'))
            return 2;
    }
    /* a media type letter followed by digits only names a register, flag, timer, counter, input, output or constant */
    if (length > 1 && strchr("RFTCIOKrftciok", pszSymName[0]) && strspn(pszSymName + 1, "0123456789") == length - 1)
        return 3;
    return 0;
}
