namespace WebCommUtils.Properties
{
    /// <summary>
    /// Resources of the library (WebCommUtils.Properties, used by EasyUpdate's Options); it holds none.
    /// </summary>
    public static class Resources
    {
    }
}
