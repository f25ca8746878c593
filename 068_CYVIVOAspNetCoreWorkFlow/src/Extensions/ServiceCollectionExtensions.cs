/*
 * Extension methods on Elsa's ElsaOptionsBuilder that choose the workflow persistence store from
 * configuration and register activity types. AddDataBase reads the WorkFlowDbConn section and
 * picks a provider by its DatabaseType. For relational providers it may set the static
 * ElsaContext.ElsaSchema before registering Entity Framework persistence.
 * AddActivitiesFromCyvivoModule registers IActivity types scanned from the loaded module
 * assemblies, and AddActivitiesFromElsaCore adds a fixed set of built-in Elsa activities. Each
 * method returns the same builder, so calls can be chained.
 */
using Elsa;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Modules;
using Elsa.Services;
using Elsa.Persistence.MongoDb;
using Elsa.Persistence.MongoDb.Options;
using Elsa.Persistence.EntityFramework.Core.Extensions;
using Microsoft.Extensions.Configuration;
using CYVIVO.Domain.Validation;
using Elsa.Persistence.EntityFramework.SqlServer;
using Elsa.Persistence.EntityFramework.MySql;
using Elsa.Persistence.EntityFramework.PostgreSql;
using Elsa.Persistence.EntityFramework.Core;
using Elsa.Persistence.EntityFramework.Oracle;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Activities.ControlFlow;
using CYVIVO.WF.Persistence.EntityFramework.Dm;

