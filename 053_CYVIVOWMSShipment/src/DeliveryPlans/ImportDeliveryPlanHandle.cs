/*
 * Imports delivery plans from spreadsheet rows. CreaetColumnValid registers per-column checks. Two
 * of those checks, VaildSaleOrder and VaildWipResource, look up sales orders and machines by code
 * and cache them in dictionaries, and ProcessBusinessDataHandle later reads those caches.
 * Validation therefore has to run over the rows before processing. Processing creates and saves
 * one DeliveryPlan per qualifying sales order detail line, and Dispose empties the caches
 * afterwards.
 */
using CYVIVO;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.Data;
using CYVIVO.Common.ImportHelper;
using static CYVIVO.Common.ImportHelper.ImportDataHandle;
using CYVIVO.Common.NumberRules;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Services;
using CYVIVO.Resources.WipResources;
using System.IO.Compression;

namespace CYVIVO.WMS.Shipment.DeliveryPlans
{
    /// <summary>
    /// Registered as transient, so each resolve yields a new handler and the lookup caches are not
    /// shared between imports.
    /// </summary>
    [Service(FallbackType = typeof(ImportDeliveryPlanHandle), ServiceLifeStyle=ServiceLifeStyle.Transient)]
    public class ImportDeliveryPlanHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Column order matters: ColIndex returns a column's position in this list, and that
        /// position is used to read row fields.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() {"机台", "合同号", "合同号行号", "面积(m²)", "柜型/车型", "计划交货时间", "实际交货时间",
            "备注", "运编号", "提单号","助理", "储运"};

        /// <summary>
        /// Maps each column name to its check: data type, a flag that is true only for the order
        /// number, line number and area columns, an optional validator, and a final flag. Only the
        /// machine and order number columns have lookup validators. The method returns this so it
        /// can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("机台", new ValidColumn(ImportDataType.String, false, VaildWipResource, true));
            ColumnValidList.Add("合同号", new ValidColumn(ImportDataType.String, true, VaildSaleOrder, true));
            ColumnValidList.Add("合同号行号", new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add("面积(m²)", new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add("柜型/车型", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("计划交货时间", new ValidColumn(ImportDataType.DateTime, false, true));
            ColumnValidList.Add("实际交货时间", new ValidColumn(ImportDataType.DateTime, false, true));
            ColumnValidList.Add("备注", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("运编号", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("提单号", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("助理", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("储运", new ValidColumn(ImportDataType.String, false, true));
            return this;
        }
        /// <summary>
        /// Clears and releases both lookup caches; a later validation pass would rebuild them from
        /// scratch.
        /// </summary>
        public void Dispose()
        {
            if (dicSaleOrder != null)
            {
                dicSaleOrder.Clear();
                dicSaleOrder = null;
            }
            if (dicWipResource != null)
            {
                dicWipResource.Clear();
                dicWipResource = null;
            }
        }
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0) return;
            // Projects each row's cells by column position into named string fields. Nothing is
            // parsed or converted at this stage.
            var groupData = drs.Select(g => new
            {
                MachineCode = g.Field<string>(ColIndex("机台")),
                SaleOrderNo = g.Field<string>(ColIndex("合同号")),
                LineNo = g.Field<string>(ColIndex("合同号行号")),
                Qty = g.Field<string>(ColIndex("面积(m²)")),
                CabinetType = g.Field<string>(ColIndex("柜型/车型")),
                PlanDeliveryDate = g.Field<string>(ColIndex("计划交货时间")),
                ActualDeliveryDate = g.Field<string>(ColIndex("实际交货时间")),
                Remark = g.Field<string>(ColIndex("备注")),
                ShipmentNumber = g.Field<string>(ColIndex("运编号")),
                LadingBillNo = g.Field<string>(ColIndex("提单号")),
                Assistant = g.Field<string>(ColIndex("助理")),
                Transportation = g.Field<string>(ColIndex("储运")),
            });
            foreach (var item in groupData)
            {
                // Reads the sales order cached during validation; a null entry skips the row.
                var saleorder = dicSaleOrder[item.SaleOrderNo];
                if (saleorder == null) continue;
                // Keeps approved detail lines with the given line number, a fixed order category
                // and one of two fixed MRP person codes on the item.
                var saleOrderDetails = saleorder.SaleOrderDetailList.Where(p => p.LineNo== item.LineNo && p.LineState== LineState.Approved 
                && p.OrderCategory== "TAN" && (p.Item.MrpPerson== "A01" || p.Item.MrpPerson== "A02")).ToList();
                // A row whose order has no qualifying line aborts the whole loop with a
                // ValidationException naming the order. Plans already saved for earlier rows are
                // not undone here.
                if (saleOrderDetails.Count == 0)
                {
                    throw new ValidationException("销售订单:[{0}]不满足条件".L10nFormat(item.SaleOrderNo));
                }
                else
                {
                    foreach (var sod in saleOrderDetails)
                    {
                        // Each qualifying detail line becomes its own plan with a fresh id, a
                        // number from the controller, LineNo fixed at 1 and state Created. The
                        // machine and both dates are set only when their cells are non-empty.
                        var deliveryPlan = new DeliveryPlan();
                        deliveryPlan.GenerateId();
                        deliveryPlan.No = AppRuntime.Service.Resolve<DeliveryPlanController>().GetDeliveryPlanNo();
                        deliveryPlan.LineNo = 1;
                        if (item.MachineCode.IsNotEmpty())
                            deliveryPlan.MachineId = dicWipResource[item.MachineCode].Id;
                        deliveryPlan.State = PlanState.Created;
                        deliveryPlan.SaleOrderId = sod.SaleOrderId;
                        deliveryPlan.SaleOrderDetailId = sod.Id;
                        // The area column is stored as the plan quantity and is parsed as a
                        // decimal.
                        deliveryPlan.Qty =decimal.Parse(item.Qty);
                        if (item.PlanDeliveryDate.IsNotEmpty())
                            deliveryPlan.PlanDeliveryDate = DateTime.Parse(item.PlanDeliveryDate);
                        if (item.ActualDeliveryDate.IsNotEmpty())
                            deliveryPlan.ActualDeliveryDate = DateTime.Parse(item.ActualDeliveryDate);
                        deliveryPlan.Remark = item.Remark;
                        deliveryPlan.CabinetType = item.CabinetType;
                        deliveryPlan.ShipmentNumber = item.ShipmentNumber;
                        deliveryPlan.LadingBillNo = item.LadingBillNo;
                        deliveryPlan.Assistant = item.Assistant;
                        deliveryPlan.Transportation = item.Transportation;
                        deliveryPlan.Save();
                    }
                }
            }
        }
        /// <summary>
        /// 销售订单号
        /// </summary>
        private Dictionary<string, SaleOrder> dicSaleOrder { get; set; }
        private Dictionary<string, WipResource> dicWipResource { get; set; }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        #region 验证

        /// <summary>
        /// Returns true for empty codes and for codes already cached. Otherwise it looks the order
        /// up once through SaleOrderController. On a miss it appends the message to the row's
        /// message column and returns false; on a hit it caches the order, so rows repeating the
        /// same order number cost one lookup.
        /// </summary>
        private bool VaildSaleOrder(object obj, out string messageTip, System.Data.DataRow dr)
        {
            bool IsValid = true;
            if (dicSaleOrder == null)
            {
                dicSaleOrder = new Dictionary<string, SaleOrder>();
            }
            var code = obj.ToString();
            messageTip = string.Empty;
            if (!code.IsNullOrEmpty() && !dicSaleOrder.ContainsKey(code))
            {
                var entity = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderCode(code);
                if (entity == null)
                {
                    messageTip = "不存在于系统".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    IsValid = false;
                    return IsValid;
                }
                dicSaleOrder.Add(code, entity);
            }
            return IsValid;
        }

        /// <summary>
        /// Same lookup-and-cache logic as VaildSaleOrder, applied to machine codes through
        /// WipResourceController.
        /// </summary>
        private bool VaildWipResource(object obj, out string messageTip, System.Data.DataRow dr)
        {
            bool IsValid = true;
            if (dicWipResource == null)
            {
                dicWipResource = new Dictionary<string, WipResource>();
            }
            var code = obj.ToString();
            messageTip = string.Empty;
            if (!code.IsNullOrEmpty() && !dicWipResource.ContainsKey(code))
            {
                var entity = AppRuntime.Service.Resolve<WipResourceController>().GetWipResourceByCode(code);
                if (entity == null)
                {
                    messageTip = "不存在于系统".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    IsValid = false;
                    return IsValid;
                }
                dicWipResource.Add(code, entity);
            }
            return IsValid;
        }

        #endregion

        #region AppendMsg
        /// <summary>
        /// Appends to the existing cell text, so several failed checks on one row accumulate in a
        /// single message.
        /// </summary>
        private void AppendErrorMsg(System.Data.DataRow row, string columnName, string errorMsg)
        {
            row[columnName] = row[columnName] + errorMsg;
        }
        #endregion


        #region 列名--用于分组
        /// <summary>
        /// Returns -1 when the name is not in ColumnNameList.
        /// </summary>
        protected virtual int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }
        #endregion
    }
}
