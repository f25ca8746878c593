/*
 * Imports inspection-free records from spreadsheet rows, and is registered as a singleton service.
 * CreaetColumnValid builds a validator for each of the four columns. The supplier and item
 * validators look up each code and cache the code-to-id mapping in two dictionaries.
 * ProcessBusinessDataHandle then reads each row and takes the ids only from those caches. It
 * updates the existing record for the pair or creates one, and saves it. The caches live on the
 * singleton for its whole life and are locked on each access. A row can only be saved after the
 * validators have cached its codes; otherwise it gets a "does not exist" error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Services;
namespace CYVIVO.QMS.InspectionFreeLists
{
    [CYVIVO.Services.Service(FallbackType = typeof(InspectionFreeListImportHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class InspectionFreeListImportHandle : IBusinessImport
    {
        /// <summary>
        /// The order matters: ColIndex gives a name's position in this list, and that position is
        /// used as the DataRow column index. For example, "物料编码" is at index 1, so the item code is
        /// read from column 1.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "供应商编码",
            "物料编码",
            "生效时间",
            "失效时间"
        };

        private const string EMPTY_FORMAT = "{0}为空";
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Code-to-id caches filled by ValidSupplier and ValidItemCode and read by
        /// ProcessBusinessDataHandle. A failed code is never stored, so it is looked up again each
        /// time it appears.
        /// </summary>
        Dictionary<string, double> supplierCodeDic = new Dictionary<string, double>();
        Dictionary<string, double> itemCodeDic = new Dictionary<string, double>();

        /// <summary>
        /// 创建列校验器
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // All four columns are declared as strings. The date columns are checked by their own
            // validators with DateTime.TryParse.
            ColumnValidList.Add("供应商编码", new ValidColumn(ImportDataType.String, false, ValidSupplier, true));
            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.String, false, ValidItemCode, true));
            ColumnValidList.Add("生效时间", new ValidColumn(ImportDataType.String, false, VaildEffectiveStartTime, true));
            ColumnValidList.Add("失效时间", new ValidColumn(ImportDataType.String, false, VaildEffectiveEndTime, true));
            return this;
        }

        /// <summary>
        /// 供应商
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidSupplier(object obj, out string messageTip, DataRow dr)
        {
            bool success = true ;
            messageTip = string.Empty;
            // An empty cell passes here. It adds no cache entry, so the row later fails in
            // ProcessBusinessDataHandle with "supplier does not exist".
            if (obj == null || string.IsNullOrEmpty(obj.ToString())) return success;
            string code = obj.ToString();
            // The lock spans both the check and the Add. Two threads validating the same code
            // therefore cannot both add it, and Dictionary.Add throws on a duplicate key.
            lock (supplierCodeDic)
            if (!supplierCodeDic.ContainsKey(code))
            {
                // Only codes not already cached reach the controller. A cached code returns true
                // right away.
                Supplier supplier = AppRuntime.Service.Resolve<SupplierController>().GetSupplierFromCode(code);
                if (supplier != null)
                {
                    supplierCodeDic.Add(code, supplier.Id);
                }else
                {
                    messageTip = "供应商[{0}]不存在于系统".L10nFormat(code);
                    success = false;
                } 
            }
            return success;
        }

        /// <summary>
        /// 物料
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidItemCode(object obj, out string messageTip, DataRow dr)
        {
            bool success = true ; 
            messageTip = string.Empty;
            // Same cache-or-look-up steps as ValidSupplier, here for item codes against
            // ItemController.
            if (obj == null || string.IsNullOrEmpty(obj.ToString())) return success;
            string code = obj.ToString();
            lock (itemCodeDic)
            if (!itemCodeDic.ContainsKey(code))
            {
                Item item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(code);
                if (item != null)
                    itemCodeDic.Add(code, item.Id);
                else
                { 
                    messageTip = "物料[{0}]不存在于系统".L10nFormat(code);
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Always returns true, so a bad date does not block the row here. The error is both handed
        /// back in messageTip and appended directly to the row's message column.
        /// </summary>
        private bool VaildEffectiveStartTime(object obj, out string messageTip, DataRow dr)
        {
            messageTip = VaildDataFormat(obj, dr, "生效时间");
            return true;
        }

        private bool VaildEffectiveEndTime(object obj, out string messageTip, DataRow dr)
        {
            messageTip = VaildDataFormat(obj, dr, "失效时间");
            return true;
        }

        private string VaildDataFormat(object obj, DataRow dr, string title)
        {
            DateTime _output;
            string msg = string.Empty;
            // TryParse uses the current culture, so it accepts more layouts than the yyyy-MM-dd
            // named in the message.
            if (!DateTime.TryParse(obj.ToString(), out _output))
            {
                msg = title + "时间格式错误,格式要求(yyyy-MM-dd)!当前值[" + obj?.ToString() + "]。".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, msg);
            }
            return msg;
        }

        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // The operands are object and string, so += concatenates them as strings. A null or
            // DBNull cell turns into an empty string, and repeated messages for the same row are
            // joined with no separator.
            row[columnName] += errorMsg;
        }

        /// <summary>
        /// 处理业务数据，失败则输出错误信息
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Reads the four fields by position, using the order in ColumnNameList.
            var groupList = drs.Select(g => new
            {
                SupplierCode = g.Field<string>(ColIndex(ColumnNameList[0])),
                ItemCode = g.Field<string>(ColIndex(ColumnNameList[1])),
                EffectiveStartTime = g.Field<string>(ColIndex(ColumnNameList[2])),
                EffectiveEndTime = g.Field<string>(ColIndex(ColumnNameList[3]))
            });
            Dictionary<string, string> duplicateRecord = new Dictionary<string, string>();

            var list = groupList.ToList();
            // The list keeps the order of drs, so index i also points at the source row when an
            // error is written.
            for (int i = 0; i < list.Count; i++)
            {
                // Each row has its own try, so one failed row does not stop the rows after it.
                try
                {
                    var changeInfo = list[i];
                     
                    double? supplierId = null;
                    lock (supplierCodeDic)
                    if (supplierCodeDic != null && !string.IsNullOrEmpty(changeInfo.SupplierCode) && supplierCodeDic.ContainsKey(changeInfo.SupplierCode))
                    {
                        supplierId = supplierCodeDic[changeInfo.SupplierCode];
                    }
                    // Ids come only from the cache that ValidSupplier filled. A missing code, or
                    // an id of zero or below, raises a validation error that is recorded on this
                    // row.
                    if (supplierId is null || supplierId <= 0) throw new ValidationException("供应商不存在".L10N());
                    
                    double? itemid = null;
                    lock (itemCodeDic)
                    if (itemCodeDic != null && !string.IsNullOrEmpty(changeInfo.ItemCode) && itemCodeDic.ContainsKey(changeInfo.ItemCode))
                    {
                        itemid = itemCodeDic[changeInfo.ItemCode];
                    }
                    if (itemid is null || itemid <= 0) throw new ValidationException("物料不存在".L10N());
                     
                    InspectionFreeListController controller = AppRuntime.Service.Resolve<InspectionFreeListController>();
                    // Update or insert: an existing record for the pair is overwritten, and a new
                    // one gets its id before saving. This keeps the item and supplier pair unique,
                    // as the duplicate rule requires.
                    InspectionFreeList entity =  controller.GetInspectionFreeList(supplierId.Value, itemid.Value);
                    if (entity == null)
                    {
                        entity = new InspectionFreeList();
                        entity.GenerateId();
                    }
                     entity.SupplierId = supplierId.Value;
                    entity.ItemId = itemid.Value;
                    // An unparsable date makes Convert.ToDateTime throw. The catch below records
                    // that error on the row instead.
                    entity.EffectiveStartTime = Convert.ToDateTime(changeInfo.EffectiveStartTime);
                    entity.EffectiveEndTime = Convert.ToDateTime(changeInfo.EffectiveEndTime);
                    // Each row is saved on its own, so rows saved earlier stay saved if a later
                    // row fails.
                    RepositoryFactory.Save(entity);

                }
                catch (Exception e)
                {
                    // With ConnectDataDirectly the outer message is used. Otherwise the inner
                    // exception's message is used when there is one, and the outer message when
                    // there is not.
                    string msg = AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException?.Message ?? e.Message);
                    AppendErrorMsg(drs[i], ImportDataHandle.MessageColumnName, msg);
                } 
            }
        }

        private int ColIndex(string columnName)
        {
            // Returns -1 when the name is absent from ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }
    }
}
