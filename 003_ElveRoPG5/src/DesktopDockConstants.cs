namespace ElveRo.PG5 {

    /// <summary>
    /// Message codes used to communicate with the/a dock area.
    /// </summary>
    public enum DESKTOPDOCKMSG {
        /// <summary>
        /// Message code sent to a dock area.
        /// </summary>
        SUBSCRIBE = 1,
        UNSUBSCRIBE = 2,
        WINDOWPOSCHANGED = 3,
        DOCKPOSCHANGED = 4,
    }
    /// <summary>
    /// Defines the enum values that can be used to define the sides/position of a desktop dock area.
    /// </summary>
    public enum DESKTOPDOCKPOS : int {
        /// <summary>
        /// Values start at 1, so 0 is not a valid position.
        /// </summary>
        NONE = 1,
        LEFT = 2,
        RIGHT = 3,
        TOP = 4,
        BOTTOM = 5,
    }
}
