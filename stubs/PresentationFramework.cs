// Stand-in for WPF's PresentationFramework assembly, which Mono does not have; built as
// PresentationFramework.dll beside the tests. It holds only the ThemeInfo attribute that the
// program's AssemblyInfo.cs carries, so that Mono can read the program's assembly attributes
// (it does so to honour InternalsVisibleTo). It draws nothing.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public enum ResourceDictionaryLocation
    {
        None = 0,
        SourceAssembly = 1,
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ThemeInfoAttribute : Attribute
    {
        public ThemeInfoAttribute(ResourceDictionaryLocation themeDictionaryLocation, ResourceDictionaryLocation genericDictionaryLocation)
        {
        }
    }
}
