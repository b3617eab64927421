/*
 * Places a SQLite database file in the local application-data folder, creating the folder if
 * needed, and on construction builds a LoginCode table when that file does not yet exist. Open
 * returns a new connection to the file on each call; SQLite errors from either step are kept in
 * LastException instead of being thrown.
 */
using System;
using System.IO;
using SQLite;

namespace TransportTicketApp.Domain
{
    public class DbConnection
    {
        public SQLiteException LastException { get; set; }
        string _path = "";

        public DbConnection()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            _path = Path.Combine(folder, "transportticketapp.db");
            CreateDataBase();
        }

        private void CreateDataBase()
        {
            try
            {
                // An existing file is left untouched, even if it lacks the table.
                if (!File.Exists(_path))
                {
                    using (var conn = new SQLiteConnection(_path))
                    {
                        conn.CreateTable<LoginCode>();
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LastException = ex;
            }
        }

        public SQLiteConnection Open()
        {
            try
            {
                return new SQLiteConnection(_path);
            }
            catch (SQLiteException ex)
            {
                LastException = ex;
            }
            return null;
        }
    }
}
