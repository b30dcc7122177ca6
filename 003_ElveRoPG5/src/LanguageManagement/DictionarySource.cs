using System.Collections.Generic;
using System.Windows.Forms;

namespace ElveRo.PG5.LanguageManagement {
    /// <summary>
    /// List of available source for dictionary
    /// </summary>
    public enum DictionarySource {
        /// <summary>
        /// Where dictionary entries are loaded from.
        /// </summary>
        Basis,
        Assembly,
        BasisAndAssembly
    };
}
