/*
 * Bit flags for read and write access, combinable with bitwise OR.
 */
using System;

namespace ABCC40_GSD
{
    [Flags]
    enum AccessType
    {
        Write = 0x08,
        Read = 0x10
    }
}
