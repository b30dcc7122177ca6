/*
 * Reads a fixed set of properties and custom attributes from an assembly and formats them as text.
 * Every public reader takes any object, turns it into an Assembly through GetAssembly, and then
 * either returns an Assembly property or looks up one attribute type with
 * Attribute.GetCustomAttribute. When the attribute is absent, the reader returns a fixed default.
 * ToString resolves the assembly once and then calls every reader to build a two-section report.
 * ToStringAll is an unrelated extension method that dumps a FileVersionInfo. Nothing is cached, so
 * every call repeats the reflection lookup.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Text;


namespace ElveRo.PG5
{
  /// <summary>
  /// Provides access to the properties and attributes of an assembly.
  /// The assembly is taken from a Type, an Assembly or any object of that assembly.
  /// 
  /// Assembly properties (CodeBase, FullName, Location, ...) are read directly
  /// from the Assembly object; attributes defined with [assembly: xxx]
  /// (Company, Copyright, Title, Version, ...) are read with
  /// Attribute.GetCustomAttribute.
  /// </summary>
  public static class AssemblyAttributes
  {
    /// <summary>
    /// Returns the assembly that declares the given type, so typeof(CheckboxTreeView) yields the
    /// assembly that contains CheckboxTreeView.
    /// </summary>
    public static Assembly GetAssembly( Type type )
    {
      return type.Assembly;
    }

    /// <summary>
    /// Identity overload, so callers that already hold an Assembly can use the same call shape as
    /// for a Type or an object.
    /// </summary>
    public static Assembly GetAssembly( Assembly assembly )
    {
      return assembly;
    }

    /// <summary>
    /// All the readers below call this overload, because their parameter is object; the overloads
    /// for Type and Assembly are chosen only when the caller's static type matches. The runtime
    /// checks here make an Assembly or a Type passed as object behave the same as with those
    /// overloads.
    /// </summary>
    public static Assembly GetAssembly( object @object )
    {
      // This check must come before the GetType fallback. An Assembly instance's own runtime type
      // lives in the core library, so without it, passing an assembly would report the core
      // library instead of the assembly itself.
      if ( @object is Assembly )
      {
        return (Assembly) @object;
      }
      else if ( @object is Type )
      {
        // For the same reason, a Type passed as object must be unwrapped here. GetType on it would
        // return the runtime type class from the core library, not the assembly declaring the
        // type.
        return ( (Type) @object ).Assembly;
      }

      // Any other object resolves to the assembly of its runtime type. A null argument fails both
      // type tests and throws NullReferenceException here, so every reader requires a non-null
      // argument.
      return @object.GetType().Assembly;
    }

    /// <summary>
    /// Each property reader resolves the assembly anew and returns the property unchanged.
    /// Exceptions thrown by a property propagate to the caller; SecurityRuleSet is the only reader
    /// that catches any.
    /// </summary>
    public static string CodeBase( object @object )
    {
      return GetAssembly( @object ).CodeBase;
    }

    public static MethodInfo EntryPoint( object @object )
    {
      return GetAssembly( @object ).EntryPoint;
    }

    public static string EscapedCodeBase( object @object )
    {
      return GetAssembly( @object ).EscapedCodeBase;
    }

    public static System.Security.Policy.Evidence Evidence( object @object )
    {
      return GetAssembly( @object ).Evidence;
    }

    public static string FullName( object @object )
    {
      return GetAssembly( @object ).FullName;
    }

    public static bool GlobalAssemblyCache( object @object )
    {
      return GetAssembly( @object ).GlobalAssemblyCache;
    }

    public static Int64 HostContext( object @object )
    {
      return GetAssembly( @object ).HostContext;
    }

    public static string ImageRuntimeVersion( object @object )
    {
      return GetAssembly( @object ).ImageRuntimeVersion;
    }

    public static bool IsDynamic( object @object )
    {
      return GetAssembly( @object ).IsDynamic;
    }

    public static bool IsFullyTrusted( object @object )
    {
      return GetAssembly( @object ).IsFullyTrusted;
    }

    public static string Location( object @object )
    {
      return GetAssembly( @object ).Location;
    }

    public static Module ManifestModule( object @object )
    {
      return GetAssembly( @object ).ManifestModule;
    }

    public static System.Security.PermissionSet PermissionSet( object @object )
    {
      return GetAssembly( @object ).PermissionSet;
    }

    public static bool ReflectionOnly( object @object )
    {
      return GetAssembly( @object ).ReflectionOnly;
    }

    /// <summary>
    /// Mono does not implement Assembly.SecurityRuleSet; it is reported as None there.
    /// </summary>
    public static System.Security.SecurityRuleSet SecurityRuleSet( object @object )
    {
      // Only NotImplementedException is caught; any other exception from GetAssembly or the
      // property still reaches the caller.
      try
      {
        return GetAssembly( @object ).SecurityRuleSet;
      }
      catch ( NotImplementedException )
      {
        return System.Security.SecurityRuleSet.None;
      }
    }

    public static UInt32 AlgorithmId( object @object )
    {
      // Each attribute reader follows the same pattern: one GetCustomAttribute lookup, and a
      // default when it returns null. If the attribute type is applied more than once,
      // GetCustomAttribute throws AmbiguousMatchException instead of choosing one.
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyAlgorithmIdAttribute ) );
      if ( attribute != null )
      {
        // GetCustomAttribute returns an instance of the requested type or null, so after the null
        // check this as-cast cannot yield null.
        return ( attribute as AssemblyAlgorithmIdAttribute ).AlgorithmId;
      }

      // An absent attribute gives 0, which callers cannot tell apart from an attribute that was
      // set to 0.
      return 0u;
    }

    public static string Company( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyCompanyAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyCompanyAttribute ).Company;
      }
      // Null means the attribute is absent; an attribute that is present but empty returns its
      // empty string.
      return null;
    }

    public static string Configuration( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyConfigurationAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyConfigurationAttribute ).Configuration;
      }
      return null;
    }

    public static string Copyright( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyCopyrightAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyCopyrightAttribute ).Copyright;
      }
      return null;
    }

    public static string Culture( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyCultureAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyCultureAttribute ).Culture;
      }
      return null;
    }

    public static string DefaultAlias( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyDefaultAliasAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyDefaultAliasAttribute ).DefaultAlias;
      }
      return null;
    }

    public static bool DelaySign( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyDelaySignAttribute ) );
      // A missing attribute reads as false, the same as an attribute explicitly set to false.
      return ( attribute != null ) ? ( attribute as AssemblyDelaySignAttribute).DelaySign : false;
    }

    public static string Description( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyDescriptionAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyDescriptionAttribute ).Description;
      }
      return null;
    }

    public static string FileVersion( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyFileVersionAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyFileVersionAttribute ).Version;
      }
      return null;
    }

    public static int AssemblyFlags( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyFlagsAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyFlagsAttribute ).AssemblyFlags;
      }
      // Zero is returned when the attribute is absent, so a result of 0 does not prove the
      // attribute exists.
      return 0;
    }

    public static string InformationalVersion( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyInformationalVersionAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyInformationalVersionAttribute ).InformationalVersion;
      }
      return null;
    }

    public static string KeyFile( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyKeyFileAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyKeyFileAttribute ).KeyFile;
      }
      return null;
    }

    public static string KeyName( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyKeyNameAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyKeyNameAttribute ).KeyName;
      }
      return null;
    }

    public static string Product( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyProductAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyProductAttribute ).Product;
      }
      return null;
    }

    public static string Title( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyTitleAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyTitleAttribute ).Title;
      }
      return null;
    }

    public static string Trademark( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyTrademarkAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyTrademarkAttribute ).Trademark;
      }
      return null;
    }

    public static string Version( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( AssemblyVersionAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as AssemblyVersionAttribute ).Version;
      }
      return null;
    }

    public static bool AssemblyIsPrivate( object @object )
    {
      // This reader and the next one each look up the same attribute type on their own, so calling
      // both performs two reflection lookups. A missing attribute gives false for both.
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( ObfuscateAssemblyAttribute ) );
      return ( attribute != null ) ? ( attribute as ObfuscateAssemblyAttribute ).AssemblyIsPrivate : false;
    }

    public static bool StripAfterObfuscation( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( ObfuscateAssemblyAttribute ) );
      return ( attribute != null ) ?  ( attribute as ObfuscateAssemblyAttribute ).StripAfterObfuscation : false;
    }

    public static bool ApplyToMembers( object @object )
    {
      // The next three readers share another attribute type. Each looks it up separately and
      // defaults to false or null when it is absent.
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( ObfuscationAttribute ) );
      return ( attribute != null )  ? ( attribute as ObfuscationAttribute ).ApplyToMembers : false;
    }

    public static bool Exclude( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( ObfuscationAttribute ) );
      return ( attribute != null ) ? ( attribute as ObfuscationAttribute ).Exclude : false;
    }

    public static string Feature( object @object )
    {
      Attribute attribute = Attribute.GetCustomAttribute( GetAssembly( @object ), typeof( ObfuscationAttribute ) );
      if ( attribute != null )
      {
        return ( attribute as ObfuscationAttribute ).Feature;
      }
      return null;
    }

    public static string ToString( object @object )
    {
      // The assembly is resolved once and passed as an Assembly to every reader, which sends each
      // call through the first branch of GetAssembly(object).
      StringBuilder sb = new StringBuilder();
      Assembly assembly = GetAssembly( @object );

      // The report has two sections: the Assembly properties first, then, after a blank line, the
      // custom attributes. Each line is a label padded with spaces, then a tab and ": value".
      sb.AppendLine( "From Assembly Properties" );
      // string.Format writes a null argument as an empty string, so absent values such as a
      // missing Company or a null EntryPoint appear as "Label : " with nothing after the colon.
      sb.AppendLine(string.Format( "CodeBase             \t: {0}", CodeBase( assembly )) );
      sb.AppendLine( string.Format( "EntryPoint           \t: {0}", EntryPoint( assembly )) );
      sb.AppendLine( string.Format( "EscapedCodeBase      \t: {0}", EscapedCodeBase( assembly ) ) );
      sb.AppendLine( string.Format( "Evidence             \t: {0}", Evidence( assembly ) ) );
      sb.AppendLine( string.Format( "FullName             \t: {0}", FullName( assembly ) ) );
      sb.AppendLine( string.Format( "GlobalAssemblyCache  \t: {0}", GlobalAssemblyCache( assembly ) ) );
      sb.AppendLine( string.Format( "HostContext          \t: {0}", HostContext( assembly ) ) );
      sb.AppendLine( string.Format( "ImageRuntimeVersion  \t: {0}", ImageRuntimeVersion( assembly ) ) );
      sb.AppendLine( string.Format( "IsDynamic            \t: {0}", IsDynamic( assembly ) ) );
      sb.AppendLine( string.Format( "IsFullyTrusted       \t: {0}", IsFullyTrusted( assembly ) ) );
      sb.AppendLine( string.Format( "Location             \t: {0}", Location( assembly ) ) );
      sb.AppendLine( string.Format( "ManifestModule       \t: {0}", ManifestModule( assembly ) ) );
      sb.AppendLine( string.Format( "PermissionSet        \t: {0}", PermissionSet( assembly ) ) );
      sb.AppendLine( string.Format( "ReflectionOnly       \t: {0}", ReflectionOnly( assembly ) ) );
      // This is the only line protected against a missing implementation; an exception from any
      // other property ends the whole report.
      sb.AppendLine( string.Format( "SecurityRuleSet      \t: {0}", SecurityRuleSet( assembly ) ) );

      sb.AppendLine();
      sb.AppendLine( "From GetCustomAttribute()" );
      sb.AppendLine( string.Format( "AlgorithmId          \t: {0}", AlgorithmId( assembly ) ) );
      sb.AppendLine( string.Format( "Company              \t: {0}", Company( assembly ) ) );
      sb.AppendLine( string.Format( "Configuration        \t: {0}", Configuration( assembly ) ) );
      sb.AppendLine( string.Format( "Copyright            \t: {0}", Copyright( assembly ) ) );
      sb.AppendLine( string.Format( "Culture              \t: {0}", Culture( assembly ) ) );
      sb.AppendLine( string.Format( "DefaultAlias         \t: {0}", DefaultAlias( assembly ) ) );
      // Boolean readers are formatted as "True" or "False", and an absent attribute shows as
      // False.
      sb.AppendLine( string.Format( "DelaySign            \t: {0}", DelaySign( assembly ) ) );
      sb.AppendLine( string.Format( "Description          \t: {0}", Description( assembly ) ) );
      sb.AppendLine( string.Format( "FileVersion          \t: {0}", FileVersion( assembly ) ) );
      sb.AppendLine( string.Format( "AssemblyFlags        \t: {0}", AssemblyFlags( assembly ) ) );
      sb.AppendLine( string.Format( "InformationalVersion \t: {0}", InformationalVersion( assembly ) ) );
      sb.AppendLine( string.Format( "KeyFile              \t: {0}", KeyFile( assembly ) ) );
      sb.AppendLine( string.Format( "KeyName              \t: {0}", KeyName( assembly ) ) );
      sb.AppendLine( string.Format( "Product              \t: {0}", Product( assembly ) ) );
      sb.AppendLine( string.Format( "Title                \t: {0}", Title( assembly ) ) );
      sb.AppendLine( string.Format( "Trademark            \t: {0}", Trademark( assembly ) ) );
      sb.AppendLine( string.Format( "Version              \t: {0}", Version( assembly ) ) );
      sb.AppendLine( string.Format( "AssemblyIsPrivate    \t: {0}", AssemblyIsPrivate( assembly ) ) );
      sb.AppendLine( string.Format( "StripAfterObfuscation\t: {0}", StripAfterObfuscation( assembly ) ) );
      sb.AppendLine( string.Format( "ApplyToMembers       \t: {0}", ApplyToMembers( assembly ) ) );
      sb.AppendLine( string.Format( "Exclude              \t: {0}", Exclude( assembly ) ) );
      sb.AppendLine( string.Format( "Feature              \t: {0}", Feature( assembly ) ) );
      
      // The result ends with a line break, because every line, including the last one, is added
      // with AppendLine.
      return sb.ToString();
    }

    /// <summary>
    /// Extension method, callable as info.ToStringAll() on a FileVersionInfo. It does not use any
    /// of the assembly readers above.
    /// </summary>
    public static string ToStringAll( this FileVersionInfo fileVersionInfo )
    {
      StringBuilder sb = new StringBuilder();

      // Each label is padded to the same width so that the values line up. String concatenation
      // turns a null property into nothing, so missing version resources show an empty value.
      sb.AppendLine( "FileName:           " + fileVersionInfo.FileName );
      sb.AppendLine( "OriginalFilename:   " + fileVersionInfo.OriginalFilename );
      sb.AppendLine( "FileVersion:        " + fileVersionInfo.FileVersion );
      sb.AppendLine( "FileMajorPart:      " + fileVersionInfo.FileMajorPart );
      sb.AppendLine( "FileMinorPart:      " + fileVersionInfo.FileMinorPart );
      sb.AppendLine( "FileBuildPart:      " + fileVersionInfo.FileBuildPart );
      sb.AppendLine( "FilePrivatePart:    " + fileVersionInfo.FilePrivatePart );
      sb.AppendLine( "FileDescription:    " + fileVersionInfo.FileDescription );
      // Boolean flags are written through ToString as "True" or "False"; the numeric parts are
      // concatenated directly as decimal integers.
      sb.AppendLine( "IsDebug:            " + fileVersionInfo.IsDebug.ToString() );
      sb.AppendLine( "IsPatched:          " + fileVersionInfo.IsPatched.ToString() );
      sb.AppendLine( "IsPreRelease:       " + fileVersionInfo.IsPreRelease.ToString() );
      sb.AppendLine( "IsPrivateBuild:     " + fileVersionInfo.IsPrivateBuild.ToString() );
      sb.AppendLine( "IsSpecialBuild:     " + fileVersionInfo.IsSpecialBuild.ToString() );
      sb.AppendLine( "InternalName:       " + fileVersionInfo.InternalName );
      sb.AppendLine( "Comments:           " + fileVersionInfo.Comments );
      sb.AppendLine( "CompanyName:        " + fileVersionInfo.CompanyName );
      sb.AppendLine( "LegalCopyright:     " + fileVersionInfo.LegalCopyright );
      sb.AppendLine( "LegalTrademarks:    " + fileVersionInfo.LegalTrademarks );
      sb.AppendLine( "Language:           " + fileVersionInfo.Language );
      sb.AppendLine( "ProductName:        " + fileVersionInfo.ProductName );
      sb.AppendLine( "ProductVersion:     " + fileVersionInfo.ProductVersion );
      sb.AppendLine( "ProductMajorPart:   " + fileVersionInfo.ProductMajorPart );
      sb.AppendLine( "ProductMinorPart:   " + fileVersionInfo.ProductMinorPart );
      sb.AppendLine( "ProductBuildPart:   " + fileVersionInfo.ProductBuildPart );
      sb.AppendLine( "ProductPrivatePart: " + fileVersionInfo.ProductPrivatePart );
      sb.AppendLine( "PrivateBuild:       " + fileVersionInfo.PrivateBuild );
      sb.AppendLine( "SpecialBuild:       " + fileVersionInfo.SpecialBuild );

      return sb.ToString();
    }
  }
}
