/*
 * Holds a serializable file path and a selection flag; Load only records the path and returns
 * true, and WebProject overrides it to read the file.
 */
using System.Runtime.Serialization;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    [DataContract]
    class SourceFile
    {
        protected string _filename;
        [DataMember]
        public bool Selected { get; set; }
        [DataMember]
        public string FileName{get{ return _filename;}set{ _filename = value; } }
        public virtual bool Load(string filename)
        {
            _filename = filename;
            return true;
        }
    }
}
