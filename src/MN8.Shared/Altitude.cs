#define csharp7
using System;
using System.IO;
using RdmTools.Lib.Codecs;
using RdmTools.Lib.GeoData;
using RdmTools.Lib.PosEncoder;
using RdmTools.Lib.Types;

namespace MN8.Shared.Helper
{
  /// <summary>
  /// Class to determine approximate altitude based on latitude and longitude.
  /// This CS version is a lazy copy of the C++ version. It has not been
  /// optimized in any way.
  /// </summary>
  /// <version number="1.1.0">
  /// Added <see cref="Dispose()"/>.
  /// </version>
  public class Altitude
  {
    /// <summary>
    /// Both grids are loaded from dataDir. The precise grid may come from a separate directory.
    /// </summary>
    private const string Topo8dFile = "topo_8d.png";
    private const string Topo30File = "topo_30.png";

    /// <summary>
    /// Base URL of the terrain web service that <see cref="GetAltitudeOnline"/> asks.
    /// </summary>
    public static string ServiceBaseUrl { get; set; } = "https://mdx.selrator.example/api_v1";

    private readonly GeoData _topo8dData;
    private readonly GeoData _topo30Data;
    private readonly Dtm3Grid _dtm3Grid;

    /// <summary>
    /// </summary>
    /// <param name="dataDir">Verzeichnis mit den Topographie Daten
    /// topo_8d.png und topo_30.png</param>
    /// <param name="dtm3DataDir">Optional. Falls None, wird dataDir verwendet.</param>
    public Altitude(string dataDir,string dtm3DataDir=null)
    {
      _topo8dData = new GeoData(Path.Combine(dataDir, Topo8dFile),
          new RcpPositionEncoder(-0.08333333333333333, 0.08333333333333333, 90.0, 0.0, 4320), null);

      _topo30Data = new GeoData(Path.Combine(dataDir, Topo30File),
          new RcpPositionEncoder(0.5, 0.5, -90.0, -180.0, 720), null);

      _dtm3Grid = new Dtm3Grid(dtm3DataDir ?? dataDir,"dtm3_");
    }

    public void Dispose()
    {
      _topo8dData.Dispose();
      _topo30Data.Dispose();
    }

    /// <summary>
    /// </summary>
    /// <param name="lat"></param>
    /// <param name="lon"></param>
    /// <param name="checkOnline"></param>
    /// <returns></returns> 
    public int GetAltitude(double lat, double lon, bool checkOnline=true)
    {
      // Sources are tried in order: precise grid, then the web service (only if checkOnline), then
      // the 8 km grid. -999 means "no value" at each step.
      int ret = GetAltitudePrecise(lat, lon);
      if (-999 == ret & checkOnline)
      {
        ret = GetAltitudeOnline(lat, lon);
      }
      if (-999 == ret)
      {
        ret = GetAltitude8Km(lat, lon);
      }
      return ret;
    }

    public int GetAltitudeMediumRes(double lat, double lon)
    {
      // The conversion to int is resolved at run time. A GetData result with no implicit
      // conversion to int fails only when this is called.
      dynamic raw = _topo30Data.GetData(new LatLon(lat, lon));
      return raw;
    }

    public int GetAltitude8Km(double lat, double lon)
    {
     dynamic raw = _topo8dData.GetData(new LatLon(lat, lon));
     return raw;
    }

    public int GetAltitudePrecise(double lat, double lon)
    {
      dynamic raw = _dtm3Grid.GetData(new LatLon(lat, lon));
      return raw;
    }

    public int GetAltitudeOnline(double lat, double lon)
    {
      string baseUrl = ServiceBaseUrl;
      const string key = "YOUR_API_KEY";

      // Invariant formatting keeps a '.' decimal separator under any culture. F4 rounds, so lat
      // 47.123456 is sent as 47.1235.
      string url = FormattableString.Invariant(
        $"{baseUrl}?key={key}&lat={lat:F4}&lon={lon:F4}&source=turbidity&service=meteonorm&action=legacyhorizon");

      // Es ist wichtig Dezimalpunkte zu verwenden, keine Kommas!

      try
      {
        System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(url);
        textReader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        // A response carrying a DTD throws here. The catch turns that into -999.
        textReader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;

        using (textReader)
        {
          while (textReader.Read())
          {
            // Coverage "no" ends the lookup with -999 so GetAltitude falls through to the 8 km
            // grid.
            if ("coverage" == textReader.Name && "no" == textReader.ReadString())
            {
              return -999;
            }

            if ("value" != textReader.Name)
            {
              continue;
            }

            // The first non-empty value element wins. Text that is not an integer throws and ends
            // as -999.
            var ret = textReader.ReadString();
            if (ret.Length > 0)
            {
              return Convert.ToInt32(ret);
            }
          }
        }
      }
      catch (Exception)
      {
        
      }

      // Network, XML and conversion failures all end here, as does a response without a usable
      // value.
      return -999;
    }
  }
}
