// Stand-in for the Elsa workflow engine, which is not served here: the persistence choices of the options builder; they only record the choice.
using System;

namespace Elsa.Persistence.EntityFramework.Core
{
    /// <summary>Settings of the relational store.</summary>
    public class ElsaContext
    {
        /// <summary>The database schema of the workflow tables; applies to the whole process.</summary>
        public static string ElsaSchema { get; set; }
    }

    /// <summary>Which database the relational store uses, and its connection string.</summary>
    public class ElsaDbOptionsBuilder
    {
        public string Provider { get; set; }

        public string ConnectionString { get; set; }

        public ElsaDbOptionsBuilder Use(string provider, string connectionString)
        {
            Provider = provider;
            ConnectionString = connectionString;
            return this;
        }
    }
}

namespace Elsa.Persistence.EntityFramework.Core.Extensions
{
    using Elsa.Persistence.EntityFramework.Core;

    public static class ElsaOptionsBuilderExtensions
    {
        /// <summary>
        /// Registers no store: the real extension adds the Entity Framework stores behind this
        /// database, while here definitions and instances stay in the in-memory stores whatever
        /// provider and connection string are recorded.
        /// </summary>
        public static ElsaOptionsBuilder UseEntityFrameworkPersistence(this ElsaOptionsBuilder options, Action<ElsaDbOptionsBuilder> configure)
        {
            var db = new ElsaDbOptionsBuilder();
            configure?.Invoke(db);
            options.PersistenceOptions = db;
            return options;
        }
    }
}

namespace Elsa.Persistence.EntityFramework.SqlServer
{
    using Elsa.Persistence.EntityFramework.Core;

    public static class SqlServerExtensions
    {
        /// <summary>
        /// Records only a provider name, and nothing connects to the server; the real call
        /// configures the database provider itself.
        /// </summary>
        public static ElsaDbOptionsBuilder UseSqlServer(this ElsaDbOptionsBuilder builder, string connectionString) => builder.Use("SqlServer", connectionString);
    }
}

namespace Elsa.Persistence.EntityFramework.MySql
{
    using Elsa.Persistence.EntityFramework.Core;

    public static class MySqlExtensions
    {
        public static ElsaDbOptionsBuilder UseMySql(this ElsaDbOptionsBuilder builder, string connectionString) => builder.Use("MySql", connectionString);
    }
}

namespace Elsa.Persistence.EntityFramework.PostgreSql
{
    using Elsa.Persistence.EntityFramework.Core;

    public static class PostgreSqlExtensions
    {
        public static ElsaDbOptionsBuilder UsePostgreSql(this ElsaDbOptionsBuilder builder, string connectionString) => builder.Use("PostgreSql", connectionString);
    }
}

namespace Elsa.Persistence.EntityFramework.Oracle
{
    using Elsa.Persistence.EntityFramework.Core;

    public static class OracleExtensions
    {
        public static ElsaDbOptionsBuilder UseOracle(this ElsaDbOptionsBuilder builder, string connectionString) => builder.Use("Oracle", connectionString);
    }
}

namespace Elsa.Persistence.MongoDb.Options
{
    public class ElsaMongoDbOptions
    {
        public string ConnectionString { get; set; }

        public string DatabaseName { get; set; }
    }
}

namespace Elsa.Persistence.MongoDb
{
    using Elsa.Persistence.MongoDb.Options;

    public static class MongoDbExtensions
    {
        /// <summary>
        /// Likewise registers no MongoDB store, so the connection string and database name are kept
        /// but never used.
        /// </summary>
        public static ElsaOptionsBuilder UseMongoDbPersistence(this ElsaOptionsBuilder options, Action<ElsaMongoDbOptions> configure)
        {
            var mongo = new ElsaMongoDbOptions();
            configure?.Invoke(mongo);
            options.PersistenceOptions = mongo;
            return options;
        }
    }
}
