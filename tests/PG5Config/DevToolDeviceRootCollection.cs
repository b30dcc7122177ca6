using Xunit;

namespace Tests.PG5Config
{
    /// <summary>
    /// Tests that set DevTool's static device root or LanverexLib's template folder. The property grid
    /// (XMLPropertiesManager) sets the same device root, so these run alone, after the parallel tests.
    /// </summary>
    [CollectionDefinition("DevTool device root", DisableParallelization = true)]
    public class DevToolDeviceRootCollection
    {
    }
}
