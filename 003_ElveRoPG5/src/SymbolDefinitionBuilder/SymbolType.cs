using System.ComponentModel;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolDefinitionBuilder {
    /// <summary>
    /// Different type of symbol, using Lanverex nomenclature.
    /// </summary>
    /// <remarks>
    /// On these types, the decription attribute is present in case enum will need to be translate to string.
    /// The predefined Input, Output and Flag are independant of I/O/F defined by the user.
    /// </remarks>
    public enum SymbolType {
        /// <summary>
        /// Description holds the short text used when the type is turned into a string; changing it
        /// changes that text.
        /// </summary>
        [Description("F")]
        Flag,
        [Description("I")]
        Input,
        [Description("O")]
        Output,
        [Description("R")]
        Register,
        [Description("T")]
        Timer,
        [Description("C")]
        Counter,
        /// <summary>
        /// Constant, Text and DB use full words rather than single letters.
        /// </summary>
        [Description("Constant")]
        Constant,
        [Description("Text")]
        Text,
        [Description("DB")]
        DB
    }
}
