/*
 * Records a member's reflection info, its type, and whether it is a field.
 */
using System.Reflection;

namespace ElveRo.WebCommUtils.Data.Json {
   internal struct PropertyMetadata {
      public bool IsField;
      public MemberInfo Info;
      public System.Type Type;
   }
}
