/*
 * Declares a record of a memory region's base addresses, size, state and protection, sized 28
 * bytes with 4-byte alignment.
 */
using System;
using Vulcan.Internal;

#pragma warning disable CS8618, CS0649

[VOStruct(28, 4)]
unsafe struct MEMORY_BASIC_INFORMATION
{
    public void* BaseAddress;
    public void* AllocationBase;
    public uint AllocationProtect;
    public IntPtr RegionSize;
    public uint State;
    public uint Protect;
    public uint Type;
}
