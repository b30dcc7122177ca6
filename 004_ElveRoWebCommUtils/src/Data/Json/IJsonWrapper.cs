/*
 * Describes one JSON value that can also act as a list or an ordered dictionary. Is-properties
 * test its kind, Get/Set pairs read and write each scalar kind or the JsonType, and ToJson renders
 * it to a string or a JsonWriter.
 */
using System.Collections;

namespace ElveRo.WebCommUtils.Data.Json {
   /// <summary>
   /// A Json value of any type, usable as list or as ordered dictionary.
   /// </summary>
   public interface IJsonWrapper : IList, IOrderedDictionary {
      bool IsArray { get; }
      bool IsBoolean { get; }
      bool IsDouble { get; }
      bool IsInt { get; }
      bool IsLong { get; }
      bool IsObject { get; }
      bool IsString { get; }

      bool GetBoolean();
      double GetDouble();
      int GetInt();
      JsonType GetJsonType();
      long GetLong();
      string GetString();

      void SetBoolean(bool val);
      void SetDouble(double val);
      void SetInt(int val);
      void SetJsonType(JsonType type);
      void SetLong(long val);
      void SetString(string val);

      string ToJson();
      void ToJson(JsonWriter writer);
   }
}
