/*
 * Serves lookups and connection checks for alert data sources. Queries read AlertDataSource
 * records by id or by the default flag. The two switch methods translate between DataSourceEnum
 * and provider name strings, so a stored enum can open a connection and a configured provider name
 * can be stored as an enum. VerifySqlConnection passes the output of GetProviderName into a
 * DbAccesser to show that a record's settings can open a connection.
 */
namespace CYVIVO.Alert.AlertDataSources {
    using Domain;
    using ObjectModel;
    using Domain.Validation;
    using CYVIVO.Data;
    using System;

    /// <summary>
    /// 预警数据源定义控制器
    /// </summary>
    public class AlertDataSourceController : DomainController {
        /// <summary>
        /// 获取连接字符串对象
        /// </summary>
        /// <returns>预警数据源定义对象</returns>
        public virtual AlertDataSource GetAlertDataSource(double id) {
            // FirstOrDefault yields null when no record has this id, so callers must check the
            // result.
            var result = this.Query<AlertDataSource>().Where(x => x.Id == id).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// 判断是否存在默认系统数据源
        /// </summary>
        /// <returns>true:已设置默认数据源对象;false:未设置默认数据源对象</returns>
        public virtual bool IsDefaultValue() {
            // Counts the records flagged DefaultValue. The seeding migration calls this so that it
            // creates the default source only once.
            return this.Query<AlertDataSource>().Where(x => x.DefaultValue == true).Count() > 0;
        }

        /// <summary>
        /// 预警数据源校验连接计算
        /// </summary>
        /// <param name="dataSource">预警数据源</param>
        /// <returns>true:检验成功;false:检验失败</returns>
        public virtual bool VerifySqlConnection(AlertDataSource dataSource) {
            // Either returns true after the connection opens or throws. Any failure, such as a bad
            // provider or connection string, is rethrown as a ValidationException that carries
            // only the original message.
            bool success = false;
            try {
                string connectionString = dataSource.ConnectionString;
                string provider = GetProviderName(dataSource.Provider);
                var dbAccesser = new DbAccesser(connectionString, provider);
                dbAccesser.Connection.Open();
                success = true;
            } catch (Exception ex) {
                success = false;
                throw new ValidationException(ex.Message);
            }
            return success;
        }

        /// <summary>
        /// 预警数据源枚举类型换成实现方法
        /// </summary>
        /// <param name="dataSourceEnum">预警数据源枚举类型</param>
        /// <returns>实现方法名称</returns>
        public virtual string GetProviderName(DataSourceEnum dataSourceEnum) {
            // Starts with the Oracle name, so a value outside the five cases, such as
            // (DataSourceEnum)99, still yields Oracle.ManagedDataAccess.Client.
            string providerName = "Oracle.ManagedDataAccess.Client";
            switch (dataSourceEnum) {
                case DataSourceEnum.Oracle:
                    providerName = "Oracle.ManagedDataAccess.Client";
                    break;
                case DataSourceEnum.MySql:
                    providerName = "MySql.Data";
                    break;
                case DataSourceEnum.SqlServer:
                    providerName = "SqlServer";
                    break;
                case DataSourceEnum.DM:
                    providerName = "Dm.DmClient";
                    break;
                case DataSourceEnum.PostgreSql:
                    providerName = "Npgsql";
                    break;
                default:
                    break;
            }
            return providerName;
        }

        /// <summary>
        /// 预警数据源枚举类型反射
        /// </summary>
        /// <param name="providerName">实现方法名称</param>
        /// <returns>预警数据源枚举类型</returns>
        public virtual DataSourceEnum GetSourceEnum(string providerName) {
            // Inverse of GetProviderName: each of its five strings maps back to the enum it came
            // from, so the round trip gives the same member. An unknown or null name, for example
            // System.Data.SqlClient, falls to default and returns Oracle.
            DataSourceEnum dataSourceEnum = DataSourceEnum.Oracle;
            switch (providerName) {
                case "Oracle.ManagedDataAccess.Client":
                    dataSourceEnum = DataSourceEnum.Oracle;
                    break;
                case "MySql.Data":
                    dataSourceEnum = DataSourceEnum.MySql;
                    break;
                case "SqlServer":
                    dataSourceEnum = DataSourceEnum.SqlServer;
                    break;
                case "Dm.DmClient":
                    dataSourceEnum = DataSourceEnum.DM;
                    break;
                case "Npgsql":
                    dataSourceEnum = DataSourceEnum.PostgreSql;
                    break;
                default:
                    break;
            }
            return dataSourceEnum;
        }
    }
}