namespace CYVIVO.AspNetCore.WorkFlow.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Throws ValidationException when the WorkFlowDbConn section or the chosen provider's
        /// subsection is absent, or when DatabaseType matches no case. The type is lower-cased
        /// first, so "SqlServer" and "sqlserver" both select the SQL Server branch.
        /// </summary>
        public static ElsaOptionsBuilder AddDataBase(this ElsaOptionsBuilder options, IConfiguration configuration)
        {
            var conn = configuration.GetSection("WorkFlowDbConn");
            if (!conn.Exists())
                throw new ValidationException("未配置工作流数据库连接".L10N());

            var dbType = conn["DatabaseType"].ToLower();
            switch (dbType)
            {
                // MongoDB
                case "mongodb":
                    // MongoDB takes its connection string and database name from the MongoDb
                    // subsection. Unlike the relational branches, it reads no Schema key.
                    var mongoDbConfig = conn.GetSection("MongoDb");
                    if (!mongoDbConfig.Exists())
                        throw new ValidationException("未配置工作流MongoDb的数据库连接".L10N());
                    options.UseMongoDbPersistence(opts =>
                    {
                        opts.ConnectionString = mongoDbConfig["ConnectionString"];
                        opts.DatabaseName = mongoDbConfig["DatabaseName"];
                    });
                    break;
                //SqlServer
                case "sqlserver":
                    var sqlConfig = conn.GetSection("SqlServer");
                    if (!sqlConfig.Exists())
                        throw new ValidationException("未配置工作流SqlServer的数据库连接".L10N());
                    {
                        // Schema is applied only when non-empty; otherwise ElsaContext.ElsaSchema
                        // keeps whatever value it already had. It is process-wide static state,
                        // set here before persistence is registered.
                        var schema = sqlConfig["Schema"];
                        if (schema.IsNotEmpty())
                            ElsaContext.ElsaSchema = schema;
                    }
                    // The connection string is read from the section inside the lambda, when Elsa
                    // invokes it, not at this point.
                    options.UseEntityFrameworkPersistence(ef => ef.UseSqlServer(sqlConfig["ConnectionString"]));
                    break;
                //MySql
                case "mysql":
                    var mySqlConfig = conn.GetSection("MySql");
                    if (!mySqlConfig.Exists())
                        throw new ValidationException("未配置工作流MySql的数据库连接".L10N());
                    {
                        var schema = mySqlConfig["Schema"];
                        if (schema.IsNotEmpty())
                            ElsaContext.ElsaSchema = schema;
                    }
                    options.UseEntityFrameworkPersistence(ef => ef.UseMySql(mySqlConfig["ConnectionString"]));
                    break;
                //PostgreSql
                case "npgsql":
                    // The value "npgsql", not "postgresql", selects PostgreSQL and reads the
                    // Npgsql subsection.
                    var pgsqlConfig = conn.GetSection("Npgsql");
                    if (!pgsqlConfig.Exists())
                        throw new ValidationException("未配置工作流Npgsql的数据库连接".L10N());

                    {
                        var schema = pgsqlConfig["Schema"];
                        if (schema.IsNotEmpty())
                            ElsaContext.ElsaSchema = schema;
                    }

                    options.UseEntityFrameworkPersistence(ef => ef.UsePostgreSql(pgsqlConfig["ConnectionString"]));
                    break;
                // Oracle
                case "oracle":
                    var oracleConfig = conn.GetSection("Oracle");
                    if (!oracleConfig.Exists())
                        throw new ValidationException("未配置工作流Oracle的数据库连接".L10N());

                    // Oracle's connection string is read once here and captured by the lambda,
                    // whereas the other branches read it inside the lambda.
                    var strConn = oracleConfig["ConnectionString"];

                    {
                        var schema = oracleConfig["Schema"];
                        if (schema.IsNotEmpty())
                            ElsaContext.ElsaSchema = schema;
                    }

                    options.UseEntityFrameworkPersistence(ef => ef.UseOracle(strConn));
                    break;
                //达梦
                case "dm":
                    // "dm" uses the Dm subsection and the UseDm extension, with the same Schema
                    // handling as the other relational branches.
                    var dmConfig = conn.GetSection("Dm");
                    if (!dmConfig.Exists())
                        throw new ValidationException("未配置工作流达梦数据库连接".L10N());
                    {
                        var schema = dmConfig["Schema"];
                        if (schema.IsNotEmpty())
                            ElsaContext.ElsaSchema = schema;
                    }
                    options.UseEntityFrameworkPersistence(ef => ef.UseDm(dmConfig["ConnectionString"]));
                    break;
                default:
                    // Any other DatabaseType, an empty one included, ends here.
                    throw new ValidationException("不支持的工作流数据库类型".L10N());

            }
            return options;
        }

        /// <summary>
        /// Collects the assembly of each module returned by AppRuntime.GetAllModules and registers
        /// every IActivity implementation found in them, except the types in filterTypes.
        /// </summary>
        public static ElsaOptionsBuilder AddActivitiesFromCyvivoModule(this ElsaOptionsBuilder options)
        {
            var assemblies = AppRuntime.GetAllModules().Select(p => p.Assembly);

            var types = assemblies.SelectMany(x => x.GetAllWithInterface<IActivity>());

            var filterTypes = new List<Type>
            {
                typeof(PanelActivity),
                typeof(PanelBlockingActivity),
                typeof(PanelAutoPassActivity),
                typeof(BackgroundActivity),
                typeof(CyvivoActivityBase)
            };

            // Contains compares exact types, so classes derived from the filtered base types are
            // still registered; only the five listed types themselves are dropped.
            var activityTypes = types.ToList().FindAll(x => !filterTypes.Contains(x));

            foreach (var type in activityTypes)
                options.AddActivity(type);

            // CyvivoJoin is registered explicitly, after the scanned types, whether or not the
            // scan already found it.
            options.AddActivity(typeof(CyvivoJoin));

            return options;
        }

        /// <summary>
        /// Registers twelve built-in Elsa activities: SetVariable, the two signalling activities
        /// and nine control-flow activities.
        /// </summary>
        public static ElsaOptionsBuilder AddActivitiesFromElsaCore(this ElsaOptionsBuilder options)
        {
            options.AddActivity(typeof(Elsa.Activities.Primitives.SetVariable));
            options.AddActivity(typeof(Elsa.Activities.Signaling.SendSignal));
            options.AddActivity(typeof(Elsa.Activities.Signaling.SignalReceived));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.Finish));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.If));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.For));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.ForEach));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.Break));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.ParallelForEach));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.While));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.Fork));
            options.AddActivity(typeof(Elsa.Activities.ControlFlow.Switch));
            return options;
        }
    }
}
