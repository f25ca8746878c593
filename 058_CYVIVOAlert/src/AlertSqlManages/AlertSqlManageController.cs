/*
 * Runs a stored alert SQL statement against its configured data source, and refuses to delete a
 * statement while alerters still refer to it. QueryData looks up the AlertDataSource by id and
 * turns its provider into a provider name through AlertDataSourceController. It then builds a
 * DbAccesser from the connection string and passes the statement to GetSqlDataTable, which
 * restores escaped angle brackets and returns the result table. AlertSqlManageRuleRules runs on
 * delete and searches every alerter's Config text for the statement's id, reporting a break when
 * any alerter matches.
 */
using System;
using System.Data;
using CYVIVO.Alert.AlertDataSources;
using CYVIVO.Alert.AlertManages;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYVIVO.Alert.AlertSqlManages
{
    public class AlertSqlManageController : DomainController
    {
        /// <summary>
        /// 查询数据获取数据
        /// </summary>
        /// <param name="alertSqlManage"></param>
        /// <returns></returns>
        public virtual DataTable QueryData(AlertSqlManage alertSqlManage)
        {
            // Any exception raised while resolving the data source, building the accesser or
            // running the query is logged with the statement text. It is then rethrown as a
            // ValidationException that carries only the message.
            try
            {
                var alertDataSource = CYVIVO.Services.AppRuntime.Service.Resolve<AlertDataSourceController>().GetAlertDataSource(alertSqlManage.AlertDataSourceId);

                var sqlStatement = alertSqlManage.SqlStatement;

                // The provider value stored on the data source is mapped to the name DbAccesser
                // expects before the accesser is built.
                string ProviderName = CYVIVO.Services.AppRuntime.Service.Resolve<AlertDataSourceController>().GetProviderName(alertDataSource.Provider);

                DbAccesser accesser = new DbAccesser(alertDataSource.ConnectionString, ProviderName);

                return GetSqlDataTable(accesser, sqlStatement);
            }
            catch (Exception ex)
            {
                CYVIVO.Services.AppRuntime.Logger.Error("{0}-执行异常:{1}".L10nFormat(alertSqlManage.SqlStatement, ex.Message));
                throw new ValidationException(ex.Message);
            }

        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="iDbAccesser"></param>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public virtual DataTable GetSqlDataTable(IDbAccesser iDbAccesser, string strSQL)
        {
            // Statements may be stored with &gt; and &lt; escaped. They are turned back before
            // running, so "a &gt; 1" runs as "a > 1".
            strSQL = strSQL.Replace("&gt;", ">");
            strSQL = strSQL.Replace("&lt;", "<");

            var dataTable = iDbAccesser.ExecuteDataTable(strSQL);
            // An empty result is logged as an error but still returned, so callers get a table
            // with zero rows instead of an exception.
            if (dataTable.Rows.Count <= 0)
            {
                CYVIVO.Services.AppRuntime.Logger.Error("SQL执行获取的数据集为空！".L10N());
            }
            return dataTable;
        }


    }
    #region AlertSqlManageRuleRules
    /// <summary>
    /// 实体规则
    /// </summary>
    [System.ComponentModel.DisplayName("预警配置引用验证规则")]
    [System.ComponentModel.Description("预警配置引用不允许删除")]
    public class AlertSqlManageRuleRules : EntityRule<CYVIVO.Alert.AlertManages.AlertSqlManage>
    {
        public AlertSqlManageRuleRules()
        {
            // With the scope set to Delete, the check applies only when an AlertSqlManage is being
            // deleted.
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        protected override void Validate( IEntity  entity, RuleArgs e)
        {

            var alertSqlManage = entity as CYVIVO.Alert.AlertManages.AlertSqlManage;
            //获取正在使用的配置
            var alertList = CYVIVO.Services.AppRuntime.Service.Resolve<CYVIVO.Alert.AlertController>().GetAllAlerter();
            // This counts alerters, not occurrences, so an alerter whose Config names the id
            // several times adds one.
            int AlertCount = 0;
            // Matches the id as it appears in each alerter's JSON Config, for example
            // "AlertSqlManageId":5. Each alerter whose text contains it, not followed by a further
            // digit, counts once.
            string str = "\"AlertSqlManageId\":" + alertSqlManage.Id;
            foreach (var alert in alertList)
            {
                // For example, with Id 5, a Config containing "AlertSqlManageId":50 does not
                // match, but one containing "AlertSqlManageId":5, or "AlertSqlManageId":5.0 does,
                // because a comma or a dot is not a digit.
                if (Regex.IsMatch(alert.Config, Regex.Escape(str) + @"(?!\d)"))
                    AlertCount++;

            }
            // A break is reported only when at least one alerter refers to the statement, and the
            // message gives the statement's Code and the count.
            if (AlertCount > 0)
                e.BrokenDescription = "预警SQL设置[{0}]被预警配置引用了[{1}]次，不允许删除".L10nFormat(alertSqlManage.Code, AlertCount);
        }
    }
    #endregion
}
