using JalbeTec.MP3Trim.Cultures;
using Xunit;

namespace JalbeTec.MP3Trim.Tests
{
    public class CultureResourcesTests
    {
        [Fact]
        public void TheWindowsStringsLoadThroughCultureResources()
        {
            var cultureResources = new CultureResources();

            Assert.IsType<Resources>(cultureResources.GetResourceInstance());
            Assert.Equal("Error", cultureResources.ResourceManager.GetString("Error"));
            Assert.Equal("Volume:", Resources.Volume);
        }
    }
}
