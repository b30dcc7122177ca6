// JsonData, JsonMapper and JsonWriter come from the LitJson package; the files beside this one
// are the first commit's partial copy of it.
global using JsonData = LitJson.JsonData;
global using JsonMapper = LitJson.JsonMapper;
global using JsonWriter = LitJson.JsonWriter;

namespace ElveRo.WebCommUtils.Data.Json {
   public static class JsonDataExtensions {
      /// <summary>
      /// True when data is an object holding the property name.
      /// </summary>
      public static bool HasProperty(this JsonData data, string name) {
         return data.IsObject && data.ContainsKey(name);
      }
   }
}
