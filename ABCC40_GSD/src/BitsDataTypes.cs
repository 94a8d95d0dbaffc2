/*
 * Names the 8-, 16- and 32-bit bit-field data type codes.
 */
namespace ABCC40_GSD
{
    enum BitsDataTypes
    {
        Bits8 = 9,
        Bits16 = 10,
        Bits32 = 11
    }
}
