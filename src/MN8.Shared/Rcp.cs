using System;
using System.Collections.Generic;
using System.IO;
using MN8.Shared.Types;
using RdmTools.Lib.GeoData;
using RdmTools.Lib.Types;

namespace MN8.Shared.Helper
{
  /// <summary>
  /// Base class to access RCP data.
  /// You can find RCP data in the «eto\compare_to_ECMWF\geo_data\crop» folder.
  /// </summary>
  public class Rcp
  {
    #region Instance variables

    /// <summary>
    /// Path to directory with RCP data (images and metadata).
    /// </summary>
    private readonly string _rcpDataDir;

    /// <summary>
    /// List of valid parameter identifiers.
    /// </summary>
    private readonly List<string> _validParameters = new List<string>
    {
      "tt",
      "rr",
      "gh"
    };

    /// <summary>
    /// List of valid future scenarii.
    /// </summary>
    private readonly List<FutureScenarios> _validScenarii = new List<FutureScenarios>
    {
      FutureScenarios.Rcp26,
      FutureScenarios.Rcp45,
      FutureScenarios.Rcp85
    };

    #endregion

    #region Public methods

    /// <summary>
    /// Consturctor.
    /// </summary>
    /// <param name="rcpDataDir"></param>
    public Rcp(string rcpDataDir)
    {
      // The directory is checked only at construction. Files inside it are not checked until they
      // are opened.
      if (!Directory.Exists(rcpDataDir))
      {
        throw new ArgumentException("RCP data directory not found " +
          "'" + rcpDataDir + "'");
      }
      _rcpDataDir = rcpDataDir;
    }

    /// <summary>
    /// Checks if the specified parameter is valid.
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public bool IsValidParameter(string parameter)
    {
      // The comparison ignores case, so "TT" is valid. A null parameter throws
      // NullReferenceException.
      return _validParameters.Contains(parameter.ToLower());
    }

    /// <summary>
    /// Checks if the specified scenario is valid.
    /// </summary>
    /// <param name="scenario"></param>
    /// <returns></returns>
    public bool IsValidScenario(FutureScenarios scenario)
    {
      return _validScenarii.Contains(scenario);
    }

    /// <summary>
    /// Raises exception if the specified parameter is invalid.
    /// </summary>
    /// <param name="parameter"></param>
    public void CheckValidParameter(string parameter)
    {
      if (!IsValidParameter(parameter))
      {
        throw new ArgumentException("Invalid parameter " +
          "'" + parameter + "'");
      }
    }

    /// <summary>
    /// Raises exception if the specified scenario is invalid.
    /// </summary>
    /// <param name="scenario"></param>
    public void CheckValidScenario(FutureScenarios scenario)
    {
      if (!IsValidScenario(scenario))
      {
        throw new ArgumentException("Invalid scenario " +
          "'" + scenario + "'");
      }
    }

    /// <summary>
    /// Returns the relative path of the specified data file.
    /// </summary>
    /// <param name="parameter"></param>
    /// <param name="scenario"></param>
    /// <param name="period"></param>
    /// <param name="month"></param>
    /// <returns></returns>
    public string GetDataFile(string parameter,
                              FutureScenarios scenario,
                              FuturePeriod period,
                              int month)
    {
      // Lowercasing happens before the check, so the folder and file names are always lowercase.
      parameter = parameter.ToLower();
      CheckValidParameter(parameter);
      CheckValidScenario(scenario);
      string scenarioName = scenario.ToString().ToLower();
      // Uses the DescriptionAttribute text, or the enum name if there is none.
      string periodName = period.Description();
      // For "tt", Rcp45 and month 3 this gives <dir>/tt/tt-rcp45_<period>_03.png. Month is 1-based
      // here.
      var fileName = string.Format("{0}-{1}_{2}_{3:00}.png",
        parameter, scenarioName, periodName, month);
      return Path.Combine(_rcpDataDir, parameter, fileName);
    }

    /// <summary>
    /// Returns the geodata of the specified file.
    /// </summary>
    /// <param name="parameter"></param>
    /// <param name="scenario"></param>
    /// <param name="period"></param>
    /// <param name="month"></param>
    /// <returns></returns>
    public RcpGeoData GetGeoData(string parameter,
                                 FutureScenarios scenario,
                                 FuturePeriod period,
                                 int month)
    {
      // Each call opens a new instance. The caller owns it and must dispose it.
      return new RcpGeoData(GetDataFile(parameter, scenario, period, month),
                      GetMetaFile(parameter));
    }

    /// <summary>
    /// Returns the future values of the specified parameter and
    /// scenario for the specified location as a 2d array.
    /// </summary>
    /// <param name="parameter"></param>
    /// <param name="scenarios"></param>
    /// <param name="latitude"></param>
    /// <param name="longitude"></param>
    /// <returns></returns>
    public float[,] GetFutureData(string parameter, FutureScenarios scenarios,
                                  double latitude, double longitude)
    {
      // Periods 0 to 2 are cast to FuturePeriod. Columns 0 to 11 hold months, and column 12 their
      // mean.
      int nbPeriods = 3;
      var data = new float[nbPeriods, 13];
      var pos = new LatLon(latitude, longitude);
      for (int period = 0; period < nbPeriods; period++)
      {
        data[period, 12] = 0;
        for (int month = 0; month < 12; month++)
        {
          // Month is passed 1-based to match the file names.
          var geoData = GetGeoData(parameter, scenarios,
                                   (FuturePeriod)period, month + 1);
          try
          {
            // This opens and disposes one file per month, so 36 per call. A failure propagates,
            // and finally still disposes the opened file.
            var val = (float)geoData.GetData(pos);
            data[period, month] = val;
            data[period, 12] += val;
          }
          finally
          {
            geoData.Dispose();
          }
        }
        // The mean is the sum / 12. A sum of 120 gives 10.
        data[period, 12] /= 12;
      }
      return data;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Returns the relative path of the metadata file for the specified parameter.
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public string GetMetaFile(string parameter)
    {
      parameter = parameter.ToLower();
      CheckValidParameter(parameter);
      // One metadata file serves all scenarios, periods and months of a parameter, e.g.
      // <dir>/tt/tt.json.
      return Path.Combine(_rcpDataDir, parameter, parameter + ".json");
    }

    #endregion
  }
}
