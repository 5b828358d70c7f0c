using System.Resources;

namespace JalbeTec.Controls
{
    /// <summary>
    /// Hands the localized strings of a program to its bindings, through an ObjectDataProvider
    /// that calls GetResourceInstance.
    /// </summary>
    public abstract class CultureResourcesBase
    {
        public abstract ResourceManager ResourceManager { get; }

        public abstract object GetResourceInstance();
    }
}
