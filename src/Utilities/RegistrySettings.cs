/*
 * Reads and writes per-user program settings as named values under a registry key built from
 * ProgramName. Every getter falls back to a default when the key or value is missing or the
 * registry call fails, and setters swallow failures. ProgramName must therefore be set first: with
 * an empty path every registry call is rejected, so reads give defaults and writes are dropped.
 */
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;
using BrireRen.Database;

namespace BrireRen.Utilities
{
  public static class RegistrySettings
  {
    // Used for storing the program name specific path in the registry.
    static string registryPath = "";

    static string programName = "";
    public static string ProgramName
    {
      get
      {
        return programName;
      }
      set
      {
        // The key sits under the current user's Software hive, with the program name as its last
        // part.
        registryPath = @"HKEY_CURRENT_USER\Software\DalreVio\" + value;
        programName = value;
      }
    }

    /// <summary>
    /// Registry.GetValue returns null when the key does not exist, and ToString on null throws, so
    /// the catch also covers a missing key; a missing value name returns defaultValue directly.
    /// </summary>
    private static string GetSetting(string key, object defaultValue)
    {
      try
      {
        return (Registry.GetValue(registryPath, key, defaultValue)).ToString();
      }
      catch
      {
        return defaultValue.ToString();
      }
    }

    private static void SetSetting(string key, object value)
    {
      try
      {
        Registry.SetValue(registryPath, key, value);
      }
      catch
      {
        // Do nothing.
      }
    }

    #region Common Settings

    public static string DefaultCurrencyCode
    {
      get
      {
        return GetSetting("DefaultCurrencyCode", "AUD");
      }
      set
      {
        SetSetting("DefaultCurrencyCode", value);
      }
    }
    #endregion

    #region Database Settings

    // Used when the database isn't set
    public const int DefaultPort = FbDatabase.DefaultPort;

    public static string DatabasePath
    {
      get
      {
        // The default database file sits next to the running executable.
        string defaultFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\SolvePOS.fdb";
        return (GetSetting("DataSource", defaultFile));
      }
      set
      {
        SetSetting("DataSource", value);
      }
    }

    public static string DatabaseServer
    {
      get
      {
        return (GetSetting("Server", FbDatabase.DefaultHost));
      }
      set
      {
        SetSetting("Server", value);
      }
    }

    /// <summary>
    /// The port is stored as a string, and anything that fails to parse as an integer gives
    /// DefaultPort.
    /// </summary>
    public static int DatabasePort
    {
      get
      {
        try
        {
          return (int.Parse(GetSetting("Port", DefaultPort)));
        }
        catch
        {
          return DefaultPort;
        }
      }
      set
      {
        SetSetting("Port", value.ToString());
      }
    }

    public static string DatabaseUsername
    {
      get
      {
        return (GetSetting("DatabaseUsername", FbDatabase.DefaultUsername));
      }
      set
      {
        SetSetting("DatabaseUsername", value);
      }
    }

    public static string DatabasePassword
    {
      get
      {
        return (GetSetting("DatabasePassword", FbDatabase.DefaultPassword));
      }
      set
      {
        SetSetting("DatabasePassword", value);
      }
    }

    #endregion
  }
}
