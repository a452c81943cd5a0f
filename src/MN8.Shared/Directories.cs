using System;
using System.IO;

namespace MN8.Shared
{
  /// <summary>
  /// Defines search paths for directories.
  /// </summary>
  public class Directories
  {
    private static string _userDirectory;
    private static string _applicationDirectory;
    private static string _dataDirectory;

    /// <summary>
    /// The user local directory path, typically C:/Users/[user]/AppData/Roaming/Selrator/meteonorm
    /// </summary>
    public static string UserDirectory
    {
      get
      {
        // The default is recomputed on each get until a value is set. Setting null restores the
        // default.
        return _userDirectory ?? (Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"Selrator\\meteonorm"));
      }
      set
      {
        _userDirectory = value;
      }
    }
    
    /// <summary>
    /// The application directory path
    /// </summary>
    public static string ApplicationDirectory
    {
      get
      {
        return _applicationDirectory ?? AppDomain.CurrentDomain.BaseDirectory;
      }
      set
      {
        _applicationDirectory = value;
      }
    }

    /// <summary>
    /// The data directory path
    /// </summary>
    public static string DataDirectory
    {
      get
      {
        // Unless set explicitly, this follows ApplicationDirectory, including later changes to it.
        return _dataDirectory ?? Path.Combine(ApplicationDirectory, "data");
      }
      set
      {
        _dataDirectory = value;
      }
    }
  }
}
