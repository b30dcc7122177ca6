/*
 * Describes one property for a property grid. Text read from a definition is stored through the
 * Set methods, which also turn the read-only and visible flags into booleans. A subclass's
 * RegisterProperty override then derives from those strings the .NET type name, the default
 * object, the editor and converter type names, and the attribute array. The grid reads these back
 * through the properties. The Set methods and the matching properties write the same fields, so
 * either can be used. Range keeps a minimum and maximum as write-only text for subclasses to
 * parse.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using ElveRo.PG5.HelpManagement;

namespace ElveRo.PG5.XmlPropertyGrid
{
    /// <summary>
    /// Generic class for all property types
    /// </summary>
    public abstract class PropertySpec
    {
        protected string sCategory;
        protected string sID;
        protected string sType;
        protected bool bReadOnly;
        protected bool bVisible;
        protected string sName;
        protected string sDescription;
        protected string sDefaultValue;
        protected string sValue;
        /// <summary>
        /// Set only by subclass SetValue overrides when the text parses; RegisterProperty overrides
        /// use it to decide whether to fall back to the default value.
        /// </summary>
        protected bool bValueDefined;
        /// <summary>
        /// Null until a RegisterProperty override builds it. Several subclasses leave it as it was
        /// for a visible, editable property.
        /// </summary>
        protected Attribute[] attributes;
        /// <summary>
        /// The default as an object, separate from the sDefaultValue text. RegisterProperty
        /// overrides fill it, often with that same text.
        /// </summary>
        protected object defaultValue;
        /// <summary>
        /// Assembly-qualified .NET type name exposed as TypeName; it is a different field from
        /// sType, which SetType fills.
        /// </summary>
        protected string sDotNetType;
        protected string sEditor;
        protected string sTypeConverter;


        protected PropertySpec()
        {
            sCategory = string.Empty;
            sID = string.Empty;
            sType = string.Empty;
            bReadOnly = false;
            bVisible = true;
            sName = string.Empty;
            sDescription = string.Empty;
            sDefaultValue = string.Empty;
            sValue = string.Empty;
            bValueDefined = false;
            sDotNetType = string.Empty;
            attributes = null;
            defaultValue = null;
            sEditor = string.Empty;
            sTypeConverter = string.Empty;
        }

        #region Set methods

        public virtual void SetCategory(string sCategory)
        {
            this.sCategory = sCategory;
        }

        public virtual void SetID(string sID)
        {
            this.sID = sID;
        }

        public virtual void SetType(string sType)
        {
            this.sType = sType;
        }

        /// <summary>
        /// Only the exact strings "True", "true" and "1" make the property read-only; anything
        /// else, including null, "TRUE" or "yes", leaves it editable.
        /// </summary>
        public virtual void SetReadOnly(string sReadOnly)
        {
            bReadOnly = false;

            if ((sReadOnly == "True") || (sReadOnly == "true") || (sReadOnly == "1"))
            {
                bReadOnly = true;
            }
        }

        /// <summary>
        /// The opposite default to SetReadOnly: only "False", "false" and "0" hide the property,
        /// and every other string, null included, keeps it visible.
        /// </summary>
        public virtual void SetVisible(string sVisible)
        {
            bVisible = true;

            if ((sVisible == "False") || (sVisible == "false") || (sVisible == "0"))
            {
                bVisible = false;
            }
        }

        public virtual void SetName(string sName)
        {
            this.sName = sName;
        }

        /// <summary>
        /// The info text becomes the description, the same field the Description property reads and
        /// writes.
        /// </summary>
        public virtual void SetInfo(string sInfo)
        {
            sDescription = sInfo;
        }

        public virtual void SetDefaultValue(string sDefaultValue)
        {
            this.sDefaultValue = sDefaultValue;
        }

        public virtual void SetValue(string sValue)
        {
            this.sValue = sValue;
        }
        #endregion
  
        #region Get methods

        public virtual string GetID()
        {
            return sID;
        }

        public string GetTypeName()
        {
            return sType;
        }

        public string GetValue()
        {
            return sValue;
        }

        #endregion

        /// <summary>
        /// Empty hook. Subclasses override it to fill sDotNetType, defaultValue, the editor, the
        /// converter and the attributes from the stored strings, so it must run after the Set
        /// methods have loaded the definition.
        /// </summary>
        public virtual void RegisterProperty()
        {
        }

        #region Properties

        public Attribute[] Attributes
        {
            get
            {
                return attributes;
            }
            set
            {
                attributes = value;
            }
        }

        public string Category
        {
            get
            {
                return sCategory;
            }
            set
            {
                sCategory = value;
            }
        }

        public string ConverterTypeName
        {
            get
            {
                return sTypeConverter;
            }
            set
            {
                sTypeConverter = value;
            }
        }

        /// <summary>
        /// The default as the grid shows it; a value that differs is shown in bold.
        /// </summary>
        public object DefaultObject
        {
            get
            {
                return defaultValue;
            }
        }

        public string DefaultValue
        {
            get
            {
                return sDefaultValue;
            }
            set
            {
                sDefaultValue = value;
            }
        }

        public string Description
        {
            get
            {
                return sDescription;
            }
            set
            {
                sDescription = value;
            }
        }

        public string EditorTypeName
        {
            get
            {
                return sEditor;
            }
            set
            {
                sEditor = value;
            }
        }

        public string Name
        {
            get
            {
                return sName;
            }
            set
            {
                sName = value;
            }
        }

        public string TypeName
        {
            get
            {
                return sDotNetType;
            }
            set
            {
                sDotNetType = value;
            }
        }

        /// <summary>
        /// Get-only; the flag comes from SetReadOnly or from a RegisterProperty override.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return bReadOnly;
            }
        }

        #endregion

    }
    /// <summary>
    /// Generic class for all properties with a range
    /// </summary>
    public abstract class Range
    {
        protected string sMin;
        protected string sMax;

        protected Range()
        {
            sMin = string.Empty;
            sMax = string.Empty;
        }

        /// <summary>
        /// Write-only: the stored text is read through the protected fields or a subclass's own
        /// getters, such as IntRange.GetMin.
        /// </summary>
        public virtual string Min
        {
            set { sMin = value; }
        }

        public virtual string Max
        {
            set { sMax = value; }
        }
    }
}
