namespace ElveRo.PG5.Messages {
    /// <summary>
    /// Possible message levels.
    /// </summary>
    /// <remarks>
    /// Please note the order of the message level. When adding extra levels please consider the impact.
    /// 
    /// </remarks>
    public enum MessageLevel : int {
        /// <summary>
        /// Order matters: lower values are more severe, with Error at 0.
        /// </summary>
        Error = 0,
        Warning,
        Note,
        NotDefined,
        NoError
    }

    /// <summary>
    /// Possible accumulation context.
    /// </summary>
    /// <remarks>
    /// This enum defines the context used for messages accumulation.
    /// </remarks>
    public enum MessageContext : int {
        /// <summary>
        /// Selects the key used to group accumulated messages.
        /// </summary>
        ItemContext,
        IDContext,
        IDAndItemContext
    };
}
