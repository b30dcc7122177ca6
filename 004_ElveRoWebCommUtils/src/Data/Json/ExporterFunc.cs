/*
 * Delegates that write an object to a JsonWriter, in untyped and typed form.
 */
namespace ElveRo.WebCommUtils.Data.Json {
   internal delegate void ExporterFunc(object obj, JsonWriter writer);

   public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
