/*
 * Delegates that convert an input value into another value, in untyped and typed form.
 */
namespace ElveRo.WebCommUtils.Data.Json {
   internal delegate object ImporterFunc(object input);

   public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
