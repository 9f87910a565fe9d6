/*
 * Declares a 16-byte start record and an 8-byte end record, each carrying a magic field, laid out
 * as VOStruct.
 */
using Vulcan.Internal;

#pragma warning disable CS8618, CS0649

namespace Vulcan.Internal
{

[VOStruct(8, 4)]
struct MemBlockEnd
{
    public uint dwZero;
    public uint dwMagic;
}

[VOStruct(16, 4)]
struct MemBlockStart
{
    public uint dwMagic;
    public uint dwCargo;
    public uint dwGroup;
    public uint dwSize;
}
}
