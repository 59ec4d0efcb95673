using System;
using System.Data;
using System.Data.SqlClient;
using DalviVia.WF.Logging;

namespace DataStore.DatabaseSqlExpress
{
    /// <summary>
    /// The SQL Server Express database of the credit card interface: its connection (server and
    /// database from DataStore.AssemblySettings, Windows authentication), the reachability check, and
    /// the creation of the database and its tables AccessLog and Comments when they are missing.
    /// </summary>
    public class Database
    {
        private static readonly Lazy<Database> _instance = new Lazy<Database>(() => new Database());

        /// <summary>
        /// Seconds a connection attempt waits for the server.
        /// </summary>
        private const int ConnectTimeout = 5;

        public static Database Instance
        {
            get { return _instance.Value; }
        }

        private Database()
        {
        }

        /// <summary>
        /// The connection string of the configured database, or of the server's master database.
        /// </summary>
        internal string GetConnectionString(bool master = false)
        {
            var cfg = AssemblySettings.Default;
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = cfg.DataSource,
                InitialCatalog = master ? "master" : cfg.DatabaseName,
                IntegratedSecurity = true,
                ConnectTimeout = ConnectTimeout
            };
            return builder.ConnectionString;
        }

        /// <summary>
        /// Opens a connection to the configured database.
        /// </summary>
        internal SqlConnection Open()
        {
            var connection = new SqlConnection(GetConnectionString());
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Whether the configured server answers (a connection to its master database opens); any
        /// failure is logged and gives false.
        /// </summary>
        public bool CheckConnection()
        {
            try
            {
                using (var connection = new SqlConnection(GetConnectionString(true)))
                {
                    connection.Open();
                    return connection.State == ConnectionState.Open;
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Warning("Database.CheckConnection() - " + AssemblySettings.Default.DataSource + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Creates the configured database and its tables when they are missing. Failures are
        /// logged and passed on.
        /// </summary>
        public void PrepareDatabase()
        {
            try
            {
                using (var connection = new SqlConnection(GetConnectionString(true)))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    // CREATE DATABASE takes no parameter for its name, so the name is passed as a
                    // parameter and quoted by the server with QUOTENAME.
                    command.CommandText =
                        "IF DB_ID(@name) IS NULL BEGIN " +
                        "DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@name); EXEC (@sql); END";
                    command.Parameters.Add("@name", SqlDbType.NVarChar, 128).Value = AssemblySettings.Default.DatabaseName;
                    command.ExecuteNonQuery();
                }

                using (var connection = Open())
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = CreateTablesSql;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "", "PrepareDatabase");
                throw;
            }
        }

        /// <summary>
        /// The tables: AccessLog (one row per submitted entry, personal fields encrypted, NumberHash
        /// the keyed hash of number and state for look-ups) and Comments (notes by the same hash).
        /// </summary>
        internal const string CreateTablesSql =
            "IF OBJECT_ID(N'dbo.AccessLog', N'U') IS NULL CREATE TABLE dbo.AccessLog (" +
            "Id int IDENTITY(1,1) PRIMARY KEY, NumberHash char(64) NULL, Number nvarchar(400) NULL, IIN nvarchar(50) NULL, " +
            "TimeScan datetime NOT NULL, AuthType nvarchar(20) NULL, FirstName nvarchar(400) NULL, LastName nvarchar(400) NULL, " +
            "MiddleName nvarchar(400) NULL, Gender bit NULL, Birthdate datetime NULL, HairColor nvarchar(50) NULL, " +
            "EyeColor nvarchar(50) NULL, Weight nvarchar(50) NULL, Country nvarchar(100) NULL, City nvarchar(400) NULL, " +
            "Address nvarchar(800) NULL, PostalCode nvarchar(50) NULL, JurisdictionCode nvarchar(20) NULL, " +
            "ExpirationDate datetime NULL, IssuedDate datetime NULL, IssuedBy nvarchar(200) NULL, Phone nvarchar(50) NULL, " +
            "Email nvarchar(200) NULL, ClassOfDriversLicense nvarchar(50) NULL, StationName nvarchar(400) NULL, " +
            "CrCardTimeScan datetime NULL, CardHolderName nvarchar(400) NULL, CreditCardNumberLast4 nvarchar(4) NULL, " +
            "CreditCardType nvarchar(50) NULL, NameImageId nvarchar(800) NULL, NameImageCreditCard nvarchar(800) NULL); " +
            "IF OBJECT_ID(N'dbo.Comments', N'U') IS NULL CREATE TABLE dbo.Comments (" +
            "Id int IDENTITY(1,1) PRIMARY KEY, NumberHash char(64) NOT NULL, Text nvarchar(max) NOT NULL, " +
            "Created datetime NOT NULL, StationName nvarchar(400) NULL);";
    }
}
