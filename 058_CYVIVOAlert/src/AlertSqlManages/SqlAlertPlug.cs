/*
 * An alert plug-in that runs a configured SQL statement and turns each result row into a dynamic
 * object. Run takes the SqlAlertPlugConfig from the alert context and passes its referenced
 * AlertSqlManage to AlertSqlManageController.QueryData. It returns a SqlAlertResult whose SqlList
 * holds the rows and whose Value is the row count. The config stores only the AlertSqlManageId,
 * reaches the AlertSqlManage entity through that id, and carries just the id when stored as JSON.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using CYVIVO.Alert.AlertManages;
using CYVIVO.Alert.AlertSqlManages;
using CYVIVO.Common.Alert;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;



using Newtonsoft.Json;

using System.Data;
using CYVIVO.Common.Sender;

namespace CYVIVO.Alert.AlertSqlManages
{
    /// <summary>
    /// 预警SQL设置提醒
    /// </summary>
    [Serializable]
    [RootEntity]
    [Alert("预警SQL设置提醒", typeof(SqlAlertPlugConfig), typeof(SqlAlertResult), "预警SQL设置提醒")]
    public class SqlAlertPlug : AlertBase
    {
        public override AlertResultBase Run()
        {
            // This cast is not null-checked, so the config and its AlertSqlManage must be set
            // before Run is called. A ValidationException thrown by QueryData passes straight out
            // of Run.
            var config = this.Context.Config as SqlAlertPlugConfig;

            //运行SQL获取结果
            var dataTable = AppRuntime.Service.Resolve<AlertSqlManageController>().QueryData(config.AlertSqlManage);
            //返回结果
            var alertResult = new SqlAlertResult()
            {
                SqlList = DataTableToList(dataTable),
                Value = dataTable.Rows.Count
            };

            return alertResult;
        }

        #region


        /// <summary>
        /// Builds one ExpandoObject per row, with each column name as a key and the cell value as
        /// its value. A table with columns Id and Name and two rows yields two objects exposing Id
        /// and Name. Null cells keep the DBNull.Value that DataRow returns.
        /// </summary>
        public static List<object> DataTableToList(DataTable table)
        {
            //数据类型
            List<object> list = new List<object>(); //存储表数据类型

            foreach (DataRow itemTable in table.Rows)
            {
                dynamic model = new ExpandoObject();    //存储表动态集合
                // Viewing the expando as a dictionary lets keys be chosen at run time from the
                // column names.
                IDictionary<string, object> dictionary = model;   //兼容模式IDictionary<string, object>
                foreach (DataColumn itemTableColumns in table.Columns)
                {
                    dictionary[itemTableColumns.ColumnName] = itemTable[itemTableColumns];  //得到【列】到值
                }

                list.Add(model);    //添加
            }

            return list;
        }

        #endregion
    }


    /// <summary>
    /// 通用SQL提醒配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("通用SQL提醒")]
    public class SqlAlertPlugConfig : AlertConfig
    {
        [Label("预警SQL设置")]
        public static readonly IRefIdProperty AlertSqlManageIdProperty = P<SqlAlertPlugConfig>.RegisterRefId<double>(e => e.AlertSqlManageId, ReferenceType.Entity);
        public double AlertSqlManageId
        {
            get { return this.GetRefId(AlertSqlManageIdProperty); }
            set { this.SetRefId(AlertSqlManageIdProperty, value); }
        }

        /// <summary>
        /// The entity reference is registered against AlertSqlManageIdProperty, which pairs it with
        /// the stored id.
        /// </summary>
        public static readonly RefEntityProperty<AlertSqlManage> AlertSqlManageProperty = P<SqlAlertPlugConfig>.RegisterRef<AlertSqlManage>(e => e.AlertSqlManage, AlertSqlManageIdProperty);

        public AlertSqlManage AlertSqlManage
        {
            get { return this.GetRefEntity(AlertSqlManageProperty); }
            set { this.SetRefEntity(AlertSqlManageProperty, value); }
        }


        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
                return;

            var obj = JsonConvert.DeserializeObject<SqlAlertPlugConfig>(value);

            // Only the id is copied, and the referenced entity is reached through it.
            this.AlertSqlManageId = obj.AlertSqlManageId;
        }


        public override string ToString()
        {
            // Json.NET writes the double with a fraction, for example {"AlertSqlManageId":5.0}.
            // This is the key text that the delete rule in AlertSqlManageController searches for.
            return JsonConvert.SerializeObject(new
            {
                this.AlertSqlManageId
            });
        }


    }

    [Serializable]
    public class SqlAlertResult : AlertResultBase
    {
        public List<object> SqlList { get; set; }
    }
}
