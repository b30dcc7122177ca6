namespace ElveRo.PG5 {
    /// <summary>
    /// Called after a collection has changed.
    /// </summary>
    public delegate void CollectionChangedEventHandler(object sender, CollectionChangedEventArgs e);
    /// <summary>
    /// Called before a collection changes; the change can be cancelled.
    /// </summary>
    public delegate void CollectionChangingCancelEventHandler(object sender, CollectionChangingCancelEventArgs e);
    /// <summary>
    /// Called before a collection changes.
    /// </summary>
    public delegate void CollectionChangingEventHandler(object sender, CollectionChangingEventArgs e);
    /// <summary>
    /// Called after a property has changed.
    /// </summary>
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
    /// <summary>
    /// Called before a property changes; the change can be cancelled.
    /// </summary>
    public delegate void PropertyChangingCancelEventHandler(object sender, PropertyChangingCancelEventArgs e);
    /// <summary>
    /// Called before a property changes.
    /// </summary>
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
