/*
 * The output format record that JoinParams.setParams copies: the file name string at offset 0,
 * two more strings and ten ints up to byte 363. The joiner reads the name, width and height.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Size = 364)]
public unsafe struct FormatInfo
{
    [FieldOffset(0)] public fixed sbyte fileName[260];
    [FieldOffset(324)] public int width;
    [FieldOffset(328)] public int height;
}
