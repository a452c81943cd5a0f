using System;
using System.IO;
using RdmTools.Lib.GeoData;

namespace MN8.Shared.Helper
{
  /// <summary>
  /// Months are loaded lazily and stay open until Dispose. Each instance has its own cache.
  /// </summary>
  public class SateliteData : ISateliteData
  {
    private readonly string _dataDir;
    private readonly RcpGeoData[] _geoData;

    /// <summary>
    /// Only months that were actually loaded are disposed.
    /// </summary>
    public void Dispose()
    {
      for(short month = 0; month < 12; month++)
      {
        if (_geoData[month] != null)
        {
          _geoData[month].Dispose();
        }      
      }
     
    }

    private readonly string[] _months =
    {
      "jan", "feb", "mar", "apr", "may", "jun",
      "jul", "aug", "sep", "oct", "nov", "dec"
    };

    public SateliteData(string dataDir)
    {
      _dataDir = dataDir;
      _geoData = new RcpGeoData[12];
      for(short idx = 0; idx < 12; idx++)
      {
        _geoData[idx] = null;
      }
    }

    /// <summary>
    /// Raises exception if specified month number is not valid.
    /// </summary>
    /// <param name="monthNumber"></param>
    public void CheckValidMonth(short monthNumber)
    {
      // Month numbers are 0-based: 0 is January and 11 is December.
      if (monthNumber < 0 || monthNumber >= 12)
        throw new ArgumentException(String.Format("Invalid month number: {0}", monthNumber));
    }

    /// <summary>
    /// Returns the relative path of the specified data file.
    /// </summary>
    /// <param name="monthNumber"></param>
    /// <returns></returns>
    public string GetDataFile(short monthNumber)
    {
      CheckValidMonth(monthNumber);
      // Month 0 gives <dataDir>/GSat/ghi_jan_all_iv82_rgb.png.
      return Path.Combine(_dataDir, "GSat", "ghi_" + _months[monthNumber] + "_all_iv82_rgb.png");
    }

    /// <summary>
    /// Returns the relative path of the metadata file for the specified month.
    /// </summary>
    /// <param name="monthNumber"></param>
    /// <returns></returns>
    public string GetMetaFile(short monthNumber)
    {
      CheckValidMonth(monthNumber);
      // Month 0 gives <dataDir>/GSat/gh_jan.json.
      return Path.Combine(_dataDir, "GSat", "gh_" + _months[monthNumber] + ".json");
    }

    /// <summary>
    /// Returns the geodata of the specified month.
    /// </summary>
    /// <param name="monthNumber"></param>
    /// <returns></returns>
    public RcpGeoData GetGeoDataForMonth(short monthNumber)
    {
      CheckValidMonth(monthNumber);
      if (_geoData[monthNumber] == null)
      {
        // Later calls return the same instance. The caller must not dispose it, since Dispose of
        // this class does.
        _geoData[monthNumber] = new RcpGeoData(GetDataFile(monthNumber), GetMetaFile(monthNumber));
      }
      return _geoData[monthNumber];
    }
  }

  public class SateliteDataCached : ISateliteData
  {
    private readonly string _dataDir;
    /// <summary>
    /// Static, so one cache is shared by all instances in the process whatever their dataDir. The
    /// first instance to load a month decides which directory it comes from.
    /// </summary>
    private readonly static RcpGeoData[] _geoData = new RcpGeoData[12]; // Cache static variable

    /// <summary>
    /// This does nothing, so cached months stay open for the life of the process.
    /// </summary>
    public void Dispose()
    {

    }

    private readonly string[] _months =
    {
      "jan", "feb", "mar", "apr", "may", "jun",
      "jul", "aug", "sep", "oct", "nov", "dec"
    };

    public SateliteDataCached(string dataDir)
    {
      _dataDir = dataDir;
    }

    /// <summary>
    /// Raises exception if specified month number is not valid.
    /// </summary>
    /// <param name="monthNumber"></param>
    public void CheckValidMonth(short monthNumber)
    {
      if (monthNumber < 0 || monthNumber >= 12)
        throw new ArgumentException(String.Format("Invalid month number: {0}", monthNumber));
    }

    /// <summary>
    /// Returns the relative path of the specified data file.
    /// </summary>
    /// <param name="monthNumber"></param>
    /// <returns></returns>
    public string GetDataFile(short monthNumber)
    {
      CheckValidMonth(monthNumber);
      return Path.Combine(_dataDir, "GSat", "ghi_" + _months[monthNumber] + "_all_iv82_rgb.png");
    }

    /// <summary>
    /// Returns the relative path of the metadata file for the specified month.
    /// </summary>
    /// <param name="monthNumber"></param>
    /// <returns></returns>
    public string GetMetaFile(short monthNumber)
    {
      CheckValidMonth(monthNumber);
      return Path.Combine(_dataDir, "GSat", "gh_" + _months[monthNumber] + ".json");
    }

    /// <summary>
    /// Returns the geodata of the specified month.
    /// </summary>
    /// <param name="monthNumber"></param>
    /// <returns></returns>
    public RcpGeoData GetGeoDataForMonth(short monthNumber)
    {
      CheckValidMonth(monthNumber);
      if (_geoData[monthNumber] == null)
      {
        _geoData[monthNumber] = new RcpGeoData(GetDataFile(monthNumber), GetMetaFile(monthNumber));
      }
      return _geoData[monthNumber];
    }
  }

  /// <summary>
  /// Class to provide satelite data (GHI) on a monthly basis.
  /// </summary>
  public class SateliteDataFactory {
    /// <summary>
    /// With cache set, the returned object shares month data process-wide instead of per instance.
    /// </summary>
    public static ISateliteData NewSateliteData(string dataDir, bool cache=false) 
    {
      if(cache)
      {
        return new SateliteDataCached(dataDir);
      }
      else
      {
        return new SateliteData(dataDir);
      }
    }
  }
}
