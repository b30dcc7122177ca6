/*
 * Internal set of five named conditions, from InArray to Value.
 */
namespace ElveRo.WebCommUtils.Data.Json {
   internal enum Condition {
      InArray,
      InObject,
      NotAProperty,
      Property,
      Value
   }
}
