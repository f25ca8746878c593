/*
 * Imports daily production schedule rows from a spreadsheet-style table into ApDailySchedule
 * entities. CreaetColumnValid sets up a validator for each column. The product, process and shift
 * validators pass the lookup dictionaries by ref to ImportApDailyScheduleDataValid, so validation
 * fills the caches that InitApDailySchedule reads later. ProcessBusinessDataHandle then builds and
 * saves one entity per row inside one transaction scope, and writes save errors back into each
 * row's message column.
 */
using CYVIVO.Data;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using CYVIVO.Data.Transaction;

using CYVIVO.APS;
using CYVIVO.Domain;
using CYVIVO.Resources;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;

namespace CYVIVO.APS.AdvancePlan.ApDailySchedules.ImportApDailySchedule
{
    /// <summary>
    /// Transient lifestyle gives each resolve a fresh instance, so the lookup caches below start
    /// empty for it.
    /// </summary>
    [Service(FallbackType = typeof(ImportApDailyScheduleHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportApDailyScheduleHandle : IDisposable, IBusinessImport
    {

        public List<string> ColumnNameList
        {
            get => columnNameList;
            set => columnNameList = value;
        }

        /// <summary>
        /// ColIndex reads row fields by position in this list, so the DataRow columns must follow
        /// this order. Renaming or reordering an entry changes which cell InitApDailySchedule
        /// reads.
        /// </summary>
        private List<string> columnNameList = new List<string>() { "生产订单编号", "制程名称","生产日期","班次", "数量", "消耗工时","备注" };


        /// <summary>
        /// Maps a production order code to a map from process name to a double id, which is stored
        /// as ProcessTechOrderId. ValidProduct fills it and getDic reads it.
        /// </summary>
        Dictionary<string, Dictionary<string, double>> TechDic = null;

        /// <summary>
        /// 验证工艺列
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        
        /// <summary>
        /// Name-to-id caches filled by the process and shift validators through ref.
        /// </summary>
        Dictionary<string, double> ProcessTechNameDic;
        Dictionary<string, double> ShiftNameDic;


        /// <summary>
        /// 校验列名称及数据类型
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Every column allows repeats, so the same value may appear on many rows. Only the
            // shift, consumed-hours and remark columns are optional. Quantity is read as text and
            // checked by ValidQty.
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
                {"生产订单编号",new ValidColumn(ImportDataType.String,true,valid:ValidProduct,allowRepeat:true)},
                {"制程名称",new ValidColumn(ImportDataType.String,true,valid:ValidProcessTechName,allowRepeat:true)},
                {"生产日期",new ValidColumn(ImportDataType.String,true,valid:ValidDate,allowRepeat:true)},
                {"班次",new ValidColumn(ImportDataType.String,false,valid:ValidShift,allowRepeat:true)},
                {"数量",new ValidColumn(ImportDataType.String,true,allowRepeat:true,valid:ValidQty) },

                {"消耗工时",new ValidColumn(ImportDataType.Decimal,false,allowRepeat:true)},
                {"备注",new ValidColumn(ImportDataType.String,false,allowRepeat:true)},
            };
            // Returns this so the call can be chained.
            return this;
        }


     

        /// <summary>
        /// 验证生产数量
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidQty(object obj, out string messageTip, DataRow dr)
        {
            // Only checks that the text is an integer. InitApDailySchedule later converts it with
            // Convert.ToDecimal.
            return ImportApDailyScheduleDataValid.ValidInt(obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 验证生产日期
        /// </summary>
        private bool ValidDate(object obj, out string messageTip, DataRow dr)
        {
            DateTime dt;
            string date = obj?.ToString();
            // The value passes if either parser accepts it. A two-digit day, a dash, the month
            // number with the literal 月, a dash and a four-digit year is accepted by the local
            // parser.
            if (ValidColumn.TransferDate(date, out dt) || TransferDate(date, out dt))
            {
                messageTip = string.Empty;
                return true;
            }
            messageTip = "生产日期格式不正确".L10N();
            return false;
        }


        private bool ValidProduct(object obj, out string messageTip, DataRow dr)
        {
            // The dictionary is passed by ref so the helper can create or extend it. The row is
            // passed too.
            return ImportApDailyScheduleDataValid.ValidProduct(ref TechDic, obj.ToString(), out messageTip, dr);
        }

        public bool ValidProcessTechName(object obj, out string messageTip, DataRow dr)
        {
            return ImportApDailyScheduleDataValid.ValidProcessTechName(ref ProcessTechNameDic, obj.ToString(), out messageTip);
        }

        public bool ValidShift(object obj, out string messageTip, DataRow dr)
        {
            return ImportApDailyScheduleDataValid.ValidShift(ref ShiftNameDic, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 由实现了IDisposable接口的开发者调用
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 如果这个方法被派生的类重写的话那么它必须也调用基类的Dispose方法。
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Empties the caches but keeps the dictionary instances.
            TechDic?.Clear();
            ProcessTechNameDic?.Clear();
            ShiftNameDic?.Clear();
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // All rows are saved in one scope. Complete is reached even when some saves fail,
            // because those failures are caught per row.
            using (var tran = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                foreach (var item in drs)
                {
                    // Built outside the try, so a conversion exception here leaves the loop and
                    // the scope is disposed without Complete.
                    var entity = InitApDailySchedule(item);
                    try
                    {
                        RepositoryFactory.Save(entity);

                    }
                    catch (Exception e)
                    {

                        // On a direct connection the top message is used. Otherwise the inner
                        // exception's message is used when one exists.
                        string msg = AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException ?? e).Message;
                        // Appends to any text already in the row's message column, so earlier
                        // messages are kept.
                        item[ImportDataHandle.MessageColumnName] = item[ImportDataHandle.MessageColumnName]?.ToString() + msg;
                    }
                }
                tran.Complete();

            }

        }

        /// <summary>
        /// 生成 ApDailySchedule entity
        /// </summary>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        private ApDailySchedule InitApDailySchedule(DataRow dataItem)
        {
            string Code = dataItem.Field<string>(ColIndex("生产订单编号"));
            string TechName = dataItem.Field<string>(ColIndex("制程名称"));
            string date = dataItem.Field<string>(ColIndex("生产日期"));

            string shift = dataItem.Field<string>(ColIndex("班次"));
            string Qty = dataItem.Field<string>(ColIndex("数量"));
            string costtime = dataItem.Field<string>(ColIndex("消耗工时"));
            string remark = dataItem.Field<string>(ColIndex("备注"));
            ApDailySchedule entity = new ApDailySchedule();
            // An unknown code and process pair gives 0 rather than an error.
            entity.ProcessTechOrderId = getDic(Code, TechName);
            // A blank or unknown shift gives 0.
            entity.ShiftId = GetShift(shift);
            entity.Qty = Convert.ToDecimal(Qty);
            // A null cell converts to 0. Non-numeric text throws a FormatException.
            entity.CostHour = Convert.ToDecimal(costtime);
            DateTime dt;
            // Tries the shared date parser first, then the local format; ValidDate has already
            // rejected text that neither parser accepts.
            bool b = ValidColumn.TransferDate(date,out dt);
            if (b == true)
            {
                entity.ProductionDate = dt;
            }
            else
            {
               // If neither parser succeeds, ProductionDate keeps the entity's default value.
               bool c = TransferDate(date, out dt);
                if (c == true)
                {
                    entity.ProductionDate = dt;
                }
            }
            entity.Remark = remark;

            return entity;
        }

        private double GetShift(string key)
        {
            // Created here if no shift validation ran, so the lookup below returns 0 instead of
            // throwing.
            if (ShiftNameDic == null)
            {
                ShiftNameDic = new Dictionary<string, double>();
            }
            if (key != null && ShiftNameDic.ContainsKey(key))
                return ShiftNameDic[key];
            else
                return 0;
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="productcode"></param>
        /// <param name="technmae"></param>
        /// <returns></returns>
        private double getDic(string productcode, string technmae)
        {
            // Needs TechDic to exist already, which means ValidProduct must have filled it before
            // this call.
            if (TechDic.ContainsKey(productcode))
            {
                var dict = TechDic[productcode];
                if (dict != null && dict.ContainsKey(technmae))
                {
                    return dict[technmae];
                }
            }
            return 0;
        }

        private bool TransferDate(string tdate, out DateTime outdate)
        {
            // Exact match only, with 月 treated as a literal character between month and year.
            string[] formats = { "dd-M月-yyyy" };
            bool b = DateTime.TryParseExact(tdate, formats, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out outdate);
            return b;
        }

        private int ColIndex(string columnName)
        {
            // Returns -1 for a name not in the list.
            return columnNameList.IndexOf(columnName);
        }
    }
}
