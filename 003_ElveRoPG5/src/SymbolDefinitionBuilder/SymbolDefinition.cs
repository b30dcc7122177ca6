/*
 * Holds one symbol entry as a value type: name, kind, optional address, size, constant value,
 * comment, public flag and tags. GetSymbolDeclaration renders the entry as one declaration line
 * whose layout depends on the kind and the public flag. It calls GetSymbolTypeString to turn the
 * kind into the text of its Description attribute, and appends the comment after a semicolon.
 * Equals compares two entries with kind-dependent rules, so the fields that count differ between
 * addressed kinds, constants and the rest. The constructors differ only in whether the public flag
 * and tags are passed; an omitted flag becomes false and omitted tags become null.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace ElveRo.PG5.SymbolDefinitionBuilder
{
    /**
     * Definition of a symbol and of its declaration line
     **/
    public struct SymbolDefinition
    {
        public string sName;
        public SymbolType type;
        /// <summary>
        /// Nullable. When it is null, a public declaration prints nothing in the address position,
        /// because ToString on an empty int? gives an empty string.
        /// </summary>
        public int? iAddress;
        public int iSize;
        public int iValue;
        public string sComment;
        public bool bPublic;
        /// <summary>
        /// Tags take part in Equals only for kinds that reach the default branch. Flag, Register,
        /// Timer, Counter and Constant entries ignore them.
        /// </summary>
        public string sTags;

        public SymbolDefinition(string sName, SymbolType type, int? iAddress, int iSize, int iValue, string sComment, bool bPublic)
        {
            this.sName = sName;
            this.type = type;
            this.iAddress = iAddress;
            this.iSize = iSize;
            this.sComment = sComment;
            this.iValue = iValue;
            this.bPublic = bPublic;
            this.sTags = null;
        }
        public SymbolDefinition(string sName, SymbolType type, int? iAddress, int iSize, int iValue, string sComment, bool bPublic, string sTags)
        {
            this.sName = sName;
            this.type = type;
            this.iAddress = iAddress;
            this.iSize = iSize;
            this.sComment = sComment;
            this.iValue = iValue;
            this.bPublic = bPublic;
            this.sTags = sTags;
        }
        public SymbolDefinition(string sName, SymbolType type, int? iAddress, int iSize, int iValue, string sComment)
        {
            this.sName = sName;
            this.type = type;
            this.iAddress = iAddress;
            this.iSize = iSize;
            this.sComment = sComment;
            this.iValue = iValue;
            this.bPublic = false;
            this.sTags = null;
        }
        public SymbolDefinition(string sName, SymbolType type, int? iAddress, int iSize, int iValue, string sComment, string sTags)
        {
            this.sName = sName;
            this.type = type;
            this.iAddress = iAddress;
            this.iSize = iSize;
            this.sComment = sComment;
            this.iValue = iValue;
            this.bPublic = false;
            this.sTags = sTags;
        }

        /**
         * Compare two symbol definitions
         **/
        public bool Equals(SymbolDefinition symDef, bool compareComment)
        {
            // Name and kind must always match. The switch then adds kind-specific checks with &=,
            // so once the result is false it stays false.
            bool bEqual = this.sName == symDef.sName && this.type == symDef.type;
            switch (this.type)
            {
                case SymbolType.Flag:
                case SymbolType.Register:
                case SymbolType.Timer:
                case SymbolType.Counter:
                    // For addressed kinds the public flag must match first. Address and size are
                    // compared only for public entries, so two non-public flags named X at
                    // addresses 10 and 20 compare equal.
                    bEqual &= this.bPublic == symDef.bPublic;
                    if (this.bPublic)
                        bEqual &= this.iAddress == symDef.iAddress && this.iSize == symDef.iSize;
                    break;
                case SymbolType.Constant:
                    // Constants are compared by name, type and value.
                    bEqual &= this.iValue == symDef.iValue;
                    break;
                default:
                    // Kinds not listed above compare every field, tags included.
                    bEqual &= this.iAddress == symDef.iAddress && this.iSize == symDef.iSize && this.iValue == symDef.iValue
                        && this.bPublic == symDef.bPublic && this.Tags == symDef.Tags;
                    break;
            }
            // When compareComment is false, entries that differ only in their comment text compare
            // equal.
            if (compareComment)
                bEqual &= this.sComment == symDef.sComment;
            return bEqual;
        }

        /**
         * Get the declaration line of the symbol
         **/
        public string GetSymbolDeclaration()
        {
            // Stays empty for kinds outside the five handled below, so such an entry yields only
            // the comment part or an empty string.
            string sDeclaration = string.Empty;
            switch (this.type)
            {
                case SymbolType.Flag:
                case SymbolType.Register:
                case SymbolType.Timer:
                case SymbolType.Counter:
                    if (this.bPublic)
                    {
                        // Size appears in brackets only when it is above 1. A public Register Cnt
                        // at address 100 with size 4 gives Cnt, tab, EQU, tab, the type text, then
                        // 100 [4]; with size 1 the bracket part is dropped.
                        if (this.iSize > 1)
                            sDeclaration = string.Format("{0}\tEQU\t{1} {2} [{3}]", this.sName, GetSymbolTypeString(this.type), this.iAddress.ToString(), this.iSize.ToString());
                        else
                            sDeclaration = string.Format("{0}\tEQU\t{1} {2}", this.sName, GetSymbolTypeString(this.type), this.iAddress.ToString());
                    }
                    else
                    {
                        // Non-public entries print neither address nor size. Flag and Register get
                        // an F or R suffix, while Timer and Counter get none.
                        switch (this.type)
                        {
                            case SymbolType.Flag:
                                sDeclaration = string.Format("EXTN\t{0} F", this.sName);
                                break;
                            case SymbolType.Register:
                                sDeclaration = string.Format("EXTN\t{0} R", this.sName);
                                break;
                            default:
                                sDeclaration = string.Format("EXTN\t{0}", this.sName);
                                break;
                        }
                    }
                    break;
                case SymbolType.Constant:
                    // Constants print their value where other kinds print an address; iAddress and
                    // iSize are not used here.
                    sDeclaration = string.Format("{0}\tEQU\t{1}", this.sName, this.iValue.ToString());
                    break;
            }
            // A null or empty comment leaves the line bare. Otherwise two tabs and a semicolon
            // separate the declaration from the comment text.
            if (string.IsNullOrEmpty(this.sComment))
                return sDeclaration;
            return string.Format("{0}\t\t;{1}", sDeclaration, this.sComment);
        }

        /**
         * Get the description text of a symbol type
         **/
        public static string GetSymbolTypeString(SymbolType symbolType)
        {
            // Looks up the enum field by its name through reflection and returns its Description
            // attribute text, falling back to the enum name when the field has no such attribute.
            FieldInfo field = symbolType.GetType().GetField(symbolType.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length == 0)
                return symbolType.ToString();
            return attributes[0].Description;
        }

        /// <summary>
        /// Read-only wrappers over public fields; the fields themselves can still be written
        /// directly.
        /// </summary>
        public SymbolType Type
        {
            get { return this.type; }
        }
        public bool Public
        {
            get { return this.bPublic; }
        }
        public string Name
        {
            get { return this.sName; }
        }
        public string Tags
        {
            get { return this.sTags; }
        }
    }
}
