/*
 * Imports production orders from spreadsheet rows. CreaetColumnValid first attaches a validator to
 * each of the twelve columns. The item, customer and BOM validators fill per-instance caches as
 * they resolve cells. ProcessBusinessDataHandle then builds one ProductOrder per row from those
 * caches rather than querying again, so it depends on validation having run over the same rows
 * with this same instance. Each row is saved in its own transaction scope, and a failure is
 * appended to that row's message column without stopping later rows. Dispose empties the item,
 * customer and BOM caches.
 */
using System;
using System.Data;
using CYVIVO.Common.ImportHelper;
using System.Collections.Generic;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Items;
using System.Linq;
using System.Globalization;
using CYVIVO.Core;
using CYVIVO.APS.Items;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Data.Transaction;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.APS.ProductionOrders.ImportProductOrder;
using CYVIVO.Data;

namespace CYVIVO.APS.ProductionOrders.ImportProductOrder
{
    [Service(FallbackType = typeof(ImportProductOrderHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportProductOrderHandle : IDisposable, IBusinessImport
    {
        #region 数据定义

        //生产订单编号
        private const string POCODE = "生产订单编号";

        /// <summary>
        /// 列明
        /// </summary>
        private List<string> columnNameList = new List<string>() {
            POCODE, "物料编码", "物料名称","数量","制程路线","优先级",  "销售订单编号", "客户名称","客户交期","工厂交期","齐料日期",  "产品BOM编码"
        };

        /// <summary>
        /// 检验列表
        /// </summary>
        public List<string> ColumnNameList { get => columnNameList; set => columnNameList = value; }

        /// <summary>
        /// 物料列表
        /// </summary>
        private Dictionary<string, Item> itemCodeDic = new Dictionary<string, Item>();

        /// <summary>
        /// 客户列表
        /// </summary>
        private Dictionary<string, Customer> customerNameDic = new Dictionary<string, Customer>();

        /// <summary>
        /// 制程路线
        /// </summary>
        private Dictionary<double, EntityList<ProcessTechRoute>> processTechRouteDic { get; set; } = new Dictionary<double, EntityList<ProcessTechRoute>>();

        /// <summary>
        /// 物料BOM
        /// </summary>
        private Dictionary<string, ProductBom> productBomCodeDic = new Dictionary<string, ProductBom>();

        #endregion
        /// <summary>
        /// 列校验检验
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建列检验对象
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Five columns carry a custom validator from this class. These validators receive the
            // whole row, which is how checks across columns, such as item name against item code,
            // are made.
            ColumnValidList = new Dictionary<string, ValidColumn>()
            {
                    {
                        POCODE, new ValidColumn(ImportDataType.String, false, 80, true)
                    },
                    {
                        "物料编码", new ValidColumn(ImportDataType.Code, true, new Validation(ValidItem), true)
                    },
                    {
                        "物料名称", new ValidColumn(ImportDataType.String, false, 80, true)
                    },
                    {
                        "数量", new ValidColumn(ImportDataType.Decimal, true, new Validation(ValidQty), true)
                    },
                    {
                        "制程路线", new ValidColumn(ImportDataType.String, false, true)
                    },
                    {
                        "优先级", new ValidColumn(ImportDataType.Decimal, false, new Validation(ValidPriority), true)
                    },
                    {
                        "销售订单编号", new ValidColumn(ImportDataType.String, false, 80, true)
                    },
                    {
                        "客户名称", new ValidColumn(ImportDataType.String, false, new Validation(ValidCustomer), true)
                    },
                    {
                        "客户交期", new ValidColumn(ImportDataType.String, true, true)
                    },
                    {
                        "工厂交期", new ValidColumn(ImportDataType.String, false, true)
                    },
                     {
                        "齐料日期", new ValidColumn(ImportDataType.String, false,  true)
                    },
                    {
                        "产品BOM编码", new ValidColumn(ImportDataType.String, false, new Validation(ValidProductBom), true)
                    }
            };
            // Returning this lets the caller chain validator setup with the import calls.
            return this;
        }

        #region 校验
        /// <summary>
        /// 校验物料编码
        /// </summary>
        /// <param name="obj">输入项</param>
        /// <param name="messageTip">消息结果</param>
        /// <returns></returns>
        private bool ValidItem(object obj, out string messageTip, DataRow dr)
        {
            // The raw cell text becomes the cache key for the item.
            var ictString = obj.ToString();
            bool val = ValidProductOrderDataHelper.ValidItem(ref itemCodeDic, ictString, out messageTip);
            if (val)
            {
                // The helper has just made sure the code is cached, so this lookup finds the item.
                Item item = GetItemCode(ictString);
                // The name cell is optional. Only a non-empty name must equal the item's Name
                // exactly.
                if (Convert.ToString(dr.ItemArray[2]) != string.Empty && item.Name != Convert.ToString(dr.ItemArray[2]))
                {
                    messageTip = "和物料名称要对应".L10N();
                    val = false;
                }

                //来源类型为自制或者委外的物料才在APS中生成生产订单
                if (item.ItemSourceType == ItemSourceType.Purch || item.ItemSourceType == null)
                {
                    // Purchased items and items with no source type are rejected. Because this
                    // check comes after the name check, its message overwrites the name message
                    // when both fail.
                    messageTip = "的来源类型必须为自制或外协".L10N();
                    val = false;
                }
            }
            return val;
        }
        /// <summary>
        /// 校验数量
        /// </summary>
        /// <param name="obj">输入项</param>
        /// <param name="messageTip">消息结果</param>
        /// <returns></returns>
        private bool ValidQty(object obj, out string messageTip, DataRow dr)
        {
            var ictString = obj.ToString();
            bool val = true;
            messageTip = string.Empty;
            if (!string.IsNullOrEmpty(ictString))
            {
                // Only strings made of digits pass: "12" matches, while "1.5", "-3" and " 12" do
                // not. An empty cell skips the check and passes.
                var reg = new System.Text.RegularExpressions.Regex("^[0-9]\\d*$");
                var valaue = reg.IsMatch(ictString);
                if (!valaue)
                {
                    messageTip = "必须是正整数".L10N();
                    val = false;
                }
            }
            return val;
        }

        /// <summary>
        /// 校验优先级
        /// </summary>
        /// <param name="obj">输入项</param>
        /// <param name="messageTip">消息结果</param>
        /// <returns></returns>
        private bool ValidPriority(object obj, out string messageTip, DataRow dr)
        {
            var ictString = obj.ToString();
            bool val = true;
            messageTip = string.Empty;
            if (!string.IsNullOrEmpty(ictString))
            {
                // Accepts 1 to 100 with no leading zero: "7", "42" and "100" pass, while "0", "07"
                // and "101" fail. An empty cell passes here and later becomes priority 100 in
                // InitPriority.
                var reg = new System.Text.RegularExpressions.Regex(@"^(1|([1-9]\d{0,1})|100)$");
                var valaue = reg.IsMatch(ictString);
                if (!valaue)
                {
                    messageTip = "只能为1-100的正整数".L10N();
                    val = false;
                }
            }
            return val;
        }
        /// <summary>
        /// 校验客户
        /// </summary>
        /// <param name="obj">输入项</param>
        /// <param name="messageTip">消息结果</param>
        /// <returns></returns>
        private bool ValidCustomer(object obj, out string messageTip, DataRow dr)
        {
            var ictString = obj.ToString();
            // Fills customerNameDic, so that GetCustomer can find the customer when the order is
            // built.
            return ValidProductOrderDataHelper.ValidCustomer(ref customerNameDic, ictString, out messageTip);
        }

        /// <summary>
        /// 校验产品BOM
        /// </summary>
        /// <param name="obj">输入项</param>
        /// <param name="messageTip">消息结果</param>
        /// <returns></returns>
        private bool ValidProductBom(object obj, out string messageTip, DataRow dr)
        {
            var ictString = obj.ToString();
            // Item2 is the product item code of the BOM. When the BOM code is already cached, the
            // helper returns the cached BOM's product code.
            var bomResult = ValidProductOrderDataHelper.ValidProductBom(ref productBomCodeDic, ictString, out messageTip);
            bool valResult = bomResult.Item1;
            string productItemCode = bomResult.Item2;
            // ItemArray[1] is the item-code column. A repeated BOM code in a later row is compared
            // with the product code of the cached BOM.
            if (valResult && productItemCode != Convert.ToString(dr.ItemArray[1]))
            {
                messageTip = "和物料编码要对应".L10N();
                valResult = false;
            }
            return valResult;
        }

        #endregion

        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
            // Clears the three lookup caches that validation filled.
            itemCodeDic.Clear();
            customerNameDic.Clear();
            productBomCodeDic.Clear();
        }

        /// <summary>
        /// 导入处理器
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // The controller is resolved once and shared by every row.
            var productOrderController = AppRuntime.Service.Resolve<ProductOrderController>();
            foreach (var dataItem in drs)
            {
                // The code is read by column position. An empty code still goes to the lookup, and
                // InitOrderNo later replaces it with a generated number.
                var orderNo = dataItem.Field<string>(ColIndex(POCODE));
                //获取出对应订单
                var productOrder = productOrderController.GetProductOrderByCode(orderNo);
                // The scope is opened per row inside the loop, so rows commit or fail one at a
                // time.
                using (var trans = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
                {
                    try
                    {
                        if (productOrder == null)
                        {
                            productOrder = InitProductOrder(dataItem);
                        }
                        else
                        {
                            // An existing order with the same code is rejected rather than
                            // updated. The exception is caught below and becomes this row's
                            // message.
                            throw new CYVIVO.Domain.Validation.ValidationException("已存在生产订单编号为{0}！".L10nFormat(productOrder.Code));
                        }
                        RepositoryFactory.Save(productOrder);
                        // Complete is reached only when building and saving the order did not
                        // throw.
                        trans.Complete();
                    }
                    catch (Exception ex)
                    {
                        // With a direct data connection the outer exception's message is used.
                        // Otherwise the inner exception's message is used, when there is one.
                        var exMessage = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                        // The new text is appended to whatever the message column already holds
                        // instead of replacing it.
                        dataItem[ImportDataHandle.MessageColumnName] = dataItem[ImportDataHandle.MessageColumnName]?.ToString() + exMessage;
                    }
                }
            }
        }


        #region 初始化生产订单
        /// <summary>
        /// 初始生产订单
        /// </summary>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        private ProductOrder InitProductOrder(DataRow dataItem)
        {
            #region Excel内容
            // Cells are read as strings by column name; Field<string> yields null for a DBNull
            // cell.
            var orderNo = dataItem.Field<string>(ColIndex("生产订单编号"));
            var itemCode = dataItem.Field<string>(ColIndex("物料编码"));
            var qty = dataItem.Field<string>(ColIndex("数量"));
            var route = dataItem.Field<string>(ColIndex("制程路线"));
            var priority = dataItem.Field<string>(ColIndex("优先级"));
            var saleOrderNo = dataItem.Field<string>(ColIndex("销售订单编号"));
            var customerName = dataItem.Field<string>(ColIndex("客户名称"));
            var requireDelivery = dataItem.Field<string>(ColIndex("客户交期"));
            var promiseDelivery = dataItem.Field<string>(ColIndex("工厂交期"));
            var rawMaterialDate = dataItem.Field<string>(ColIndex("齐料日期"));
            var productBomCode = dataItem.Field<string>(ColIndex("产品BOM编码"));
            // A blank factory delivery date takes the customer delivery date, so a row with only
            // 客户交期 filled gets the same date in both fields.
            if (string.IsNullOrWhiteSpace(promiseDelivery))
            {
                promiseDelivery = requireDelivery;
            }
            #endregion
            //获取出对应物料
            var item = GetItemCode(itemCode);
            DateTime date;

            var productOrder = new ProductOrder();
            // Keeps the row's code, or takes a newly generated number when the cell is empty.
            InitOrderNo(productOrder, orderNo);
            // The item is the one ValidItem cached; it is not fetched again here.
            productOrder.ItemId = item.Id;
            productOrder.ItemName = item.Name;
            // The quantity has already passed ValidQty as a digit string, so the parse sees only
            // digits.
            productOrder.Qty = decimal.Parse(qty);
            //校验制程路线
            var processTechRouteList = GetProcessTechRoute(item.Id);
            // The route is checked only when the item has bound routes and the cell is filled.
            // When the item has no bound routes, any route text is ignored and ProcessTechRoute
            // stays unset.
            if (processTechRouteList.Count > 0 && !string.IsNullOrEmpty(route))
            {
                // Matching is by exact Name, and the first route with that name wins.
                var processTechRoute = processTechRouteList.FirstOrDefault(p => p.Name == route);
                if (processTechRoute == null)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("制程路线[{0}]与物料[{1}]绑定的制程路线不一致！".L10nFormat(route, itemCode));
                }
                else
                {
                    productOrder.ProcessTechRoute = processTechRoute;
                }
            }
            InitPriority(productOrder, priority);
            productOrder.SaleNo = saleOrderNo;
            // A customer that is not in the cache leaves the customer fields unset instead of
            // failing the row.
            var customer = GetCustomer(customerName);
            if (customer != null)
            {
                productOrder.CustomerId = customer.Id;
                productOrder.Customer.Name = customer.Name;
            }

            // Each date first tries ValidColumn.TransferDate and then falls back to the fixed
            // format in TransferDate. When both fail, that date field is left unset.
            if (ValidColumn.TransferDate(requireDelivery, out date))
            {
                productOrder.RequireDelivery = date;
            }
            else if (TransferDate(requireDelivery, out date))
            {
                productOrder.RequireDelivery = date;
            }
            if (ValidColumn.TransferDate(promiseDelivery, out date))
            {
                productOrder.PromiseDelivery = date;
            }
            else if (TransferDate(promiseDelivery, out date))
            {
                productOrder.PromiseDelivery = date;
            }
            if (ValidColumn.TransferDate(rawMaterialDate, out date))
            {
                productOrder.RawMaterialDate = date;
            }
            else if (TransferDate(rawMaterialDate, out date))
            {
                productOrder.RawMaterialDate = date;
            }
            // A BOM code that validation did not cache leaves the order with no BOM.
            productOrder.ProductBom = GetProductBomCode(productBomCode);
            return productOrder;
        }

        #region 设置单号及优先级


        /// <summary>
        /// 初始化订单单号
        /// </summary>
        /// <param name="productOrder">生产订单</param>
        /// <param name="orderNo">订单号</param>
        private void InitOrderNo(ProductOrder productOrder, string orderNo)
        {
            // An empty code is replaced by the next number from GetProductOrderNo.
            if (orderNo.IsNullOrEmpty())
            {
                var productOrderController = AppRuntime.Service.Resolve<ProductOrderController>();
                productOrder.Code = productOrderController.GetProductOrderNo();
            }
            else
                productOrder.Code = orderNo;
        }


        /// <summary>
        /// 初始化生产订单优先等级
        /// </summary>
        /// <param name="productOrder">生产订单</param>
        /// <param name="priority">优先等级</param>
        private void InitPriority(ProductOrder productOrder, string priority)
        {
            // An empty priority defaults to 100. Otherwise the text checked by ValidPriority is
            // parsed, so "42" becomes 42.
            if (priority.IsNullOrEmpty())
                productOrder.Priority = 100;
            else productOrder.Priority = int.Parse(priority);
        }

        #endregion
        #endregion
        #region 关联产品
        /// <summary>
        /// 获取物料编码
        /// </summary>
        /// <param name="key">物料编码</param>
        /// <returns>物料实体</returns>
        private Item GetItemCode(string key)
        {
            // Returns null for a code that the validator never cached.
            if (itemCodeDic.ContainsKey(key)) return itemCodeDic[key];
            else return null;
        }

        /// <summary>
        /// 根据客户名称获取客户
        /// </summary>
        /// <param name="key">客户名称</param>
        /// <returns>客户实体</returns>
        private Customer GetCustomer(string key)
        {
            // Returns null for a name that the validator did not find.
            if (customerNameDic.ContainsKey(key)) return customerNameDic[key];
            else return null;
        }

        /// <summary>
        /// 获取制程路线
        /// </summary>
        /// <param name="itemId">物料值</param>
        /// <returns>物料实体</returns>
        private EntityList<ProcessTechRoute> GetProcessTechRoute(double itemId)
        {
            EntityList<ProcessTechRoute> processTechRouteList = null;
            // Routes are fetched once per item id. The result is cached even when it is an empty
            // list, so later rows with the same item reuse it.
            if (!processTechRouteDic.TryGetValue(itemId, out processTechRouteList))
            {
                processTechRouteList = AppRuntime.Service.Resolve<ItemPlanExController>().GetProcessTechRoute(itemId);
                processTechRouteDic.Add(itemId, processTechRouteList);
            }
            return processTechRouteList;
        }

        /// <summary>
        /// 根据产品bom编码获取产品BOM
        /// </summary>
        /// <param name="key">BOM编码</param>
        /// <returns>产品BOM实体</returns>
        private ProductBom GetProductBomCode(string key)
        {
            if (productBomCodeDic.ContainsKey(key))
                return productBomCodeDic[key];
            else
                return null;
        }
        #endregion
        #region 辅助工具

        /// <summary>
        /// 根据列名获取列索引
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // IndexOf returns -1 for a name that is not in columnNameList.
            return columnNameList.IndexOf(columnName);
        }
        /// <summary>
        /// 转换日期格式
        /// </summary>
        /// <param name="tdate"></param>
        /// <param name="outdate"></param>
        /// <returns></returns>
        private bool TransferDate(string tdate, out DateTime outdate)
        {
            // Day, month number, a literal 月 and a four-digit year, parsed with the invariant
            // culture. For example, "05-7月-2022" becomes 5 July 2022 and "05-12月-2022" becomes 5
            // December 2022.
            var formats = new string[] { "dd-M月-yyyy" };
            var date = DateTime.TryParseExact(tdate, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out outdate);
            return date;
        }
        #endregion
    }
}
