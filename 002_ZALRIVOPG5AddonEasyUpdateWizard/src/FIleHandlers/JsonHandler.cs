/*
 * Parses a whole JSON file into a JObject once, then reads single values by JSONPath, either
 * through field numbers mapped in _fields or a path given directly.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers
{
    class JsonHandler
    {
        protected Dictionary<int, string> _fields;
        JObject _jsonobject;

        public JsonHandler(string filename)
        {
            using (StreamReader file = File.OpenText(filename))
           {
               string json = file.ReadToEnd();
               _jsonobject = JObject.Parse(json);
           }
        }

        /// <summary>
        /// A derived class must fill _fields first; a path matching nothing yields null, and a
        /// match is converted to string.
        /// </summary>
        protected object GetValue(int field)
        {
            if (!_fields.ContainsKey(field))
                return null;

            return (string)_jsonobject.SelectToken(_fields[field]);
        }

        protected object GetValueFromPath(string path)
        {
            return (string)_jsonobject.SelectToken(path);
        }
   }
}
