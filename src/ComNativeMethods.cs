/*
 * P/Invoke entry points in msdmo.dll for enumerating DirectX Media Objects, reading a DMO's name,
 * and initialising or freeing a media type structure. Each one returns its HRESULT as an int
 * rather than throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

internal static class ComNativeMethods
{
    [DllImport("msdmo.dll", EntryPoint = "DMOEnum")]
    public static extern int DMOEnum([In] ref Guid category, EnumFlags flags, int inTypes, [In] ComDescriptor[] inTypesArray, int outTypes, [In] ComDescriptor[] outTypesArray, out IDmoEnumerator enumerator);

    [DllImport("msdmo.dll", EntryPoint = "MoFreeMediaType")]
    public static extern int MoFreeMediaType([In] ref ValueItem mediaType);

    [DllImport("msdmo.dll", EntryPoint = "MoInitMediaType")]
    public static extern int MoInitMediaType([In] [Out] ref ValueItem mediaType, int formatBlockBytes);

    [DllImport("msdmo.dll", EntryPoint = "DMOGetName")]
    public static extern int DMOGetName([In] ref Guid clsid, [Out] StringBuilder name);
}
