/*
 * Delegate type for a parameterless callback returning a boolean result.
 */
namespace ElveRo.PG5.XmlTemplateManager {
    public delegate bool UpdateControllerList();
}
