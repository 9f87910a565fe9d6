/*
 * Declares one flag set and the value types the runtime functions share: Windows bitmap, palette,
 * paint and rectangle layouts, plus two unions whose fields all start at offset zero. Nested
 * single-field structs with a fixed Size act as inline arrays, so the field reaches only the first
 * element while the struct reserves the full size.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.Win32;
using Vulcan;
using Vulcan.Internal;

#pragma warning disable CS8618, CS0649
#pragma warning disable CS0626, CS9084

#region Enumerations
/// <summary>
/// Bit flags, so options combine by OR; for example Left | Upper is 513.
/// </summary>
[Flags]
enum TransformFunc
{
	None = 0,
	Left = 1,
	Credit = 2,
	Date = 4,
	British = 8,
	NonTemplate = 16,
	Debit = 32,
	ZeroBlank = 64,
	ParenLeft = 128,
	ParenRight = 256,
	Upper = 512,
	YesNo = 1024
}
#endregion
#region Structures
/// <summary>
/// Pack = 2 keeps this header at 14 bytes: with default packing bfSize would move to offset 4 and
/// the struct would grow to 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 2)]
[VOStruct(14, 2)]
struct BITMAPFILEHEADER
{
	public ushort bfType;
	public uint bfSize;
	public ushort bfReserved1;
	public ushort bfReserved2;
	public uint bfOffBits;
}

[VOStruct(40, 4)]
struct BITMAPINFOHEADER
{
	public uint biSize;
	public int biWidth;
	public int biHeight;
	public ushort biPlanes;
	public ushort biBitCount;
	public uint biCompression;
	public uint biSizeImage;
	public int biXPelsPerMeter;
	public int biYPelsPerMeter;
	public uint biClrUsed;
	public uint biClrImportant;
}

/// <summary>
/// LowPart and HighPart overlay the two halves of QuadPart, so writing one view changes the others.
/// </summary>
[StructLayout(LayoutKind.Explicit, CharSet = CharSet.Auto)]
struct LARGE_INTEGER
{
	[FieldOffset(0)]
	public long QuadPart;

	[FieldOffset(0)]
	public uint LowPart;

	[FieldOffset(4)]
	public int HighPart;
}

[VOStruct(4, 1)]
struct PALETTEENTRY
{
	public byte peRed;
	public byte peGreen;
	public byte peBlue;
	public byte peFlags;
}

[VOStruct(8, 2)]
struct LOGPALETTE
{
	public ushort palVersion;
	public ushort palNumEntries;
	public PaletteEntryBuffer palPalEntry;

	/// <summary>
	/// Size = 4 fits exactly one PALETTEENTRY, giving the 2 + 2 + 4 = 8 bytes stated in VOStruct.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[UnsafeValueType]
	public struct PaletteEntryBuffer
	{
		public PALETTEENTRY FixedElementField;
	}
}

[VOStruct(44, 4)]
struct BITMAPINFO
{
	public BITMAPINFOHEADER bmiHeader;
	public ColorTable bmiColors;

	/// <summary>
	/// The 40-byte header plus one 4-byte RGBQUAD gives the 44 bytes stated in VOStruct.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[UnsafeValueType]
	public struct ColorTable
	{
		public RGBQUAD FixedElementField;
	}
}

[VOStruct(16, 4)]
struct RECT
{
	public int left;
	public int top;
	public int right;
	public int bottom;
}

[VOStruct(64, 4)]
unsafe struct PAINTSTRUCT
{
	public void* hdc;
	public int fErase;
	public RECT rcPaint;
	public int fRestore;
	public int fIncUpdate;
	public ReservedBuffer rgbReserved;

	/// <summary>
	/// Size = 32 reserves 32 bytes behind one declared byte; with a 4-byte hdc, 4+4+16+4+4+32 gives
	/// the stated 64.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	[UnsafeValueType]
	public struct ReservedBuffer
	{
		public byte FixedElementField;
	}
}

[VOStruct(4, 1)]
struct RGBQUAD
{
	public byte rgbBlue;
	public byte rgbGreen;
	public byte rgbRed;
	public byte rgbReserved;
}

/// <summary>
/// Every field shares offset 0, so reading a field other than the one last written reinterprets the
/// same bytes.
/// </summary>
[StructLayout(LayoutKind.Explicit, CharSet = CharSet.Auto)]
struct NonGCData
{
	[FieldOffset(0)]
	public IntPtr PointerValue;

	[FieldOffset(0)]
	public int IntValue;

	[FieldOffset(0)]
	public long Int64Value;

	[FieldOffset(0)]
	public __VODate DateValue;

	[FieldOffset(0)]
	public __VOFloat FloatValue;

	[FieldOffset(0)]
	public bool BoolValue;

	[FieldOffset(0)]
	public __Symbol SymbolValue;
}
#endregion
