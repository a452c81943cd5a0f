#define csharp7
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using RdmTools.Lib.Tools;

namespace MN8.Shared.Geo
{
  public struct HorizonPoint
  {
    public int Azimuth;
    public int Elevation;

    public HorizonPoint(int azimuth, int elevation)
    {
      Azimuth = azimuth;
      Elevation = elevation;
    }

    public HorizonPoint Clone()
    {
      return new HorizonPoint(Azimuth,Elevation);
    }
  }

  /// <summary>
  /// A horizon is not simply a set of horizon points.
  /// 
  /// There are different ways to specify and maintain a horizon.
  /// 
  /// The official horizon file format has a detph of one byte per horizon
  /// point. This restricts the maximum altitude of a horizon to 255 degrees.
  /// 
  /// Horizons are mostly specified as a heghtmap, which - aside from tracing
  /// different horizons - has the additional problem of being unable to trace
  /// concave/dented horizons.
  /// 
  /// This CS class does not yet handle all attributes and complexity of a horizon.
  /// It is a simple sorted list of HorizonPoints and is unambiguously specifying
  /// simple convex heightmap horizons.
  /// </summary>
  public class Horizon : List<HorizonPoint>
  {
    public static Horizon FromEnumerable(IEnumerable<HorizonPoint> points)
    {
      Horizon ret = new Horizon();
      ret.AddRange(points);
      return ret;
    }

    public void SaveToFile(string filename, bool noRepeatedAltitude = false)
    {
      using (var writer = new StreamWriter(filename))
      {
        // -999 marks "no point written yet".
        int prevElevation = -999, prevAzimuth = -999;

        foreach (var item in this)
        {
          if (noRepeatedAltitude)
          {
            // prevAzimuth only advances on written points. Points (10,5),(11,5),(12,5),(13,8) are
            // written as "10 5", "12 5", "13 8". The extra point keeps the step sharp at azimuth
            // 12.
            if (prevElevation == item.Elevation) continue;
            
            if ((prevElevation != -999) && (Math.Abs(prevAzimuth - item.Azimuth) > 1))
            {
              writer.WriteLine((item.Azimuth - 1) + " " + prevElevation);
            }

          }
          prevElevation = item.Elevation;
          prevAzimuth = item.Azimuth;
          writer.WriteLine(item.Azimuth.ToString() + " " + item.Elevation.ToString());
        }

        // The output is closed at azimuth 180 with the last point's elevation. On an empty horizon
        // Last() throws after the file was already created.
        if (noRepeatedAltitude && prevAzimuth != 180)
        {
          var lastPoint = this.Last();
          writer.WriteLine("180 " + lastPoint.Elevation.ToString());
        }
      }
    }

    public Horizon Clone()
    {
      // The new list is independent of this one. HorizonPoint is a struct, so each item is a value
      // copy.
      return FromEnumerable(this.Select(item => item.Clone()));
    }
  }
}
