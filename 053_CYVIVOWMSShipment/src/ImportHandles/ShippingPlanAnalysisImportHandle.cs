/*
 * Checks and imports shipping plan analysis rows. Lookup validators cache customer and item IDs by
 * code, and ProcessBusinessDataHandle turns each row into a ShippingPlanAnalysis saved under one
 * number shared by the batch. Validators always return true and record problems by appending to
 * the row's message column. The batch is processed only when no row carries a message. The caches
 * filled during validation are read during processing, so both must run on the same instance, and
 * Dispose releases them.
 */
using ICSharpCode.SharpZipLib.Zip;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.Kittings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.ImportHandles
{
    [Service(FallbackType = typeof(ShippingPlanAnalysisImportHandle),ServiceLifeStyle= ServiceLifeStyle.EachDependency)]
    public class ShippingPlanAnalysisImportHandle : IDisposable, IBusinessImport
    {
        #region DataValId
        /// <summary>
        /// Item code to item ID, holding only codes that were found.
        /// </summary>
        private Dictionary<string, double> dicItem;
        /// <summary>
        /// Customer code to customer ID, holding only codes that were found.
        /// </summary>
        private Dictionary<string, double> dicCustomer;
        #endregion
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Only columns 0 to 6 get an entry; carrier and receiver columns (7 to 10) are imported as
        /// given. The extension property column is optional, the two dates are typed DateTime, and
        /// quantity is typed Decimal and also checked by VaildQty.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();

            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, true,VaildCustomer));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.String, true, VaildItem));
            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(ImportDataType.String, false, VaildItemExtProp));
            ColumnValidList.Add(ColumnNameList[4], new ValidColumn(ImportDataType.DateTime, true));
            ColumnValidList.Add(ColumnNameList[5], new ValidColumn(ImportDataType.Decimal, true, VaildQty));
            ColumnValidList.Add(ColumnNameList[6], new ValidColumn(ImportDataType.DateTime, true));
            return this;
        }

        public void Dispose()
        {
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }

            if (dicCustomer != null)
            {
                dicCustomer.Clear();
                dicCustomer = null;
            }
        }

        /// <summary>
        /// 验证数量
        /// </summary>
        /// <param name="obj">验证的值</param>
        /// <param name="messageTip">返回的错误信息</param>
        /// <param name="dr">改行数据</param>
        /// <returns>验证是否通过，True：通过，False：不通过</returns>
        private bool VaildQty(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            double qty = 0;
            // Rejects text that does not parse and values of zero or less. For example "0" and
            // "-2" fail, while "1.5" passes.
            if (!double.TryParse(obj.ToString(), out qty) || qty<=0)
            {
                messageTip = "数量不正确".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }

        /// <summary>
        /// 验证物料是否存在
        /// </summary>
        /// <param name="obj">验证的值</param>
        /// <param name="messageTip">返回的错误信息</param>
        /// <param name="dr">改行数据</param>
        /// <returns>验证是否通过，True：通过，False：不通过</returns>
        private bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicItem == null)
            {
                dicItem = new Dictionary<string, double>();
            }
            var itemCode = obj.ToString();
            // Each code is queried once; a code that was not found is not cached and is queried
            // again on a later row.
            if (!dicItem.ContainsKey(itemCode))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(itemCode);
                if (item == null)
                {
                    messageTip = "物料[{0}]不存在".L10nFormat(itemCode);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                {
                    dicItem.Add(itemCode, item.Id);
                }
            }
            return true;
        }

        /// <summary>
        /// 验证客户是否存在
        /// </summary>
        /// <param name="obj">验证的值</param>
        /// <param name="messageTip">返回的错误信息</param>
        /// <param name="dr">改行数据</param>
        /// <returns>验证是否通过，True：通过，False：不通过</returns>
        private bool VaildCustomer(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicCustomer == null)
            {
                dicCustomer = new Dictionary<string, double>();
            }
            var customerCode = obj.ToString();
            // Each code is queried once; a code that was not found is not cached and is queried
            // again on a later row.
            if (!dicCustomer.ContainsKey(customerCode))
            {
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomer(customerCode);
                if (customer == null)
                {
                    messageTip = "客户[{0}]不存在".L10nFormat(customerCode);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                {
                    dicCustomer.Add(customerCode, customer.Id);
                }
            }
            return true;
        }

        /// <summary>
        /// 验证物料扩展属性
        /// </summary>
        /// <param name="obj">验证的值</param>
        /// <param name="messageTip">返回的错误信息</param>
        /// <param name="dr">改行数据</param>
        /// <returns>验证是否通过，True：通过，False：不通过</returns>
        private bool VaildItemExtProp(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            string itemExtProp = obj.ToString();
            // An empty value is accepted, since the column is optional.
            if (itemExtProp.IsNotEmpty())
            {
                // A full-width colon is converted to an ASCII colon before checking.
                itemExtProp = itemExtProp.Replace("：", ":");
                // This is only a shape check: at least one colon, and the value may not start or
                // end with one. "a:b;c:d" passes, while ":b" and "a:" fail. Semicolons are not
                // checked here.
                if (itemExtProp.IndexOf(":") == -1 || itemExtProp.First().ToString() == ":" || itemExtProp.Last().ToString() == ":")
                {
                    messageTip = "物料扩展属性不正确，正确格式如[颜色:红;等级:A]".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            return true;
        }

        /// <summary>
        /// Skips an empty batch and any batch in which a row has a message. Each remaining row is
        /// parsed again from text and saved on its own. A parse failure throws a
        /// ValidationException that the catch turns into a message on that row.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0)
                return;
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;

            var clos = from g in drs select new
            {
                SaleNo = g.Field<string>(ColIndex("销售订单号")),
                CustomerCode = g.Field<string>(ColIndex("客户编码")),
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                ItemExtProp = g.Field<string>(ColIndex("扩展属性")),
                ShippingDatePlanDate = g.Field<string>(ColIndex("计划发货日期")),
                ShippingQty = g.Field<string>(ColIndex("计划发货数量")),
                DeliveryDate = g.Field<string>(ColIndex("计划交货日期")),
                Carrier = g.Field<string>(ColIndex("承运商")),
                ReceiveAddress = g.Field<string>(ColIndex("收货地址")),
                Receiver = g.Field<string>(ColIndex("收货人")),
                ReceivePhone = g.Field<string>(ColIndex("收货人联系电话")),
                DetailInfo = g
            };
            // The number is fetched once, so every row of this import shares it, and Priority
            // orders the rows within it.
            var no = AppRuntime.Service.Resolve<KittingController>().GetShippingPlanAnalysisNo();
            // Priority starts at 1 and rises only after a successful save. If the second of three
            // rows fails, the others are saved with priorities 1 and 2.
            int priority = 1;
            foreach (var col in clos)
            {
                try
                {
                    DateTime shippingDatePlanDate;
                    if (!DateTime.TryParse(col.ShippingDatePlanDate, out shippingDatePlanDate))
                        throw new ValidationException("计划发货日期有误".L10N());

                    ShippingPlanAnalysis shippingPlan = new ShippingPlanAnalysis();

                    shippingPlan.No = no;
                    shippingPlan.SaleNo = col.SaleNo;
                    shippingPlan.CustomerId = dicCustomer.GetValue(col.CustomerCode, 0);
                    shippingPlan.ItemId = dicItem.GetValue(col.ItemCode, 0);
                    // Full-width colons and semicolons become ASCII, and one trailing semicolon is
                    // removed, so "a：b；" is stored as "a:b".
                    string itemExtProp = col.ItemExtProp.Replace("：", ":").Replace("；", ";");
                    if (itemExtProp.IsNotEmpty() && itemExtProp.Last().ToString() == ";")
                        itemExtProp = itemExtProp.Remove(itemExtProp.Length - 1, 1);

                    shippingPlan.ItemExtPropName = itemExtProp;
                    shippingPlan.ShippingDate = shippingDatePlanDate;
                    DateTime deliveryDate;
                    if (!DateTime.TryParse(col.DeliveryDate, out deliveryDate))
                        throw new ValidationException("计划交货日期有误".L10N());
                    shippingPlan.DeliveryDate = deliveryDate;
                    decimal shippingQty = 0;
                    if (!decimal.TryParse(col.ShippingQty, out shippingQty))
                        throw new ValidationException("发货数量有误".L10N());
                    shippingPlan.ShippingQty = shippingQty;
                    shippingPlan.Carrier = col.Carrier;
                    shippingPlan.ReceiveAddress = col.ReceiveAddress;
                    shippingPlan.Receiver = col.Receiver;
                    shippingPlan.ReceivePhone = col.ReceivePhone;
                    shippingPlan.Priority = priority;

                    RepositoryFactory.Save(shippingPlan);
                    priority++;
                }
                catch (Exception e)
                {
                    // When ConnectDataDirectly is true the exception's own message is used.
                    // Otherwise the inner exception's message is used if there is one.
                    var message = AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException ?? e).Message;
                    AppendErrorMsg(col.DetailInfo, ImportDataHandle.MessageColumnName, message);
                }
            }
        }

        /// <summary>
        /// 查询列索引
        /// </summary>
        /// <param name="columnName">列名称</param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 错误信息添加到导入列中
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Concatenates onto the existing cell text, so messages from several checks pile up in
            // one cell.
            row[columnName] += errorMsg;
        }

        /// <summary>
        /// 列名序列
        /// </summary>
        public List<string> ColumnNameList
        {
            // The order sets the column positions used by ColIndex. The first seven names also key
            // ColumnValidList by index, so reordering changes which validator applies to which
            // column.
            get;
            set;
        } = new List<string>()
                {
                   "销售订单号",
                   "客户编码",
                   "物料编码",
                   "扩展属性",
                   "计划发货日期",
                   "计划发货数量",
                   "计划交货日期",
                   "承运商",
                   "收货地址",
                   "收货人",
                   "收货人联系电话"
                };
    }
}
