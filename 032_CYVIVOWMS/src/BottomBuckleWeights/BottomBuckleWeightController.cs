/*
 * Imports base-fabric auxiliary weight settings from sheet rows and provides the lookups that
 * import needs. The controller finds an item by code, lists all suppliers, and finds an existing
 * setting by item id. The import handler declares a validator for each of the nine columns in
 * CreaetColumnValid. The supplier and assist-type validators fill per-instance caches that
 * ProcessBusinessDataHandle later reads, so processing depends on validation having run on the
 * same handler. Processing groups the rows, creates or updates one setting per group, saves each
 * in its own WMS transaction, and writes failures onto the rows' message column.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Common.ImportHelper;
using System;
using System.Linq;
using System.Data;
using CYVIVO.Common;
using System.Collections.Generic;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Core.Lib.Extent;



using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages;
using Newtonsoft.Json;

using System.Data.SqlClient;


namespace CYVIVO.WMS.BottomBuckleWeights
{
    /// <summary>
    /// 底布辅材扣重配置 控制器
    /// </summary>
    public class BottomBuckleWeightController : DomainController
    {

#region 特殊方法

        /// <summary>
        /// 获取物料
        /// </summary>
        /// <param name="code">物料编码</param>
        /// <returns></returns>
        public virtual CYVIVO.Items.Item GetItem(string code)
        {
            // Matches Code exactly and fetches a one-row page with view properties eager-loaded.
            // It returns null when no item has that code.
            var command = this.Query<CYVIVO.Items.Item>();
            var findFirst = command.Where(p=>p.Code == code).ToList(new PagingInfo(1, 1), new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            return findFirst;
        }

        /// <summary>
        /// 获取供应商列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.CSM.Suppliers.Supplier> GetSupplierList()
        {
            // Loads every supplier with no filter; the importer caches this list instead of
            // querying per row.
            var command = this.Query<CYVIVO.CSM.Suppliers.Supplier>();
            var findFirst = command.ToList();
            return findFirst;
        }

        /// <summary>
        /// 通过物料ID获取底布辅材信息
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public virtual BottomBuckleWeight GetBottomBuckle(double Id)
        {
            var command = this.Query<BottomBuckleWeight>();
            // ItemId is unique under the entity's NotDuplicateRule, so at most one match is
            // expected; null means the item has no setting yet.
            var findFirst = command.Where(p => p.ItemId == Id).ToList(new PagingInfo(1, 1), new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            return findFirst;
        }


#endregion 特殊方法

    }    //controller结束


    /// <summary>
    /// 底布辅材扣重配置导入
    /// </summary>
    [Service(ServiceLifeStyle = ServiceLifeStyle.Transient, FallbackType = typeof(ImportBottomBuckleHandle))]
    public class ImportBottomBuckleHandle : IBusinessImport
    {
        #region 讯息定义

        /// <summary>
        /// 为空时返回的message的格式
        /// </summary>
        private const string EMPTY_FORMAT = @"{0}为空";

        #endregion


        #region 验证方法

        /// <summary>
        /// 必填验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidRequire(object obj, out string messageTip, DataRow dr)
        {
            // messageTip is always left empty and the return value is always true; an empty value
            // is reported only by the exception.
            messageTip = string.Empty;
            //如果传过来的值为空,抛出异常
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                // The placeholder in EMPTY_FORMAT is filled with the literal text obj, not with a
                // column name.
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            return true;

        }

        /// <summary>
        /// 物料编码验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidItemCode(object obj, out string messageTip, DataRow dr)
        {
            var flag = true;
            messageTip = string.Empty;
            //如果传过来的值为空,返回false
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                messageTip = "物料编码不可为空".L10N();
                return false;
            }
            var context = obj.ToString();

            //获取物料编码
            var itemCodeQuery = AppRuntime.Service.Resolve<BottomBuckleWeightController>().GetItem(context);
            // Each row costs one item query; an unknown code sets the tip and returns false
            // instead of throwing.
            if (itemCodeQuery == null)
            {
                messageTip = "不存在于系统".L10N();
                flag = false;
            }
            return flag;


        }

        /// <summary>
        /// 供应商编码验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidSupplierCode(object obj, out string messageTip, DataRow dr)
        {

            var flag = true;
            messageTip = string.Empty;
            //如果传过来的值为空,返回false
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                messageTip = "物料编码不可为空".L10N();
                return false;
            }
            // The supplier cache is loaded on the first call that finds it empty and is reused for
            // later rows and by ProcessBusinessDataHandle. If the supplier table is empty, every
            // call reloads it.
            var context = obj.ToString();
            //获取供应商列表
            if (SupplierList == null || SupplierList.Count == 0)
            { SupplierList = AppRuntime.Service.Resolve<BottomBuckleWeightController>().GetSupplierList(); }

            // Uses an exact, case-sensitive code match against the cached list.
            var supplierQuery = SupplierList.FirstOrDefault(p => p.Code == context);
            if (supplierQuery == null)
            {
                messageTip = "不存在于系统".L10N();
                flag = false;
            }
            return flag;


        }

        /// <summary>
        /// Null throws. Any other value, including an empty string, is checked against the
        /// assist-type labels, and that check also fills dicAssistType for processing.
        /// </summary>
        public bool ValidAssistType(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null)
            {
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            //验证枚举选项是否存在
            return ValidEnum<AssistTypeEnum>(dicAssistType, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 枚举有效性验证
        /// </summary>
        /// <param name="checkTagRange">外部的枚举集合</param>
        /// <param name="context">待验证的值</param>
        /// <param name="messageTip">验证失败时的提示</param>
        /// <returns></returns>
        public static bool ValidEnum<T>(Dictionary<string, Enum> checkTagRange, string context, out string messageTip)
        {
            var flag = true;

            //如果为空则取默认的数据
            if (!checkTagRange.Any())
            {
                // The passed dictionary is filled in place, so the caller's dictionary keeps these
                // key/value pairs for later calls and lookups.
                var valueRange = ImportExtension.GetEnumLabel(typeof(T), string.Empty);
                //验证
                if (valueRange.Any())
                {
                    valueRange.ForEach(item => checkTagRange.Add(item.Key, item.Value));
                }
            }
            messageTip = string.Empty;
            // A dictionary that is still empty after loading means T yielded no labels; this is
            // raised as an exception, not as a row message.
            if (checkTagRange.Count == 0) { throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat("checkTagRange")); }
            // Keys must match exactly. For example, with keys A and B, the value C fails with the
            // tip 只能选择A、B.
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                flag = false;
            }
            return flag;

        }
        #endregion 验证方法

        /// <summary>
        /// 用于缓存的供应商列表
        /// </summary>
        private EntityList<Supplier> SupplierList { get; set; } = new EntityList<Supplier>();

        #region 辅料大类
        /// <summary>
        /// 辅料大类字典
        /// </summary>
        private Dictionary<string, Enum> dicAssistType { get; set; } = new Dictionary<string, Enum>();
        #endregion

        /// <summary>
        /// 标题行
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() {
            "物料编码", "规格型号", "单位", "供应商编码","辅料大类",
            "标准重量", "最大值", "最小值", "备注" };

        //验证列
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// 生成列验证
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Rebuilt on each call, so calling again does not hit duplicate-key errors from Add.
            ColumnValidList = new Dictionary<string, ValidColumn>();

            // Keys must match entries in ColumnNameList. All columns are read as strings (S), and
            // every one except 备注 is required.
            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.S, true, ValidItemCode));
            ColumnValidList.Add("规格型号", new ValidColumn(ImportDataType.S, true, ValidRequire));
            ColumnValidList.Add("单位", new ValidColumn(ImportDataType.S, true, ValidRequire));
            ColumnValidList.Add("供应商编码", new ValidColumn(ImportDataType.S, true, ValidSupplierCode));
            ColumnValidList.Add("辅料大类", new ValidColumn(ImportDataType.S, true, ValidAssistType));
            // The three weight columns are checked only for non-empty text here; numeric parsing
            // happens in ProcessBusinessDataHandle.
            ColumnValidList.Add("标准重量", new ValidColumn(ImportDataType.S, true, ValidRequire));
            ColumnValidList.Add("最大值", new ValidColumn(ImportDataType.S, true, ValidRequire));
            ColumnValidList.Add("最小值", new ValidColumn(ImportDataType.S, true, ValidRequire));
            // 备注 is optional and passes 500 as its third argument, the same figure as the Remark
            // column length.
            ColumnValidList.Add("备注", new ValidColumn(ImportDataType.S, false, 500));
            // Returning the handler itself lets the caller chain the next call.
            return this;
        }

        /// <summary>
        /// 业务验证
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            //按表头进行分组，相当于一张单据一组

            var groups = drs.GroupBy(g => new
            {
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                SpecificationModel = g.Field<string>(ColIndex("规格型号")),
                Unit = g.Field<string>(ColIndex("单位")),
                SupplierCode = g.Field<string>(ColIndex("供应商编码")),
                AssistType = g.Field<string>(ColIndex("辅料大类")),
                StandWeight = g.Field<string>(ColIndex("标准重量")),
                MaxValue = g.Field<string>(ColIndex("最大值")),
                MinValue = g.Field<string>(ColIndex("最小值")),
                Remark = g.Field<string>(ColIndex("备注"))
            }).Select(inst => new { inst.Key.ItemCode, inst.Key.SpecificationModel, inst.Key.Unit, inst.Key.SupplierCode, inst.Key.AssistType, inst.Key.StandWeight,inst.Key.MaxValue,inst.Key.MinValue
,inst.Key.Remark, DetailInfo = inst });

            // The groups above key on all nine cells, which are read by position through ColIndex.
            // Only fully identical rows merge into one save; rows for the same item code that
            // differ anywhere form separate groups, and each is applied to the same record in
            // turn.
            var controller = AppRuntime.Service.Resolve<BottomBuckleWeightController>();
            foreach (var mainDataItem in groups)
            {
                //查询物料ID是否存在
                var item = AppRuntime.Service.Resolve<BottomBuckleWeightController>().GetItem(mainDataItem.ItemCode);
                // An unknown item throws out of the loop, so later groups are not processed, while
                // earlier groups are already saved in their own transactions.
                if (item == null)
                {
                    throw new ValidationException("物料编码:[{0}]不存在".L10nFormat(mainDataItem.ItemCode));
                }
                //判断物料是否有底布辅材关系对象，没有则新增
                var tmpBottomBuckle = controller.GetBottomBuckle(item.Id);
                // With no existing setting, a new one gets its id generated here and is linked to
                // the item; otherwise the stored record is overwritten field by field.
                if (tmpBottomBuckle == null) {
                    tmpBottomBuckle = new BottomBuckleWeight();
                    tmpBottomBuckle.GenerateId();
                    tmpBottomBuckle.ItemId = item.Id;
                }
                tmpBottomBuckle.SpecificationModel = mainDataItem.SpecificationModel;
                tmpBottomBuckle.Unit = mainDataItem.Unit;
                // The supplier is optional: a blank code leaves the reference as it was, and a
                // code not found in the cache is ignored without a message.
                if (!mainDataItem.SupplierCode.IsNullOrEmpty())
                {
                    // Reads the cache filled by ValidSupplierCode; if that validator never ran on
                    // this instance, the list is empty and no supplier is set.
                    var supplier = SupplierList.FirstOrDefault(p => p.Code == mainDataItem.SupplierCode);
                    if (supplier != null)
                    {
                        tmpBottomBuckle.Supplier = supplier;
                    }
                }
                // Relies on dicAssistType having been filled during validation. An empty or
                // unknown label throws and stops all remaining groups.
                if (dicAssistType !=null && !mainDataItem.AssistType.IsNullOrEmpty() && dicAssistType.ContainsKey(mainDataItem.AssistType))
                {
                    // The Enum value stored with the label is cast back to AssistTypeEnum?.
                    tmpBottomBuckle.AssistType = (AssistTypeEnum?)dicAssistType[mainDataItem.AssistType];
                }
                else { throw new ValidationException("辅料大类:[{0}]不存在".L10nFormat(mainDataItem.AssistType)); }
                // Unparsable text is reported on the group's rows and the record is not saved.
                var standWeight = mainDataItem.StandWeight.ToNullDecimal();
                var maxValue = mainDataItem.MaxValue.ToNullDecimal();
                var minValue = mainDataItem.MinValue.ToNullDecimal();
                // If any one of the three fails to parse, the group is skipped. For example,
                // StandWeight 10, MaxValue 12 and MinValue abc give a null minValue.
                if (standWeight == null || maxValue == null || minValue == null)
                {
                    mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, "标准重量、最大值、最小值必须为数字".L10N());
                    continue;
                }
                tmpBottomBuckle.StandWeight = standWeight;
                tmpBottomBuckle.MaxValue = maxValue;
                tmpBottomBuckle.MinValue = minValue;
                tmpBottomBuckle.Remark = mainDataItem.Remark;

                // Save errors are caught per group, so one failing record does not stop the rest.
                try
                {
                    // Each group gets its own transaction on the WMS database. Complete runs only
                    // after Save returns, so an exception skips it and that save is not committed.
                    using (SingleTransactionScope Ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
                    {
                        RepositoryFactory.Save(tmpBottomBuckle);
                        Ts.Complete();
                    }
                }
                catch (Exception ex)
                {
                    // Prefers the inner exception's message when there is one, and appends it to
                    // every row in the group.
                    string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, msg);
                }
            }
        }

        /// <summary>
        /// 返回列Index
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // A column's position in ColumnNameList is used as the DataRow column index, so the
            // sheet must follow that order; for example, 辅料大类 maps to 4, and a name not in the
            // list gives -1.
            return ColumnNameList.IndexOf(columnName);
        }
    }   //后台业务处理Handler
}
