/*
 * Tests the data layer against small SQLite files built on the spot. Each test writes a two-row
 * station table into a new temporary folder, opens it through ConnectionFactory and queries it
 * through DbHelper. GetConnection, which is handed only a folder, opens meteonorm8_small.sqlite
 * there with a password, and the test checks that writes through it fail. GetGenericConnection
 * opens a named unencrypted file that accepts inserts. The last test covers the errors for a
 * missing folder and a missing database file.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using MN8.Shared.DataLayer;
using Xunit;

namespace MN8.Shared.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// With a password the connection string carries it, so System.Data.SQLite creates the file
        /// encrypted; with null the file stays plain. Ids 1 and 2 let the tests check both order
        /// and count.
        /// </summary>
        private static void Create(string file, string password)
        {
            using (var db = new SQLiteConnection("Data Source=" + file + (password == null ? "" : ";Password=" + password)))
            {
                db.Open();
                new SQLiteCommand("CREATE TABLE station (id INTEGER, name TEXT); INSERT INTO station VALUES (1, 'Bern'), (2, 'Davos')", db).ExecuteNonQuery();
            }
        }

        [Fact]
        public void EncryptedDatabaseReadsBackWholeAndIsReadOnly()
        {
            var dir = TestData.NewFolder();
            Create(Path.Combine(dir, "meteonorm8_small.sqlite"), "<DB_PASSWORD>");
            // GetConnection is given no file name. The rows below can only be read if it finds
            // meteonorm8_small.sqlite in this folder and opens it with the same password that
            // Create used.
            var db = new DbHelper(new ConnectionFactory(dir).GetConnection());

            var table = db.GetDataTable("SELECT * FROM station ORDER BY id");
            // SQLite INTEGER values come back as long, so the expected row holds 2L. ORDER BY id
            // puts Davos at index 1.
            Assert.Equal(new object[] { 2L, "Davos" }, table.Rows[1].ItemArray);
            using (var reader = db.GetReader("SELECT name FROM station ORDER BY id"))
            {
                Assert.True(reader.Read());
                Assert.Equal("Bern", reader.GetString(0));
            }
            var filled = new DataTable();
            db.GetDataAdapter("SELECT * FROM station").Fill(filled);
            Assert.Equal(2, filled.Rows.Count);
            // GetReader executes the statement. The connection from GetConnection refuses the
            // insert, and ThrowsAny accepts any SQLiteException subtype.
            Assert.ThrowsAny<SQLiteException>(() => db.GetReader("INSERT INTO station VALUES (3, 'Sion')"));
        }

        [Fact]
        public void GenericConnectionReadsAndWrites()
        {
            var file = Path.Combine(TestData.NewFolder(), "plain.sqlite");
            Create(file, null);
            // The factory still needs an existing folder, because its constructor throws
            // otherwise, so it is given the file's own folder.
            var db = new DbHelper(new ConnectionFactory(Path.GetDirectoryName(file)).GetGenericConnection(file));

            db.GetReader("INSERT INTO station VALUES (3, 'Sion')").Close();
            // Three rows: the two from Create plus Sion.
            Assert.Equal(3, db.GetDataTable("SELECT * FROM station").Rows.Count);
        }

        [Fact]
        public void MissingFolderOrDatabaseThrows()
        {
            var dir = TestData.NewFolder();
            // The folder is checked as soon as the factory is constructed.
            Assert.Throws<ArgumentException>(() => new ConnectionFactory(Path.Combine(dir, "none")));
            // A missing file only shows when GetConnection is called. It surfaces as a plain
            // Exception whose message starts with the failure and ends with the file name.
            var e = Assert.Throws<Exception>(() => new ConnectionFactory(dir).GetConnection());
            Assert.StartsWith("Database connection failed: Database file", e.Message);
            Assert.EndsWith("meteonorm8_small.sqlite' not found", e.Message);
        }
    }
}
