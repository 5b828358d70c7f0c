/*
 * Exposes the generated Resources class through the CultureResourcesBase contract. The resource
 * manager is the generated class's static one, and each instance request builds a new Resources
 * object.
 */
using System.Resources;

namespace JalbeTec.MP3Trim.Cultures
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class CultureResources : JalbeTec.Controls.CultureResourcesBase
    {
        public CultureResources()
        {
        }

        public override ResourceManager ResourceManager
        {
            get { return Resources.ResourceManager; }
        }


        public override object GetResourceInstance()
        {
            return GetResourceInstanceWithType();
        }


        public Resources GetResourceInstanceWithType()
        {
            return new Resources();
        }
    }
}
