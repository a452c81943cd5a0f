/*
 * Builds a 360-point horizon profile, giving the terrain elevation angle for each degree of
 * azimuth, for a location, either from a local DTM3 terrain tile or from a remote web service. The
 * local path loads the tile and cuts a window of up to 600 by 600 cells around the location. It
 * damps one-cell terrain spikes, casts a ray every degree to record the steepest angle and the
 * step where it occurred, and then smooths the angular profile with spike filters and a
 * distance-dependent moving average. The remote path reads azimuth/elevation pairs from XML and
 * falls back to a flat horizon when coverage is missing or sparse. The private helpers change the
 * arrays they are given in place.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using Serilog;
using MN8.Shared.Helper;
using RdmTools.Lib.Types;
using RdmTools.Lib.Codecs;
using RdmTools.Lib.GeoData;
using RdmTools.Lib.Filesystem;
using RdmTools.Lib.PosEncoder;

namespace MN8.Shared.Geo
{
    public sealed class HorizonCalculator
    {
        /// <summary>
        /// Base URL of the horizon web service that <see cref="GetHorizonFromRemote"/> asks.
        /// </summary>
        public static string ServiceBaseUrl { get; set; } = "https://horizon-service.example/api_v1";

        readonly string _dataDirectory;
        readonly string _dtm3DataDirectory;
        /// <summary>
        /// Flat fallback profile with zero elevation at every point, handed out through Clone by
        /// GetHorizonFromRemote.
        /// </summary>
        readonly Horizon _flatHorizon;

        public HorizonCalculator(string dataDirectory, string dtm3DataDirectory = null)
        {
            _dataDirectory = dataDirectory;
            _dtm3DataDirectory = dtm3DataDirectory;
            _flatHorizon = new Horizon();
            // The loop gives azimuths -180, -120, -60, 0, 60 and 120, and the next line closes the
            // circle at 180.
            for (int i = 0; i < (360 / 60); i++) _flatHorizon.Add(new HorizonPoint(i * 60 - 180, 0));
            _flatHorizon.Add(new HorizonPoint(180, 0));
        }

        /// <summary>
        /// Throws when the tile file check fails or when the smoothed maximum elevation is not
        /// above minElevation. Otherwise it returns 360 points whose azimuths run from -180 to 179.
        /// The observer height ph is raised to at least the terrain height at the centre cell.
        /// </summary>
        public Horizon CalculateHorizonLine(Coords coords, double ph, int minElevation = 2)
        {
            var horizon = new Horizon();
            
            // Calculate coordinates of the top left corner of the DTM3 tile
            var location = new LatLon(coords.Lat, coords.Lon);
            var dtm3FileTopLeft = Dtm3PositionEncoder.GetDtm3FileTopLeft(location);
            var filename = Dtm3PositionEncoder.GetDtm3Filename(location, "dtm3_");

            // Prefers the DTM3 directory and falls back to the data directory when that is null.
            var dtm3Filename = Path.Combine(_dtm3DataDirectory ?? _dataDirectory, filename + ".png");

            double startLat = dtm3FileTopLeft.Lat;
            double startLon = dtm3FileTopLeft.Lon;

            if (Helper.File.Exists(dtm3Filename, minSizeKb: 3) == false)
            {
                throw new Exception($"Horizon file {dtm3Filename} not found for coordinates [{coords.Lat}, {coords.Lon}]");
            }
            
            var tile = new Dtm3GeoData(dtm3Filename, dtm3FileTopLeft);
            
            try
            {
                var tileWidth = ((Dtm3PositionEncoder)tile.PosEncoder).TileWidth;
                // since we keep the point 300x300 (which is where the receiver, so the terrain
                // should never found above us) we can limmit the query to a smaller area

                int startX = Math.Max(0, (int) ((coords.Lon - startLon) * (tileWidth / 3.0)) - 300);
                // The window spans 300 cells on each side of the location's cell, clipped to the
                // tile. For example, with tileWidth 3600 and a longitude 1.5 past the tile's left
                // edge, the centre column is 1800 and the window covers 1500..2100. Rows use the
                // 1200.3 factor and are capped at 3600.
                int stopX = Math.Min(tileWidth, (int) ((coords.Lon - startLon) * (tileWidth / 3.0)) + 300);
                int startY = Math.Max(0, (int) ((coords.Lat - startLat) * 1200.3) - 300);
                int stopY = Math.Min(3600, (int) ((coords.Lat - startLat) * 1200.3) + 300);

                int gridWidth = stopX - startX;
                int gridHeight = stopY - startY;

                dynamic[,] altitudes = tile.GetGrid(location, gridWidth, gridHeight);

                // Shuttle DTM has spikes in steep mountains
                // This doesn't solve the issue completely but reduces it a lot
                // remove spikes from data 1 point away from observer
                SpikesFromShuttleDtmCorr(ref altitudes, gridWidth, gridHeight);
                // Index 300 is clamped to the last cell when the window was clipped smaller.
                // Raising ph keeps the observer from sitting below its own ground, which would
                // make every nearby cell look like a high horizon.
                ph = Math.Max(ph, altitudes[Math.Min(300, gridWidth - 1), Math.Min(300, gridHeight - 1)]);

                // For each degree, this holds the ray step at which the maximum angle was found.
                // It stays 0 when no cell rose above the observer, and NearHorizonFilter reads it
                // to pick the width of its smoothing window.
                var horizonDistance = new int[360];

                // find horizon in 360 deg equidistant in a 600*600 grid, where 300*300 indicates the receiver
                var horizonTmp = FindHorizon(ref horizonDistance, 300, altitudes, gridWidth, gridHeight, ph);

                FilterSpike(ref horizonTmp);
                var maxHoriz = NearHorizonFilter(ref horizonTmp, horizonDistance);

                // maxHoriz only covers degrees 1..358, because NearHorizonFilter never visits the
                // two ends.
                if (maxHoriz <= minElevation)
                    throw new Exception($"CalculateHorizonLine (Latlon: {dtm3FileTopLeft.Lat}/{dtm3FileTopLeft.Lon}) resulted on a horizon with max. elevation {maxHoriz}° and had to return NULL.");

                for (var angle = 0; angle < 360; angle++)
                    horizon.Add(new HorizonPoint(angle - 180, horizonTmp[angle]));
            }
            finally
            {
                // The tile is disposed even when the low-elevation exception above is thrown.
                tile.Dispose();
            }
            return horizon;
        }

        public Horizon GetHorizonFromRemote(Coords coords)
        {
            var apiKey = "<API_KEY>";
            // Invariant formatting keeps a dot as the decimal separator whatever the current
            // culture. Coordinates go out with three decimals, so 46.5 becomes 46.500.
            var uri = FormattableString.Invariant($"{ServiceBaseUrl}?key={apiKey}&source=turbidity&service=meteonorm")
                + FormattableString.Invariant($"&action=legacyhorizon&lat={coords.Lat:0.000}&lon={coords.Lon:0.000}");
            var horizon = new Horizon();

            var client = new WebClient();
            var stream = client.OpenRead(uri);
            var reader = new StreamReader(stream);
            var xml = reader.ReadToEnd();
            stream.Close();
            reader.Close();

            var coverage = false;
            int? azimuth = null;

            using (var xmlReader = new XmlTextReader(new StringReader(xml)) {WhitespaceHandling = WhitespaceHandling.Significant, DtdProcessing = DtdProcessing.Prohibit})
            {
                // An azimuth is kept pending until the next elevation element pairs with it and
                // clears it. An elevation with no pending azimuth is dropped, a second azimuth
                // overwrites the first, and int.Parse throws on text that is not an integer.
                while (xmlReader.Read())
                {
                    switch (xmlReader.Name)
                    {
                        case "coverage":
                            coverage = "yes" == xmlReader.ReadString();
                            break;
                        case "value_azimuth":
                            azimuth = int.Parse(xmlReader.ReadString());
                            break;
                        case "value_elevation":
                            if (azimuth.HasValue)
                            {
                                var elevation = int.Parse(xmlReader.ReadString());
                                horizon.Add(new HorizonPoint(azimuth.Value, elevation));
                                azimuth = null;
                            }
                            break;
                    }
                }

                // Any coverage value other than "yes", or fewer than three parsed points, yields
                // the flat profile instead.
                if (!coverage || horizon.Count < 3)
                    return _flatHorizon.Clone();
            }

            return horizon;
        }

      /// <summary>
      /// Runs two in-place passes, first along x and then along y, so the second pass sees the
      /// first pass's results. A cell more than 300 above both neighbours on that axis becomes
      /// their average: 1000, 1500, 1100 turns the middle into 1050. Edge rows and columns are
      /// never the centre of a test.
      /// </summary>
      void SpikesFromShuttleDtmCorr(ref dynamic[,] altitudes, int gridWidth, int gridHeight)
      {
         for(int i = 1; i < gridWidth-1; i++)
         {
            for(int j = 0; j < gridHeight; j++)
            {
               if(altitudes[i,j]-altitudes[i-1,j] > 300 && altitudes[i,j]-altitudes[i+1,j] > 300)
               {
                  altitudes[i,j] = (short)(0.5*(altitudes[i-1,j]+altitudes[i+1,j]));
               }
            }
         }

         for(int j = 1; j < gridHeight - 1; j++)
         {
            for(int i = 0; i < gridWidth; i++)
            {
               if(altitudes[i,j]-altitudes[i, j-1] > 300 && altitudes[i,j]-altitudes[i, j+1] > 300)
               {
                  altitudes[i,j] = (short)(0.5*(altitudes[i, j-1]+altitudes[i,j+1]));
               }
            }
         }
      }



      /// <summary>
      /// For each degree g, steps outward from the centre cell (numberOfPoints, numberOfPoints),
      /// with sine driving x and cosine driving y, so g=0 runs along +y. Distance comes from the
      /// rounded offset before clamping, so at a grid edge the same edge cell is re-read at growing
      /// distances. Because the stored maxima start at 0, the result is never negative. For
      /// example, g=90 and i=10 give cell (310,300) at distance 926; a cell 100 above ph gives
      /// atan(100/926), about 6.16°, which is stored as 6.
      /// </summary>
      short[] FindHorizon(ref int[] horizonDistance, int numberOfPoints, dynamic[,] altitudes, int gridWidth, int gridHeight, double ph)
      {
         var horizon = new short[360];
         for(int g = 0; g < 360; g++)
         {
            double rad = Math.PI * g / 180.0;
            for(int i = 1; i < numberOfPoints; i++)
            {
               int stepX = (int)Math.Round(i*Math.Sin(rad) + numberOfPoints);
               int stepY = (int)Math.Round(i*Math.Cos(rad) + numberOfPoints);
               double horizon_distance = 92.6 * Math.Sqrt(Math.Pow((stepX - numberOfPoints), 2) + Math.Pow((stepY - numberOfPoints), 2));
               stepX = Math.Min(stepX, gridWidth - 1);
               stepY = Math.Min(stepY, gridHeight - 1);
               double tmp = 180 * Math.Atan((altitudes[stepX,stepY] - ph) / horizon_distance) / Math.PI;
               // The new angle is compared with the already rounded stored value.
               if(tmp <= horizon[g])
                  continue;

               horizon[g] = (short)Math.Round(tmp);
               horizonDistance[g] = i;
            }
         }
         
         return horizon;
      }


      /// <summary>
      /// Applies plateau widths 1, 2, 3, 4, 5, 4, 3, 2, 1 in turn. Each pass edits the array in
      /// place, so later passes see the earlier changes.
      /// </summary>
      void FilterSpike(ref short[] horizon)
      {
         FilterSpike1(ref horizon);
         FilterSpike234(ref horizon, 358, 2);
         FilterSpike234(ref horizon, 357, 3);
         FilterSpike234(ref horizon, 356, 4);
         FilterSpike5(ref horizon);
         FilterSpike234(ref horizon, 356, 4);
         FilterSpike234(ref horizon, 357, 3);
         FilterSpike234(ref horizon, 358, 2);
         FilterSpike1(ref horizon);
      }

      /// <summary>
      /// A single degree more than 2 above both neighbours becomes their truncated average, so 5,
      /// 9, 5 turns into 5, 5, 5. Degrees 0 and 359 are never changed.
      /// </summary>
      void FilterSpike1(ref short[] horizonTmp)
      {
         for(int deg = 1; deg < 359; deg++)
         {
            if((horizonTmp[deg]-horizonTmp[deg-1] > 2) && (horizonTmp[deg]-horizonTmp[deg+1] > 2))
            {
                horizonTmp[deg] = (short)(0.5 * (horizonTmp[deg-1] + horizonTmp[deg+1]));
            }
         }
      }

      /// <summary>
      /// Detects a plateau of n degrees starting at deg by testing its first two entries against
      /// deg-1 and its last two against deg+n, each with threshold n+1. maxDeg keeps deg+n at or
      /// below 359. After an adjustment the loop resumes at deg+n, past the plateau.
      /// </summary>
      void FilterSpike234(ref short[] horizonTmp, int maxDeg, int n)
      {
         for(int deg = 1; deg < maxDeg; deg++)
         {
            if((horizonTmp[deg]   - horizonTmp[deg-1]         > n+1) && 
               (horizonTmp[deg+1] - horizonTmp[deg-1]         > n+1) &&
               (horizonTmp[deg+n-2] - horizonTmp[deg+n] > n+1) &&
               (horizonTmp[deg+n-1] - horizonTmp[deg+n] > n+1))
            {
                AdjustHorizon(ref horizonTmp, deg, n);
                deg  = deg + n-1;
            }
         }
      }

      /// <summary>
      /// Handles a five-degree plateau with threshold 6 by testing its first three and last three
      /// entries. The bound 355 keeps deg+5 at or below 359.
      /// </summary>
      void FilterSpike5(ref short[] horizonTmp)
      {
         for(int deg = 1; deg < 355; deg++)
         {
            if((horizonTmp[deg]   - horizonTmp[deg-1]    > 6) && 
               (horizonTmp[deg+1] - horizonTmp[deg-1]    > 6) &&
               (horizonTmp[deg+2] - horizonTmp[deg-1]  > 6) &&
               (horizonTmp[deg+2] - horizonTmp[deg+5]  > 6) &&
               (horizonTmp[deg+3] - horizonTmp[deg+5]  > 6) &&
               (horizonTmp[deg+4] - horizonTmp[deg+5]  > 6))
            {
                AdjustHorizon(ref horizonTmp, deg, 5);
                deg  = deg + 4;
            }
         }
      }


      /// <summary>
      /// Sets deg to the truncated average of deg-1 and deg+2, whatever n is, and copies that value
      /// over the remaining n-1 plateau degrees.
      /// </summary>
      void AdjustHorizon(ref short[] horizonTmp, int deg, int n)
      {
         horizonTmp[deg] = (short)(0.5 * (horizonTmp[deg-1] + horizonTmp[(deg+2)]));
         for(int j = 1; j < n; j++)
         {
            horizonTmp[deg+j] = horizonTmp[deg];
         }
      }

      /// <summary>
      /// Averages are read from an unmodified copy, so each smoothed degree depends only on the
      /// input values. The closer the peak step, the wider the window: step 1 uses ±5, 2 uses ±4,
      /// 3–4 use ±3, 5–8 use ±2, and 9–12 use ±1; larger steps and step 0 stay as they are. Degrees
      /// 1–5 and 355–358 only use ±1 when the step is below 9, which also covers step 0. This keeps
      /// the window inside the array, since deg 3 with ±5 would read index -2. The method returns
      /// the largest result, never below 0.
      /// </summary>
      int NearHorizonFilter(ref short[] horizon, int[] horizonDistance)
      {
         int maxHoriz = 0;
         short[] horizonTmp = (short[])horizon.Clone();

         for(int deg = 1; deg < 359; deg++)
         {
            bool isInNorthRange = deg <= 5 || deg >= 355;
            // In near horizon field take patching into additional account
            if(!isInNorthRange)
            {
               if(horizonDistance[deg] == 1)  { horizon[deg] = AverageHorizon(horizonTmp, deg, 5); }
               if(horizonDistance[deg] == 2)  { horizon[deg] = AverageHorizon(horizonTmp, deg, 4); }
               if(horizonDistance[deg] == 3 || horizonDistance[deg] == 4)  { horizon[deg] = AverageHorizon(horizonTmp, deg, 3); }
               if(horizonDistance[deg] >= 5 && horizonDistance[deg] <= 8)  { horizon[deg] = AverageHorizon(horizonTmp, deg, 2); }
               if(horizonDistance[deg] >= 9 && horizonDistance[deg] <= 12) { horizon[deg] = AverageHorizon(horizonTmp, deg, 1); }
            }
            else
            {
               if(horizonDistance[deg] < 9)
               {
                  horizon[deg] = AverageHorizon(horizonTmp, deg, 1);
               }
            }

            maxHoriz = Math.Max(maxHoriz, horizon[deg]);
         }

         return maxHoriz;
      }

      /// <summary>
      /// Returns the rounded mean of the 2*length+1 values centred on center, so 2, 4, 6 with
      /// length 1 gives 4. The caller must keep center±length within the array.
      /// </summary>
      short AverageHorizon(short[] horizon, int center, int length)
      {
         int h_sum = 0;
         for(int i = center-length; i <= center+length; i++)
         {
            h_sum += horizon[i];
         }

         return (short)Math.Round(h_sum / (2.0 * length + 1.0));
      }
   }
}
