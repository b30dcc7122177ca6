/*
 * Public token kinds for JSON, from structure markers to scalar value types and Null.
 */
namespace ElveRo.WebCommUtils.Data.Json {
   public enum JsonToken {
      None,

      ObjectStart,
      PropertyName,
      ObjectEnd,

      ArrayStart,
      ArrayEnd,

      Int,
      Long,
      Double,

      String,

      Boolean,
      Null
   }
}
