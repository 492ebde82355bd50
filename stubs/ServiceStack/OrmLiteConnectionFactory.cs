// Stand-in for ServiceStack.OrmLite and ServiceStack.OrmLite.Sqlite (not served by NuGet here): the
// factory and the SQLite dialect, over Mono's ADO.NET provider Mono.Data.Sqlite.
using System.Data;
using Mono.Data.Sqlite;
using ServiceStack.OrmLite.Sqlite;

namespace ServiceStack.OrmLite
{
    public class OrmLiteConnectionFactory
    {
        private readonly string _connectionString;
        private readonly SqliteOrmLiteDialectProvider _dialectProvider;

        /// <summary>
        /// Takes an ADO.NET SQLite connection string such as "Data Source=/path/file.db3;Version=3;".
        /// </summary>
        public OrmLiteConnectionFactory(string connectionString, SqliteOrmLiteDialectProvider dialectProvider)
        {
            _connectionString = connectionString;
            _dialectProvider = dialectProvider;
        }

        /// <summary>A new open connection; the caller disposes it. The file is created if missing.</summary>
        public IDbConnection OpenDbConnection()
        {
            IDbConnection connection = _dialectProvider.CreateConnection(_connectionString);
            connection.Open();
            return connection;
        }
    }
}

namespace ServiceStack.OrmLite.Sqlite
{
    public class SqliteOrmLiteDialectProviderBase
    {
        /// <summary>
        /// Kept but not used: Debian's libsqlite3 has no encryption (no sqlite3_key), so Mono.Data.Sqlite
        /// cannot open a database with a password and the file stays unencrypted.
        /// </summary>
        public static string Password { get; set; }

        internal IDbConnection CreateConnection(string connectionString)
        {
            return new SqliteConnection(connectionString);
        }
    }

    public class SqliteOrmLiteDialectProvider : SqliteOrmLiteDialectProviderBase
    {
    }
}
