/*
 * Builds SQLite connections. GetConnection points at the fixed bundled database in the data
 * directory that was checked at construction, read-only and with a password. GetGenericConnection
 * takes any file, writable and without a password. Both go through GetConnectionString, which
 * first checks that the file exists.
 */
using System;
using System.IO;
using System.Data.SQLite;

namespace MN8.Shared.DataLayer
{
	public class ConnectionFactory
	{
		private readonly string _dataDir;

		public ConnectionFactory(string dataDir)
		{
			if (!Directory.Exists(dataDir))
			{
				throw new ArgumentException("The data directory " + dataDir + " does not exist");
			}

			_dataDir = dataDir;
		}

		/// <summary>
		/// Returns an unopened connection. A missing file or bad setting comes out as a plain
		/// Exception carrying only the original message.
		/// </summary>
		public SQLiteConnection GetConnection()
		{
			try
			{
				string connString = GetConnectionString(_dataDir, "meteonorm8_small.sqlite", "<DB_PASSWORD>", true);
				return new SQLiteConnection(connString);
			}
			catch (Exception e)
			{
				throw new Exception("Database connection failed: " + e.Message);
			}
		}

		public SQLiteConnection GetGenericConnection(string filename)
		{
			try
			{
				// With an empty directory, Path.Combine returns filename unchanged, so callers
				// pass a full or working-directory-relative path.
				string connString = this.GetConnectionString("", filename, null, false);
				return new SQLiteConnection(connString);
			}
			catch (Exception e)
			{
				throw new Exception("Database connection failed: " + e.Message);
			}
		}

		#region Private methods

		private string GetConnectionString(string dataDir, string filename, string password = null, bool readOnly = false)
		{
			SQLiteConnectionStringBuilder connBuilder = new SQLiteConnectionStringBuilder();

			string filePath = Path.Combine(dataDir, filename);
			if (!File.Exists(filePath))
			{
				throw new ArgumentException("Database file '" + filePath + "' not found");
			}

			connBuilder.Version = 3;
			connBuilder.ReadOnly = readOnly;
			connBuilder.DataSource = filePath.Replace(@"\\", @"\\\");
			if (password != null)
			{
				connBuilder.Password = password;
			}

			return connBuilder.ConnectionString;
		}

		#endregion
	}
}
