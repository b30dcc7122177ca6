/*
 * Extends IDictionary with index-based access, insertion and removal, so entries keep a position.
 */
using System.Collections;

namespace ElveRo.WebCommUtils.Data.Json {
   public interface IOrderedDictionary : IDictionary {
      object this[int index] { get; set; }

      new IDictionaryEnumerator GetEnumerator();
      void Insert(int index, object key, object value);
      void RemoveAt(int index);
   }
}
