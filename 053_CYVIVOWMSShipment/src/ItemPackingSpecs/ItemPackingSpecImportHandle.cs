/*
 * Imports item packing specifications from rows with three columns in a fixed order: item code,
 * full-box quantity and carton code. CreaetColumnValid registers a validator for each column. The
 * item and carton validators look codes up through ItemController and ShippingBoxController and
 * cache the ids they find under their code. ProcessBusinessDataHandle later reads those caches to
 * build ItemPackingSpec entities and saves them all in one call, so validation has to run over the
 * rows before processing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Common.Utils;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using CYVIVO.Items;
namespace CYVIVO.WMS.Shipment.ItemPackingSpecs
{
    #region 物料包装导入
    ///itemcode	满箱数量	永久性纸箱编码

    [Service(FallbackType = typeof(ItemPackingSpecImportHandle), ServiceLifeStyle = ServiceLifeStyle.Wcf)]
    public class ItemPackingSpecImportHandle:IDisposable,IBusinessImport
    {
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
      

        /// <summary>
        /// Order matters: ColIndex returns a name's position in this list, and that position is
        /// used as the DataRow column index.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> { "物料编码", "满箱数量","纸箱编码"};
     
        /// <summary>
        /// Code-to-id caches, filled only by the validators and only for codes that were found.
        /// </summary>
        private Dictionary<string, double> dicCarton = new Dictionary<string, double>();
        private Dictionary<string, double> dicItem = new Dictionary<string, double>();
        /// <summary>
        /// Returns this so the call can be chained; calling it again replaces the earlier validator
        /// map.
        /// </summary>
        public  IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true, ValidateItem, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.Decimal, true, true));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.String, true, ValidateCarton, true));
           
            return this;
        }

        /// <summary>
        /// Afterwards both caches are null, so this instance cannot validate or process rows again.
        /// </summary>
        public void Dispose()
        {
            if (dicCarton != null)
            {
                dicCarton.Clear();
                dicCarton = null;
            }
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
        }
        private bool ValidateItem(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var key = obj.ToString();
            // A cached code is accepted without a new lookup; two rows with the same item code
            // cause one GetItem call. Codes that are not found are never cached, so every row with
            // such a code triggers its own lookup and message.
            if (!dicItem.ContainsKey(key))
            {
                var controller = AppRuntime.Service.Resolve<ItemController>();
                Item item = controller.GetItem(key);
                if (item is null)
                {

                    messageTip = "[{0}]不存在".L10nFormat(key);

                    // Appends to the row's message column instead of replacing it, so errors from
                    // several columns pile up on the same row.
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                    dicItem.Add(key, item.Id);
            }
            if (messageTip.IsNotEmpty())
                return false;
            return true;
        }

        private bool ValidateCarton(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var key = obj.ToString();
            if (!dicCarton.ContainsKey(key))
            {
                var controller = AppRuntime.Service.Resolve<ShippingBoxController>();
                var b = controller.GetCartonPackSpecification(key);
                if (b is null)
                {
                    messageTip = "[{0}]不存在".L10nFormat(key);

                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                    dicCarton.Add(key, b.Id);
            }
            if (messageTip.IsNotEmpty())
                return false;
            return true;
        }
     
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0)
                return;
            var query = from g in drs
                        select new {
                            ItemCode = g.Field<string>(ColIndex("物料编码")),
                            FullQty = g.Field<string>(ColIndex("满箱数量")),
                            CartonPackSpecificationCode = g.Field<string>(ColIndex("纸箱编码")) };
            var entities = new EntityList<ItemPackingSpec>();
            foreach (var item in query)
            {
                var model = new ItemPackingSpec();
                // Indexing the caches assumes every row passed validation; a code absent from them
                // throws KeyNotFoundException.
                model.CartonPackSpecificationId = dicCarton[item.CartonPackSpecificationCode];
                model.ItemId = dicItem[item.ItemCode];
                decimal temp;
                // If FullQty does not parse, TryParse leaves temp at 0, so the spec is saved with
                // a full quantity of 0.
                decimal.TryParse(item.FullQty, out temp);

                model.FullQty = temp;
                entities.Add(model);
            }
            RepositoryFactory.Save(entities);
        }


        /// <summary>
        /// 获取列索引
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public virtual int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 追加错误消息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        public virtual void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Concatenates onto the existing cell text with no separator; an empty cell simply
            // becomes the new message.
            row[columnName] = $"{row[columnName]}{errorMsg}";
        }

    }
    #endregion
}
