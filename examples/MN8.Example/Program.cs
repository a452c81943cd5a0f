/*
 * Reads a data directory, a point and an optional service URL from the arguments, then runs one
 * job after another for that point and prints each result. Translation and logging are set up
 * first, because the invalid-coordinates message and every Section call depend on them. Each job
 * runs inside Section, so a failing job is reported and the next one still runs. Main returns 1
 * for too few arguments or invalid coordinates, and otherwise 0, even when some jobs fail.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using MN8.Shared;
using MN8.Shared.DataLayer;
using MN8.Shared.Geo;
using MN8.Shared.Helper;
using MN8.Shared.Logging;
using MN8.Shared.Translation;
using MN8.Shared.Types;
using Serilog.Events;

namespace MN8.Example
{
    /// <summary>
    /// Runs every job of MN8.Shared and CoreClasses8.Lib for one point, as a calling application does.
    /// Usage: MN8.Example DATA|- LAT LON [URL|-] [LANGUAGE]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: MN8.Example DATA|- LAT LON [URL|-] [LANGUAGE]");
                return 1;
            }
            // A "-" keeps the directory that Directories already has, and every later job reads it
            // from dataDir.
            if (args[0] != "-") Directories.DataDirectory = args[0];
            string dataDir = Directories.DataDirectory;
            // The invariant culture makes "48.2" parse as 48.2 whatever the machine's locale is.
            var coords = new Coords(float.Parse(args[1], CultureInfo.InvariantCulture), float.Parse(args[2], CultureInfo.InvariantCulture));
            // A null url marks offline mode, and the jobs below use it to skip the online calls.
            string url = args.Length > 3 && args[3] != "-" ? args[3] : null;

            TranslationManager.Instance.TranslationProvider = new ResxTranslationProvider("MN8.Example.Strings", typeof(Program).Assembly);
            // With no fifth argument the language is "en", and the manager raises LanguageChanged
            // only when this culture differs from the current one.
            TranslationManager.Instance.CurrentLanguage = new CultureInfo(args.Length > 4 ? args[4] : "en");
            Logger.SetLogger(new LoggerFactory().CreateLogger(Path.Combine(dataDir, "mn8-example.log"), LogEventLevel.Information));

            if (!coords.Valid)
            {
                Console.WriteLine("InvalidCoordinates".Translate() + ": " + args[1] + ", " + args[2]);
                return 1;
            }
            if (url != null)
            {
                // One URL serves both the altitude and the horizon service.
                Altitude.ServiceBaseUrl = HorizonCalculator.ServiceBaseUrl = url;
            }

            Section("Altitude", () =>
            {
                var altitude = new Altitude(dataDir);
                // The third argument is true only when a URL was given.
                Console.WriteLine("GetAltitude {0} m, precise {1} m, medium resolution {2} m, 8 km {3} m",
                    altitude.GetAltitude(coords.Lat, coords.Lon, url != null), altitude.GetAltitudePrecise(coords.Lat, coords.Lon),
                    altitude.GetAltitudeMediumRes(coords.Lat, coords.Lon), altitude.GetAltitude8Km(coords.Lat, coords.Lon));
                if (url != null) Console.WriteLine("GetAltitudeOnline {0} m", altitude.GetAltitudeOnline(coords.Lat, coords.Lon));
                altitude.Dispose();
            });
            Section("HorizonLine", () =>
            {
                var calculator = new HorizonCalculator(dataDir);
                if (url != null) Console.WriteLine("GetHorizonFromRemote: " + Describe(calculator.GetHorizonFromRemote(coords)));
                var horizon = calculator.CalculateHorizonLine(coords, 0);
                string file = Path.Combine(dataDir, "horizon.txt");
                horizon.SaveToFile(file);
                Console.WriteLine("CalculateHorizonLine: " + Describe(horizon) + " -> " + file);
            });
            Section("FutureClimate", () =>
            {
                var rcp = new Rcp(Path.Combine(dataDir, "rcp"));
                foreach (var parameter in new[] { "tt", "rr", "gh" })
                {
                    var data = rcp.GetFutureData(parameter, FutureScenarios.Rcp45, coords.Lat, coords.Lon);
                    // The data is indexed [period, month], with three periods cast to FuturePeriod
                    // and 13 month columns printed for each.
                    for (int period = 0; period < 3; period++)
                        Console.WriteLine("{0} {1} {2}: {3}", parameter, FutureScenarios.Rcp45.Description(), ((FuturePeriod)period).Description(),
                            string.Join(" ", Enumerable.Range(0, 13).Select(month => data[period, month].ToString("0.0"))));
                }
            });
            Section("Satellite", () =>
            {
                var satelite = SateliteDataFactory.NewSateliteData(dataDir);
                // The twelve months are numbered 0 to 11, and each month's value is cast to double
                // before formatting.
                Console.WriteLine(string.Join(" ", Enumerable.Range(0, 12).Select(month =>
                    ((double)satelite.GetGeoDataForMonth((short)month).GetData(coords.ToLatLon())).ToString("0.0"))));
                satelite.Dispose();
            });
            Section("DatabaseTables", () =>
            {
                var db = new DbHelper(new ConnectionFactory(dataDir).GetConnection());
                // In SQLite, sqlite_master holds one row for each table, index, view and trigger,
                // so every schema object name is printed.
                foreach (DataRow row in db.GetDataTable("SELECT name FROM sqlite_master").Rows) Console.WriteLine(row["name"]);
            });
            Section("Enthalpy", () => Console.WriteLine("20 °C, 10 g/kg: {0:0.00} kJ/kg", new Thermodynamics().Enthalpy(20, 10)));
            return 0;
        }

        /// <summary>Prints the translated heading and runs the job; where it fails, prints why and goes on.</summary>
        private static void Section(string heading, Action job)
        {
            // The blank line separates the output of one job from the next.
            Console.WriteLine();
            Console.WriteLine("== " + heading.Translate());
            // The log gets the untranslated heading, so log entries read the same in every
            // language.
            Logger.Information(heading);
            try
            {
                job();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Logger.Exception(e);
            }
        }

        private static string Describe(Horizon horizon)
        {
            // Only azimuths that are multiples of 60 are kept, giving at most 0, 60, up to 300,
            // and a point at azimuth 120 with elevation 2.5 prints as "120:2.5°".
            return string.Join(" ", horizon.Where(point => point.Azimuth % 60 == 0).Select(point => point.Azimuth + ":" + point.Elevation + "°"));
        }
    }
}
