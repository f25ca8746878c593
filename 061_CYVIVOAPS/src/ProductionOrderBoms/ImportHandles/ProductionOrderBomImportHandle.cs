/*
 * Imports production order BOMs from table rows whose columns follow the order of columnNameList.
 * CreaetColumnValid registers per-column validators. Each validator reads its cell directly from
 * the DataRow and looks up the referenced order, item, main material or process segment through a
 * controller. Failures are appended to the row's message column, and found entities are cached by
 * code. ProcessBusinessDataHandle depends on those caches, so it must run after validation. It
 * saves nothing if any row carries a message; otherwise it builds one ProductionOrderBom per order
 * code and saves them all together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Resources.ProcessSegments;

namespace CYVIVO.APS.ProductionOrderBoms.ImportHandles
{
    /// <summary>
    /// 业务单据需实现的导入处理接口
    /// 一种业务单据对应一种导入类
    /// </summary>
    [Service(FallbackType = typeof(ProductionOrderBomImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ProductionOrderBomImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Controllers are resolved once when the handler is created and are used only by the
        /// validators for lookups.
        /// </summary>
        private readonly ProductOrderController _productOrderController = AppRuntime.Service.Resolve<ProductOrderController>();

        private readonly ItemController _itemController = AppRuntime.Service.Resolve<ItemController>();

        private readonly ProcessSegmentController _processSegmentController = AppRuntime.Service.Resolve<ProcessSegmentController>();

        private readonly ProductionOrderBomController _productionOrderBomController =
            AppRuntime.Service.Resolve<ProductionOrderBomController>();


        /// <summary>
        /// The header texts are ordered to match the *_Index properties below, so an index property
        /// selects both a header here and a cell in each DataRow.
        /// </summary>
        private readonly List<string> columnNameList = new List<string>
        {
            "生产订单编码", "序列", "从表物料编码", "从表物料名称", "替代料值", "主物料编码", "元件位号", "从表需求数量", "工段编码", "工段名称"
        };
        /// <summary>
        /// Caches keyed by the code read from the row are filled by the validators and read by
        /// ProcessBusinessDataHandle. A code that repeats across rows is looked up once and stored
        /// once.
        /// </summary>
        public Dictionary<string, ProductOrder> _dicProductOrder { get; set; } = new Dictionary<string, ProductOrder>();
        private Dictionary<string, Item> _dicProduct = new Dictionary<string, Item>();
        private Dictionary<string, ProductModel> _dicProductModel = new Dictionary<string, ProductModel>();
        /// <summary>
        /// Holds the "order|segment|item" keys seen so far in this import, so that a repeat within
        /// the same import can be detected.
        /// </summary>
        private Dictionary<string, string> _processSegmentItemDic { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, Item> _dicItem { get; set; } = new Dictionary<string, Item>();
        public Dictionary<string, Item> _dicMainMaterial { get; set; } = new Dictionary<string, Item>();
        public Dictionary<string, ProcessSegment> _dicProcessSegment { get; set; } = new Dictionary<string, ProcessSegment>();

        public List<string> ColumnNameList { get; set; }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Zero-based column positions shared by the header list and the DataRow indexer; the order
        /// code at 0 is also the grouping key.
        /// </summary>
        public static int productionOrderCode_Index => 0;

        public static int detailIndex_Index => 1;

        public static int itemCode_Index => 2;

        public static int itemName_Index => 3;

        public static int itemType_Index => 4;

        public static int mainMaterialCode_Index => 5;

        public static int elementNo_Index => 6;

        public static int detailRequireQty_Index => 7;

        public static int techCode_Index => 8;

        public static int techName_Index => 9;

        /// <summary>
        /// Builds the column rules and returns this so the call can be chained. The second
        /// constructor argument is false only for the main-material and segment columns, which the
        /// save step also treats as optional.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            //列校验规则定义
            ColumnValidList = new Dictionary<string, ValidColumn>();
            //生产订单编码
            ColumnValidList.Add(columnNameList[productionOrderCode_Index], new ValidColumn(ImportDataType.String, true, ValidProductionOrderCode, true));
            //从表物料编码
            ColumnValidList.Add(columnNameList[itemCode_Index], new ValidColumn(ImportDataType.String, true, ValidDetailItemCode, true));
            //主物料编码
            ColumnValidList.Add(columnNameList[mainMaterialCode_Index], new ValidColumn(ImportDataType.String, false, ValidMainMaterialCode, true));
            //工段编码
            ColumnValidList.Add(columnNameList[techCode_Index], new ValidColumn(ImportDataType.String, false, ValidProcess, true));
            //替代料值
            ColumnValidList.Add(columnNameList[itemType_Index], new ValidColumn(ImportDataType.String, true, ValidItemType, true));
            //需求数量
            ColumnValidList.Add(columnNameList[detailRequireQty_Index], new ValidColumn(ImportDataType.Numeric, true, true));

            return this;
        }
        /// <summary>
        /// 生产订单编码校验
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool ValidProductionOrderCode(object obj, out string messageTip, DataRow dr)
        {
            // The obj argument is ignored; the cell is read from dr by index instead.
            messageTip = string.Empty;
            string code = dr[productionOrderCode_Index] as string;
            if (!string.IsNullOrEmpty(code))
            {
                // The existing-BOM check runs before the order lookup, so an order that already
                // has a BOM is rejected without querying the order.
                if (_productionOrderBomController.ExistProductionOrderBom(code))
                {
                    messageTip = "已存在生产订单编码为【{0}】的生产订单BOM".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }

                var data = _productOrderController.GetProductOrderByCode(code);
                if (data == null)
                {
                    messageTip = "找不到编码为【{0}】对应的生产订单".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }

                // Many rows share one order code, so the cache is filled only on the code's first
                // valid occurrence.
                if (!_dicProductOrder.ContainsKey(code))
                {
                    _dicProductOrder.Add(code, data);
                }
            }

            return true;
        }
        private bool ValidDetailItemCode(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            string code = dr[itemCode_Index] as string;
            if (!string.IsNullOrEmpty(code))
            {
                var data = _itemController.GetItemFromCode(code);
                if (data == null)
                {
                    messageTip = "找不到编码为【{0}】对应的物料".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }

                string productOrderCode = dr[productionOrderCode_Index] as string;
                string processCode = dr[techCode_Index] as string;
                // For example, order PO1, segment S1 and item M1 give "PO1|S1|M1", and a second
                // row with the same three values is rejected. An empty segment gives "PO1||M1".
                string key = productOrderCode + "|" + processCode + "|" + code;
                if (!_processSegmentItemDic.ContainsKey(key))
                {
                    _processSegmentItemDic.Add(key, key);
                }
                else
                {
                    messageTip = "存在重复的工段【{0}】物料【{1}】的数据".L10nFormat(processCode, code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }

                // The item is cached only after the duplicate check passes, so a rejected
                // duplicate row adds nothing new.
                if (!_dicItem.ContainsKey(code))
                {
                    _dicItem.Add(code, data);
                }
            }

            return true;
        }
        private bool ValidMainMaterialCode(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            string code = dr[mainMaterialCode_Index] as string;
            if (!string.IsNullOrEmpty(code))
            {
                var data = _itemController.GetItemFromCode(code);
                if (data == null)
                {
                    messageTip = "找不到编码为【{0}】对应的物料".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }

                if (!_dicMainMaterial.ContainsKey(code))
                {
                    _dicMainMaterial.Add(code, data);
                }
            }

            return true;
        }
        private bool ValidProcess(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            string code = dr[techCode_Index] as string;
            if (!string.IsNullOrEmpty(code))
            {
                var data = _processSegmentController.GetProcessSegmentByCode(code);
                if (data == null)
                {
                    messageTip = "找不到编码为【{0}】对应的工段".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }

                if (!_dicProcessSegment.ContainsKey(code))
                {
                    _dicProcessSegment.Add(code, data);
                }
            }
            return true;
        }
        private bool ValidItemType(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Unlike the other validators, an empty value here is itself an error.
            string code = dr[itemType_Index] as string;
            if (string.IsNullOrEmpty(code))
            {
                messageTip = "替代料值不能为空".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }

            // The comparison is exact, so surrounding spaces or any other spelling fail.
            if (code != "主料" && code != "替代料")
            {
                messageTip = "替代料值只能为【主料】或【替代料】".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Drops the cached entity dictionaries. Validators or the save step called afterwards
        /// would dereference these null fields.
        /// </summary>
        public void Dispose()
        {
            if (_dicProductOrder != null)
                _dicProductOrder = null;
            if (_dicProductModel != null)
                _dicProductModel = null;
            if (_dicProduct != null)
                _dicProduct = null;
            if (_dicProcessSegment != null)
                _dicProcessSegment = null;
            if (_dicMainMaterial != null)
                _dicMainMaterial = null;
            if (_dicItem != null)
                _dicItem = null;
        }

        public virtual void ProcessBusinessDataHandle(DataRow[] drs)
        {
            //完全验证通过的行数据，才允许写入数据
            if (drs.Any())
            {
                // All or nothing: a single row with any text in its message column stops the whole
                // batch, and nothing is saved.
                if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                    return;
                //按订单编码分组
                var groupData = drs.GroupBy(m => m[0]);
                EntityList<ProductionOrderBom> entities = new EntityList<ProductionOrderBom>();
                foreach (var gro in groupData)
                {
                    //按订单编码生成主表单据,每个分组数据只有一个主表，可以减少子表数据的重复读取，一个分组只产生一份单据
                    var main = new ProductionOrderBom();
                    // The order is looked up on the first row of the group only; later rows have
                    // the same code and reuse it.
                    var i = 0;
                    ProductOrder po = new ProductOrder();
                    foreach (var item in gro)
                    {
                        if (i == 0)
                        {
                            po = _dicProductOrder[item[productionOrderCode_Index] as string];
                        }
                        main.ProductionOrder = po;
                        var detail = new ProductionOrderBomDetail();
                        // These indexer lookups assume the validators ran on the same rows and
                        // cached every code; a missing code throws KeyNotFoundException.
                        detail.Item = _dicItem[item[itemCode_Index] as string];
                        detail.MainMaterial = (item[mainMaterialCode_Index] as string).IsNotEmpty() ? _dicMainMaterial[item[mainMaterialCode_Index] as string] : null;
                        // The quantity is read as text and parsed with decimal.Parse, so "12.5"
                        // becomes 12.5m.
                        detail.DemandQty = decimal.Parse(item[detailRequireQty_Index] as string);
                        detail.ProcessSegment = (item[techCode_Index] as string).IsNotEmpty() ? _dicProcessSegment[item[techCode_Index] as string] : null;
                        // Any value other than the literal main-material text becomes an
                        // alternative material, so this depends on ValidItemType having restricted
                        // the value.
                        detail.ReplateItemType = ((string)item[itemType_Index] == "主料") ? ReplateItemType.MainMaterial : ReplateItemType.AlternativeMaterial;
                        main.ProductionOrderBomDetailList.Add(detail);
                        i++;
                    }

                    entities.Add(main);
                }

                // All BOMs built from this batch are saved in a single call.
                RepositoryFactory.Save(entities);
            }
        }

        /// <summary>
        /// 追加错误消息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Messages are concatenated with no separator, so a row that fails two checks shows
            // both texts joined. Any non-empty result marks the row as failed for
            // ProcessBusinessDataHandle.
            row[columnName] = row[columnName] + errorMsg;
        }
    }
}
