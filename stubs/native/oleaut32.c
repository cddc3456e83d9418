/* Stand-in for oleaut32.dll on Mono/Linux: there is no COM here, so no type library can be
 * loaded and LoadTypeLib fails with TYPE_E_CANTLOADLIBRARY. */
#include <stddef.h>
#include <stdint.h>

#define TYPE_E_CANTLOADLIBRARY ((int32_t)0x80029C4A)

int32_t LoadTypeLib(const uint16_t *fileName, void **typeLib)
{
    (void)fileName;
    if (typeLib) *typeLib = NULL;
    return TYPE_E_CANTLOADLIBRARY;
}
