/*
 * Declares three COM interfaces that derive directly from IUnknown, each bound to its interface
 * GUID. Their methods map to vtable slots in declaration order, so the order must not change.
 * IAsioControl keeps PreserveSig, so each HRESULT comes back as an int instead of an exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("657804FA-D6AD-4496-8A60-352752AF4F89")]
internal interface IAsioSink
{
    void Initialize(IntPtr handle);
}

[Guid("2c3cd98a-2bfa-4a53-9c27-5249ba64ba0f")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IDmoEnumerator
{
    int Next(int itemsToFetch, out Guid clsid, out IntPtr name, out int itemsFetched);

    int Skip(int itemsToSkip);

    int Reset();

    int Clone(out IDmoEnumerator enumerator);
}

[ComImport]
[Guid("59eff8b9-938c-4a26-82f2-95cb84cdc837")]
[SuppressUnmanagedCodeSecurity]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IAsioControl
{
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int SetValue(int value);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetValue(out int value);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int Configure(IntPtr first, IntPtr second);
}
