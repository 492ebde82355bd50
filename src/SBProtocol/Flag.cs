/*
 * Byte-sized flag set naming each of the eight bits, plus Clear for none.
 */
using System;

namespace SBProtocol
{
    [Flags]
    public enum Flag : byte
    {   Clear = 0,
        Bit1 = 0x01,
        Bit2 = 0x02,
        Bit3 = 0x04,
        Bit4 = 0x08,
        Bit5 = 0x10,
        Bit6 = 0x20,
        Bit7 = 0x40,
        Bit8 = 0x80
    }
}
