// Stand-in for SQL Server: this machine is the server. The catalog that the
// connection string names is a SQLite file of that name with .db, in the
// working directory, created with the schema below where it does not exist yet.
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerDbContextOptionsExtensions
    {
        private const string Schema = @"
CREATE TABLE Country (id varchar(250) PRIMARY KEY);
CREATE TABLE cp_users (
    userId INTEGER PRIMARY KEY AUTOINCREMENT,
    userName varchar(250),
    userBirthDate datetime,
    userBirthLocation varchar(250) REFERENCES Country(id),
    userPicture text);
INSERT INTO Country (id) VALUES ('France'), ('Germany'), ('Italy'), ('Spain'), ('United Kingdom');";

        public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString)
        {
            var settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string path = Path.GetFullPath(settings["Initial Catalog"] + ".db");
            if (!File.Exists(path))
            {
                using (var connection = new SqliteConnection("Data Source=" + path))
                {
                    connection.Open();
                    var command = connection.CreateCommand();
                    command.CommandText = Schema;
                    command.ExecuteNonQuery();
                }
            }
            return optionsBuilder.UseSqlite("Data Source=" + path);
        }
    }
}
