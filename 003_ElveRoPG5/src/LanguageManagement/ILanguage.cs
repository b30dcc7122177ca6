namespace ElveRo.PG5.LanguageManagement {
    /// <summary>
    /// Implemented by elements that can apply the current language.
    /// </summary>
    public interface ILanguage {
        /// <summary>
        /// Applies the currently selected language to this element.
        /// </summary>
        void SetLanguage();
    }
}
