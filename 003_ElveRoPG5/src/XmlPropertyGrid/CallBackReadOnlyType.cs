namespace ElveRo.PG5.XmlPropertyGrid {
    /// <summary>
    /// Define which type control is readonly.
    /// </summary>
    /// <remarks>
    /// In order to allow a callback a control must be set to readOnlyType.
    /// Only control which are not readonly will see their values passed to the callback.
    /// </remarks>
    public enum CallBackReadOnlyType {
        /// <summary>
        /// Only controls not marked read-only pass their values to the callback.
        /// </summary>
        No,
        CategoryOrProperty,
        General
    }
}
