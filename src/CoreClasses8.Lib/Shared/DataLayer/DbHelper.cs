using System;
using System.Data;
using System.Data.SQLite;

namespace MN8.Shared.DataLayer
{
	/// <summary>
	/// Wraps one caller-supplied connection and opens it on construction.
	/// </summary>
	public class DbHelper
	{
		private readonly SQLiteConnection _db;
		private readonly bool _isAutoCloseDBConnection;

		public DbHelper(SQLiteConnection db, bool isAutoCloseDBConnection = true)
		{
			_db = db;
			_isAutoCloseDBConnection = isAutoCloseDBConnection;

			this.OpenDb();
		}

		/// <summary>
		/// Exceptions are swallowed because one escaping a finalizer ends the process.
		/// </summary>
		~DbHelper()
		{
			try
			{
				if (_isAutoCloseDBConnection)
				{
					_db.Close();
				}
			}
			catch (Exception)
			{
				// ignored
			}
		}

		private void OpenDb()
		{
			if (_db.State == ConnectionState.Open)
			{
				return;
			}

			_db.Close(); // closes the db if it's in an incorrect state
			_db.Open();
		}

		/// <summary>
		/// The reader holds the connection busy until the caller disposes it.
		/// </summary>
		public SQLiteDataReader GetReader(string sql)
		{
			OpenDb(); // checks if the connection is valid and reconnects if not
			SQLiteCommand cmd = new SQLiteCommand(sql, _db);
			SQLiteDataReader reader = cmd.ExecuteReader();

			return reader;
		}

		/// <summary>
		/// The SQL runs verbatim, with no parameters.
		/// </summary>
		public DataTable GetDataTable(string sql, string dataTableTitle = "data")
		{
			OpenDb(); // checks if the connection is valid and reconnects if not
			SQLiteCommand cmd = new SQLiteCommand(sql, _db);
			SQLiteDataAdapter adp = new SQLiteDataAdapter(cmd);
			DataTable data = new DataTable(dataTableTitle);
			adp.Fill(data);

			return data;
		}

		/// <summary>
		/// The adapter comes back unfilled. The query runs only when the caller calls Fill.
		/// </summary>
		public SQLiteDataAdapter GetDataAdapter(string sql)
		{
			OpenDb(); // checks if the connection is valid and reconnects if not
			SQLiteCommand cmd = new SQLiteCommand(sql, _db);
			SQLiteDataAdapter adp = new SQLiteDataAdapter(cmd);
			
			return adp;
		}
	}
}
