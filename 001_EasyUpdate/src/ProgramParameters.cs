/*
 * Splits command-line arguments into positional values and "-name" options, then answers lookups
 * by position or by option name, returning null for anything absent.
 */
using System;
using System.Collections.Generic;

namespace EasyUpdate
{
  /// <summary>
  /// Command line: positional values (0 = package path) and options written "-name"; only the
  /// options listed in ValueOptions take the next token as their value.
  /// </summary>
  public class ProgramParameters
  {
    private static readonly string[] ValueOptions = { "ip", "port" };

    private readonly List<string> values = new List<string>();
    private readonly Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public ProgramParameters(string[] args)
    {
      for (int i = 0; i < args.Length; i++)
      {
        var arg = args[i].Trim('"');
        // A lone "-" is too short to be an option and is kept as a positional value.
        if (arg.Length > 1 && arg[0] == '-')
        {
          var name = arg.Substring(1);
          // Only ip and port consume the next token, and only when one exists; "-ip" as the last
          // argument is stored with a null value, and a repeated option overwrites the earlier
          // one.
          var takesValue = Array.IndexOf(ValueOptions, name.ToLowerInvariant()) >= 0 && i + 1 < args.Length;
          options[name] = takesValue ? args[++i].Trim('"') : null;
        }
        else if (arg.Length > 0)
        {
          values.Add(arg);
        }
      }
    }

    public string GetOption(int index)
    {
      return index < values.Count ? values[index] : null;
    }

    public string GetOption(string name)
    {
      string value;
      return options.TryGetValue(name, out value) ? value : null;
    }

    public bool HasOption(string name)
    {
      return options.ContainsKey(name);
    }
  }
}
