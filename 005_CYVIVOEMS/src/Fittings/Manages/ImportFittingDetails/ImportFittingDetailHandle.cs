/*
 * Imports fitting detail rows from a DataRow batch into FittingDetail records. CreaetColumnValid
 * registers per-column rules. The two custom validators fill caches of items by code and of
 * fitting type labels as a side effect. ProcessBusinessDataHandle then reads each row by column
 * position, resolves item and type from those caches, creates or updates the detail and saves it
 * in its own transaction. A failing row gets its error appended to the row's message column and
 * the loop continues. ValidFittingDetailDataHelper holds the lookup-and-cache logic the validators
 * call.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Items;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;

namespace CYVIVO.EMS.Fittings.Manages.ImportFittingDetails
{
    /// <summary>
    /// Transient lifestyle, so each resolved handler starts with its own empty itemCodeDic and
    /// fittingTypeRange.
    /// </summary>
    [Service(FallbackType = typeof(ImportFittingDetailHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportFittingDetailHandle : IDisposable, IBusinessImport
    {
        #region IBusinessImport ImportMetaDataSet
        /// <summary>
        /// 验证列
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 配件类别Dictionary
        /// </summary>
        Dictionary<string, Enum> fittingTypeRange = new Dictionary<string, Enum>();

        /// <summary>
        /// 检查Code码
        /// </summary>
        Dictionary<string, Item> itemCodeDic = new Dictionary<string, Item>();

        /// <summary>
        ///  关心的列
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "配件类别",
            "是否启用序列号管理",
            "配件编码",
            "库存数量",
            "安全库存量"
        };
        #endregion

        #region 添加验证
        /// <summary>
        /// 添加验证
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // The keys match ColumnNameList. The two columns with custom validators fill
            // fittingTypeRange and itemCodeDic, which processing later reads. If validation has
            // not run, item names come out null and every type falls back to Knife.
            ColumnValidList = new Dictionary<string, ValidColumn>()
            {
                { "配件类别",new ValidColumn(ImportDataType.Enum,true,new Validation(ValidFittingType),true)},
                { "是否启用序列号管理",new ValidColumn(ImportDataType.Enum,true,true)},
                { "配件编码",new ValidColumn( ImportDataType.ItemCode,true,new Validation(ValidItem),true)},
                { "库存数量",new ValidColumn( ImportDataType.Numeric,false,true)},
                { "安全库存量",new ValidColumn(ImportDataType.Numeric,true,true) }
            };
            // Returns the handler itself so the call can be chained.
            return this;
        }
        #endregion

        #region 处理数据入口
        /// <summary>
        /// 处理数据入口
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Used for the per-row lookup; the save further down resolves the controller again.
            FittingController fittingController = AppRuntime.Service.Resolve<FittingController>();

            foreach (DataRow dr in drs)
            {
                // Cells are read by position. ColIndex turns each caption into its index in
                // ColumnNameList, so the row's columns must follow that list's order.
                string FittingType = dr.Field<string>(ColIndex("配件类别"));
                string IsSequence = dr.Field<string>(ColIndex("是否启用序列号管理"));
                string Code = dr.Field<string>(ColIndex("配件编码"));
                string StockQty = dr.Field<string>(ColIndex("库存数量"));
                string SafeStock = dr.Field<string>(ColIndex("安全库存量"));

                // Looked up before the transaction opens; null means the code is new and a detail
                // is created below.
                FittingDetail fittingDetail = fittingController.GetFittingDetailByCode(Code);

                // A label missing from the cache falls back to FittingType.Knife rather than
                // raising an error.
                var FittingType_ = GetFittingType(FittingType);

                // One transaction per row. The catch ends with continue, so Complete is reached
                // only after a successful save, and a failed row leaves its scope uncompleted.
                using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("EMS", IsolationLevel.Unspecified))
                {
                    try
                    {
                        // Null when ValidItem never cached this code, which leaves Name null
                        // below.
                        Item item = GetItemCode(Code);
                        if (fittingDetail == null)
                        {
                            fittingDetail = new FittingDetail();
                            fittingDetail.Code = Code;
                            fittingDetail.Name = item?.Name;
                            // A new detail takes the imported quantity as its stock; a null cell
                            // converts to 0.
                            fittingDetail.StockQty = Convert.ToDecimal(StockQty);
                        }
                        else
                        {
                            fittingDetail.Name = item?.Name;
                            // Existing stock is increased, not replaced: 10 in stock plus an
                            // imported 5 gives 15. Name, type and safe stock are overwritten.
                            fittingDetail.StockQty = fittingDetail.StockQty + Convert.ToDecimal(StockQty);
                        }
                        fittingDetail.FittingType = FittingType_;
                        fittingDetail.SafeStock = Convert.ToDecimal(SafeStock);
                        // Only the exact strings 是 and 否 are accepted. Anything else throws, and
                        // the catch turns it into a row message.
                        if (IsSequence == "是")
                        {
                            fittingDetail.IsSequence = true;
                        }
                        else if (IsSequence == "否")
                        {
                            fittingDetail.IsSequence = false;
                        }
                        else
                        {
                            throw new ValidationException("是否启用序列号管理[{0}]输入错误".L10nFormat(IsSequence));
                        }
                        AppRuntime.Service.Resolve<FittingController>().SaveFittingDetail(fittingDetail);
                    }
                    catch (Exception ex)
                    {
                        // When not connecting to data directly, the inner exception's message is
                        // preferred if one exists.
                        var msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                        // Appends to any message already on the row instead of overwriting it.
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + msg;
                        continue;
                    }
                    tran.Complete();
                }
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 物料
        /// </summary>
        /// <param name="key"></param>
        private Item GetItemCode(string key)
        {
            // Reads only the cache filled by ValidItem and never queries the item controller
            // itself.
            if (itemCodeDic.ContainsKey(key))
                return itemCodeDic[key];
            return null;
        }

        /// <summary>
        /// 配件类别
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private FittingType GetFittingType(string key)
        {
            if (fittingTypeRange.ContainsKey(key))
                return (FittingType)fittingTypeRange[key];
            return FittingType.Knife;
        }

        /// <summary>
        /// 工具方法
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Returns -1 for a caption that is not in ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 验证物料
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidItem(object obj, out string messageTip, DataRow row)
        {
            // Passes the field by ref so the helper can replace a null dictionary. Items it finds
            // stay cached for GetItemCode.
            return ValidFittingDetailDataHelper.ValidItem(ref itemCodeDic, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 检查配件类别
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidFittingType(object obj, out string messageTip, DataRow row)
        {
            // Passes the field by ref so the helper can fill it with enum labels on first use.
            return ValidFittingDetailDataHelper.ValidFittingType(ref fittingTypeRange, obj.ToString(), out messageTip);
        }
        #endregion

        #region 释放资源
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Empties both caches, so a disposed handler holds no looked-up items or labels.
            itemCodeDic.Clear();
            fittingTypeRange.Clear();
        }
        #endregion

    }

    /// <summary>
    /// 验证导入合法数据
    /// </summary>
    public class ValidFittingDetailDataHelper
    {
        #region 构造函数
        /// <summary>
        /// Both members are static and are called without an instance.
        /// </summary>
        protected ValidFittingDetailDataHelper()
        {
        }
        #endregion

        #region 物料
        public static bool ValidItem(ref Dictionary<string, Item> itemCodeDic, string context, out string messageTip)
        {
            bool isvalid = true;
            messageTip = string.Empty;
            if (itemCodeDic == null)
            {
                itemCodeDic = new Dictionary<string, Item>();
            }
            // A found code is fetched from ItemController once and then served from the
            // dictionary. Codes that are not found are never cached, so each row with such a code
            // queries again.
            if (!itemCodeDic.ContainsKey(context))
            {
                Item item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                if (item != null)
                {
                    itemCodeDic.Add(context, item);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isvalid = false;
                    return isvalid;
                }
            }
            return isvalid;
        }
        #endregion

        #region 配件类别
        public static bool ValidFittingType(ref Dictionary<string, Enum> fittingTypeRange, string context, out string messageTip)
        {
            bool isvalid = true;
            messageTip = string.Empty;
            // Labels are loaded from the FittingType enum only while the dictionary is empty;
            // later calls reuse them.
            if (
    fittingTypeRange.Count == 0)
            {
                fittingTypeRange = ImportExtension.GetEnumLabel(typeof(FittingType), string.Empty);
            }
            if (!fittingTypeRange.ContainsKey(context))
            {
                // Rejects a label outside the loaded set and builds the message from the known
                // entries.
                messageTip = "只能选择".L10N() + string.Join("、", fittingTypeRange);
                isvalid = false;
                return isvalid;
            }
            return isvalid;
        }
        #endregion
    }

}
