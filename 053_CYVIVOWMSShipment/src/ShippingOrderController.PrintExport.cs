/*
 * Helpers for shipping orders that do several jobs: freeze move tasks, build inventory collect
 * data for picking or pick-cancel, read print and cancel configs, load assign and serial-number
 * rows for printing, run a batch inventory adjustment, and export order lines and assignments.
 * Services come from AppRuntime.Service and configs from ConfigService, and nothing is kept on the
 * controller between calls. The two exports share one path: criteria go to ShippingOrderService
 * for orders, their Ids fetch the child rows, and each row fills a DataTable whose column
 * positions must match the header array index for index.
 */
using ICSharpCode.SharpZipLib.Zip;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Query;
using CYVIVO.RBAC.Query;
using CYVIVO.DataSync;
using CYVIVO.Inventory.Task;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Models;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Enums;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.LogEvent;
using CYVIVO.Packages;
using CYVIVO.Resources;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.WMS.Shipment.Shipment.Configs;
using MoveTaskState = CYVIVO.Inventory.Task.TaskState;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运订单控制器
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {

        private void FrozenConfirmTaskk(Dictionary<ShippingOrder, List<double>> soAllNotAssignlIdDic)
        {
            // One TaskController is resolved and reused for every order in the dictionary. An
            // empty dictionary makes no FrozenTask call.
            var taskCtrl = AppRuntime.Service.Resolve<TaskController>();
            foreach (var item in soAllNotAssignlIdDic.Keys)
            {
                // Each order gets its own call with its own id list and order type. The callback
                // adds a WaitConfirm state condition to whatever query FrozenTask builds.
                taskCtrl.FrozenTask(item.OrderType, soAllNotAssignlIdDic[item],
                    query => { query.Where(p => p.State == MoveTaskState.WaitConfirm); });
            }
        }
        /// <summary>
        /// 【模型化】
        /// </summary>
        public virtual InvCollectData AddSoCollectData(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, ShippingOrderAssign shippingOrderAssign, int type, string empCode)
        {

            // Source and target are the same location, LPN and onhand state, so the transaction
            // changes quantity in place and moves nothing. Type 0 is the cancel path, and every
            // other value is the pick path. With AssignQty 5, type 0 gives Qty 5 under
            // SoPickingCancel, and type 1 gives Qty -5 under PickingLocation.
            StockTrans stockTrans = new StockTrans();
            stockTrans.FromLocationId = shippingOrderAssign.SourceStorageLocationId;
            stockTrans.FromLpn = shippingOrderAssign.Lpn;
            // LotLpnOnhand is dereferenced without a null check, so the assign must arrive with
            // its onhand row present.
            stockTrans.FromOnhandState = shippingOrderAssign.LotLpnOnhand.State;
            stockTrans.ToLocationId = shippingOrderAssign.SourceStorageLocationId;
            stockTrans.ToLpn = shippingOrderAssign.Lpn;
            stockTrans.ToOnhandState = shippingOrderAssign.LotLpnOnhand.State;
            stockTrans.Qty = type == 0 ? shippingOrderAssign.AssignQty : -shippingOrderAssign.AssignQty;
            InvTransactionData baseTransactionData = new InvTransactionData();

            // Shipper, bill number, ids and source keys come from the order and its detail line,
            // so the transaction record can be traced back to both.
            baseTransactionData.StorerCode = shippingOrder.ShipperCode;
            baseTransactionData.BillNo = shippingOrder.No;
            baseTransactionData.BillId = shippingOrder.Id;
            baseTransactionData.BillDetailNo = shippingOrderDetail.LineNo;
            baseTransactionData.BillDetailId = shippingOrderDetail.Id;
            baseTransactionData.EmployeeNo = empCode;
            baseTransactionData.Remark = shippingOrderAssign.Remark;
            baseTransactionData.SourceBillId = shippingOrder.SourceKey;
            baseTransactionData.SourceBillDtlId = shippingOrderDetail.SourceKey;
            baseTransactionData.OrderType = shippingOrder.OrderType;
            // The same type switch as the quantity sign picks the transaction type, so the two
            // always agree.
            baseTransactionData.TransactionType = type == 0 ? TransactionType.SoPickingCancel : TransactionType.PickingLocation;
            baseTransactionData.TransactionId = shippingOrder.TransactionId;
            baseTransactionData.SupplierId = shippingOrder.SupplierId;
            baseTransactionData.CustomerId = shippingOrder.CustomerId;
            baseTransactionData.EnterpriseId = shippingOrder.EnterpriseId;
            // 项目号与任务号自动带值问题，加上后外协发运出库不需要维护
            baseTransactionData.ProjectNo = shippingOrderAssign.LotLpnOnhandProjectNo;
            baseTransactionData.TaskNo = shippingOrderAssign.LotLpnOnhandTaskNo;

            // Only purchase-return shipping orders carry the purchase quantity, purchase unit and
            // conversion figure. Other order types leave these unset.
            if (shippingOrder.OrderType == OrderType.PORtnShippingOrder)
            {
                baseTransactionData.PurchaseQty = shippingOrderDetail.PurchaseShippingQty;
                baseTransactionData.PurchaseUnit = shippingOrderDetail.PurchaseUnit;
                baseTransactionData.ConvertFigre = shippingOrderDetail.ConvertFigre;
            }

            InvCollectData collectData = new InvCollectData();
            collectData.item = shippingOrderAssign.Item;
            collectData.lot = shippingOrderAssign.Lot;
            collectData.stockTrans = stockTrans;
            collectData.baseTransactionData = baseTransactionData as BaseTransactionData;
            // 根据单据类型默认检查对应状态的库存来进行处理
            collectData.isValidateState = AppRuntime.Service.Resolve<ShippingOrderService>().IsValidateState(shippingOrder);
            collectData.BusinessType = BusinessType.Outbound;
            collectData.ItemExtProp = shippingOrderDetail.ItemExtProp;
            collectData.ItemExtPropName = shippingOrderDetail.ItemExtPropName;
            collectData.IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp;
            // Only the cancel path sets IsUpdatePile to false. The pick path keeps whatever
            // default InvCollectData has.
            if (type == 0)
            {
                // 默认不更新码盘
                collectData.IsUpdatePile = false;
            }
            return collectData;
        }

        /// <summary>
        /// 是否预配满足分配
        /// </summary>
        /// <returns></returns>
        public virtual bool GetIsAllotAppoint()
        {
            // The flag is read from the cancel-shipping config for ShippingOrder. It is false when
            // no config is returned.
            var cancelShipConfig = ConfigService.GetConfig(new CancelShippingConfig(), typeof(ShippingOrder));
            return cancelShipConfig == null ? false : cancelShipConfig.IsAllotAppoint;
        }

        /// <summary>
        /// 通过名称获取实体查询名称
        /// </summary>
        public virtual EntityQuery GetEntityQueryByName(string moduleKey,string defaultName,double empId)
        {
           // Only personal queries created by the given employee match, by both name and module
           // key. The first match is returned, or null when there is none.
           var entityQuery =  this.Query<EntityQuery>().Where(p => p.Name == defaultName && p.ModuleKey == moduleKey && p.ShareType == QueryShareType.OnlyPersonal && p.CreateBy == empId).FirstOrDefault();
           return entityQuery;
        }

        /// <summary>
        /// 获取供应商退货通知单明细
        /// </summary>
        /// <param name="dtlIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<SupplierReturnSODetail> GetSupplierReturnSODetailList(List<double> dtlIds, EagerLoadOptions elo)
        {
            // Details are loaded with the caller's eager-load options, so related data depends on
            // what elo requests.
            return this.Query<SupplierReturnSODetail>().Where(p => dtlIds.Contains(p.Id)).ToList(eagerLoadOptions: elo);
        }


        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssigns(List<double> soDtlIds)
        {
            // A Contains filter is built on ShippingOrderDetailId from the given ids.
            var exp = ExpressionEx.CreateContainsExpression<ShippingOrderAssign>(soDtlIds, "x", "ShippingOrderDetailId");

            // When no expression comes back, an empty list is returned and no query runs.
            if (exp == null) return new EntityList<ShippingOrderAssign>();
            //由于批次有清空的可能，故仅支持关联查询扩展属性，不支持关联查询批次对象
            return this.Query<ShippingOrderAssign>().Where(exp).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取发运订单分配打印模板
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetSaleOutAssignPrintTemplate()
        {
            // The config is looked up under the SaleOutSO type and used directly to read the
            // assign template.
            var printConfig = ConfigService.GetConfig(new SaleOutSoPrintConfig(), typeof(SaleOutSO));
            return printConfig.AssignPrintTemplate;
        }

        /// <summary>
        /// 通过发运订单明细单Id获取标签列表
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetSnLabelsBySoDtlId(double shippingOrderDtlId)
        {
            IEntityQueryer<PackingLabelEx> queryer = this.Query<PackingLabelEx>();
            // Packing labels are matched to serial-number rows by label No equal to SN, limited to
            // the one detail line. Labels without a matching SN on that line are left out.
            queryer.Join<ShippingOrderSn>((l, s) => l.No == s.SN && s.ShippingOrderDetailId == shippingOrderDtlId);
            return queryer.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 通过ShippingOrderSnIdList 获取实体
        /// </summary>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSns(List<double> shippingOrderSnIdList)
        {
            // Rows are ordered by AssignId, so serial numbers from the same assignment come out
            // next to each other.
            var sns = this.Query<ShippingOrderSn>().Where(p => shippingOrderSnIdList.Contains(p.Id)).OrderBy(w => w.AssignId).ToList(
                eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            return sns;
        }
        /// <summary>
        /// There are two modes. Explicit ids load exactly those rows. An empty id list loads the
        /// order's serial numbers from its latest shipping round only.
        /// </summary>
        public virtual EntityList<ShippingOrderSn> GetPrintShippingOrderSns(List<double> shippingOrderSnIdList, double soId)
        {
            if (shippingOrderSnIdList.Count() > 0)
            {
                // The lambda queries only the subset of ids it receives, and each subset is
                // ordered by AssignId.
                return shippingOrderSnIdList.SplitContains<ShippingOrderSn, double>(ids =>
                {
                    return this.Query<ShippingOrderSn>().Where(p => ids.Contains(p.Id)).OrderBy(w => w.AssignId).ToList(
                    eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                });
            }
            else
            {
                // 过滤项目整箱打标时，重复打印
                var updateSns = new EntityList<ShippingOrderSn>();
                // In fallback mode every serial-number row of the order is loaded first and then
                // narrowed down in memory.
                var sns = this.Query<ShippingOrderSn>().Where(p => p.ShippingOrderId == soId).ToList(
                    eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                // An order with no serial numbers returns the empty list at once, without reading
                // assignments.
                if (sns.Count() > 0)
                {
                    var assigns = this.Query<ShippingOrderAssign>().Where(p => p.ShippingOrderId == soId).ToList();
                    // Assignments are grouped by ShippingTimes, and a null value counts as 0. With
                    // times 1, 1, 2 and null, the keys are 0, 1 and 2.
                    var times = assigns.GroupBy(p => p.ShippingTimes.GetValueOrDefault()).ToDictionary(p => p.Key, s => s.AsEntityList());
                    if (times.Count() > 0)
                    {
                        // The largest key is the latest round. In the example that is 2, so only
                        // serial numbers whose AssignId belongs to a round-2 assignment are kept,
                        // which stops earlier rounds from printing again.
                        var maxTime = times.Max(p => p.Key);
                        var assignids = times[maxTime].Select(p => p.AssignId).ToList();
                        updateSns = sns.Where(p => assignids.Contains(p.AssignId)).AsEntityList();
                    }
                }
                return updateSns;
            }

        }
        /// <summary>
        /// 获取发运订单序列号打印模板
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetSaleOutSnPrintTemplate()
        {
            // Reads the same SaleOutSO print config as the assign template, but returns its
            // serial-number template.
            var printConfig = ConfigService.GetConfig(new SaleOutSoPrintConfig(), typeof(SaleOutSO));
            return printConfig.SnPrintTemplate;
        }
        /// <summary>
        /// 调整发运单收货入库数量（管理后台定时任务执行）
        /// </summary>
        /// <returns></returns>
        public virtual string AdjustSo()
        {
            // Counters and the error text build the summary string that is returned to the
            // scheduled job.
            int success = 0;
            int faild = 0;
            var errorMsg = string.Empty;
            // At most one page of flagged orders is handled per run, so a larger backlog takes
            // several runs.
            var orders = GetAdjustSos();
            if (orders.Count == 0)
                return "执行总记录[0]条";
            foreach (ShippingOrder shippingOrder in orders)
            {
                try
                {
                    // Each order is adjusted on its own by the IAllocate service.
                    AppRuntime.Service.Resolve<IAllocate>().SOCreateFinishInventoryAdjust(shippingOrder.Id);
                    success++;
                }
                catch (Exception ex)
                {
                    // A failure is counted and its message appended, and the loop goes on. One bad
                    // order does not stop the others.
                    faild++;
                    errorMsg += "发运单[{0}]调整失败:{1}".L10nFormat(shippingOrder.No, ex.Message.ToString());
                }
            }
            // Example summary: with 10 orders and 1 failure, the totals read 10, 9 and 1, followed
            // by the collected error text.
            return "执行总记录[{0}]条，成功[{1}]条，失败[{2}]条。{3}".L10nFormat(orders.Count, success, faild, errorMsg);
        }
        /// <summary>
        /// 获取调整的原始单据数据
        /// </summary>
        public virtual EntityList<ShippingOrder> GetAdjustSos()
        {
            // Paging is page 1 with size 10, so the query returns at most ten orders with IsAdjust
            // set.
            return this.Query<ShippingOrder>().Where(s => s.IsAdjust == true).ToList(pagingInfo: new PagingInfo(1, 10));
        }

        /// <summary>
        /// 导出发运单明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual ExportDataTable ExportSoDetails(ShippingOrderCriteria criteria)
        {
            // The export uses the same criteria search as the order list, so it covers the orders
            // that search returns.
            EntityList<ShippingOrder> shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderForCriter(criteria);
            List<double> shippingOrderIds = shippingOrders.Select(p => p.Id).ToList();
            // Details for all matched orders are fetched in one call, with view properties loaded
            // for the name and label columns.
            EntityList<ShippingOrderDetail> details = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailListBySoIds(shippingOrderIds, elo: new EagerLoadOptions().LoadWithViewProperty());
            // The array order is the contract. Header i names the cell written as row[i] below,
            // for 63 columns, so adding or moving a header means moving every later index.
            var cols = new string[] {
                "发运订单号",
                "行号",
                "行状态",
                "ERP子库",
                "物料负责人",
                "物料编码",
                "物料名称",
                "规格型号",
                "物料扩展属性",
                "补料原因",
                "产品类型",
                "主单位",
                "订货数",
                "周转规则",
                "分配规则",
                "分配数",
                "拣货数",
                "发货数",
                "取消数",
                "样本破坏数",
                "发货时间",
                "发货人",
                "检验结果",
                "检验人",
                "检验时间",
                "报检状态",
                "指定库区",
                "指定库位",
                "指定LPN",
                "指定批次",
                "指定项目号",
                "指定任务号",
                "相关单号",
                "相关订单行号",
                "销售订单号",
                "是否启用序列号校验",
                "采购订单号",
                "采购订单行号",
                "退货原因",
                "生产日期",
                "失效日期",
                "收货日期",
                "生产批次",
                "批次属性5",
                "批次属性6",
                "批次属性7",
                "批次属性8",
                "批次属性9",
                "批次属性10",
                "批次属性11",
                "批次属性12",
                "ASN单号",
                "收货明细行号",
                "已接收",
                "禁止取消发货",
                "忽略物料扩展属性",
                "是否需求取消",
                "备注",
                "主表备注",
                "创建人",
                "创建时间",
                "修改人",
                "修改时间"
            };
            var result = new ExportDataTable();
            var dt = new DataTable();
            // Columns are added by name only, which in DataTable gives them the string type, so
            // dates, numbers and flags are stored as text.
            cols.ForEach(column => dt.Columns.Add(column));
            // Rows are sorted by order number and then line number, so all lines of one order
            // appear together.
            details.OrderBy(p => p.ShippingOrderNo).ThenBy(p => p.LineNo).ForEach(detail =>
            {
                var row = dt.NewRow();
                row[0] = detail.ShippingOrderNo;
                row[1] = detail.LineNo;
                row[2] = detail.OrderState.ToLabel();
                // The null-conditional leaves the cell empty when a detail has no ERP warehouse.
                // The other reference columns below use the same pattern.
                row[3] = detail.SourceErpWarehouse?.Name;
                row[4] = detail.ItemManagerName;
                row[5] = detail.ItemCode;
                row[6] = detail.ItemName;
                row[7] = detail.ItemSpecificationModel;
                row[8] = detail.ItemExtPropName;
                row[9] = detail.AddItemReson;
                // The null-conditional leaves the cell empty when a line has no product type.
                // Without it a null value would have to be handled before ToLabel.
                row[10] = detail.ProductType?.ToLabel();
                row[11] = detail.ItemUnitName;
                row[12] = detail.ExpectQty;
                row[13] = detail.TurnOverRule?.Name;
                row[14] = detail.AssignRule?.Name;
                row[15] = detail.AssignQty;
                row[16] = detail.PickingQty;
                row[17] = detail.ShippingQty;
                row[18] = detail.CancelQty;
                row[19] = detail.SampleDestructQty;
                row[20] = detail.ShippingDate;
                row[21] = detail.ShipperName;
                row[22] = detail.InspectionResult?.ToLabel();
                row[23] = detail.QuaInspectioner?.Name;
                row[24] = detail.QuaInspectDateTime;
                row[25] = detail.QuaInspectionState?.ToLabel();
                row[26] = detail.AppointStorageArea?.Name;
                row[27] = detail.AppointStorageLocation?.Code;
                row[28] = detail.AppointLpn;
                row[29] = detail.AppointLot?.Code;
                row[30] = detail.AppointProject;
                row[31] = detail.AppointTaskNo;
                row[32] = detail.OrderNo;
                row[33] = detail.OrderLineNo;
                row[34] = detail.SaleOrderNo;
                row[35] = detail.IsCheckSn;
                row[36] = detail.PurchaseOrderNo;
                row[37] = detail.PurchaseOrderDetailLineNo;
                row[38] = detail.SupplierReturnReason?.Name;
                // LotAtt01 to LotAtt12 fill positions 39 to 50 in order, matching the date, lot
                // and numbered attribute headers.
                row[39] = detail.LotAtt01;
                row[40] = detail.LotAtt02;
                row[41] = detail.LotAtt03;
                row[42] = detail.LotAtt04;
                row[43] = detail.LotAtt05;
                row[44] = detail.LotAtt06;
                row[45] = detail.LotAtt07;
                row[46] = detail.LotAtt08;
                row[47] = detail.LotAtt09;
                row[48] = detail.LotAtt10;
                row[49] = detail.LotAtt11;
                row[50] = detail.LotAtt12;
                row[51] = detail.AsnNo;
                row[52] = detail.AsnDtlLineNo;
                row[53] = detail.IsRecive;
                row[54] = detail.DontCancel;
                row[55] = detail.IsIgnoreItemExtProp;
                row[56] = detail.IsReqCancel;
                row[57] = detail.Remark;
                row[58] = detail.ParentRemark;
                row[59] = detail.CreateByName;
                row[60] = detail.CreateDate;
                row[61] = detail.UpdateByName;
                row[62] = detail.UpdateDate;
                dt.Rows.Add(row);
            });
            // The sheet name, table and header array are added at the same position, which keeps
            // the three collections aligned for whatever writes the file.
            result.SheetNames.Add("发运订单明细");
            result.Tables.Add(dt);
            result.Columns.Add(cols);
            return result;
        }

        /// <summary>
        /// 导出发运单分配明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual ExportDataTable ExportAssignDetails(ShippingOrderCriteria criteria)
        {
            // Same path as the line export, except the assignments of the matched orders are
            // loaded instead of their lines.
            EntityList<ShippingOrder> shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderForCriter(criteria);
            List<double> shippingOrderIds = shippingOrders.Select(p => p.Id).ToList();
            EntityList<ShippingOrderAssign> details = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssignList(shippingOrderIds, elo: new EagerLoadOptions().LoadWithViewProperty());
            // Here too header position i must equal the row index written below, for 44 columns.
            var cols = new string[] {
                "发运订单号",
                "行号",
                "分配行号",
                "物料编码",
                "物料名称",
                "规格型号",
                "物料扩展属性",
                "库位",
                "LPN",
                "批次",
                "生产日期",
                "失效日期",
                "生产批次",
                "分配数",
                "库存状态",
                "货主",
                "库存项目号",
                "任务号",
                "拣货库位",
                "拣货LPN",
                "拣货批次",
                "拣货库存状态",
                "拣货库存货主",
                "拣货库存项目号",
                "拣货库存任务号",
                "目标库位",
                "目标LPN",
                "拣货数量",
                "发货数量",
                "是否确认分配",
                "是否拣货",
                "正在关闭",
                "分配时间",
                "分配人",
                "拣货时间",
                "拣货人",
                "发货时间",
                "发货人",
                "是否手工分配",
                "备注",
                "创建人",
                "创建时间",
                "修改人",
                "修改时间"
            };
            var result = new ExportDataTable();
            var dt = new DataTable();
            cols.ForEach(column => dt.Columns.Add(column));
            // Sorted by order number and then detail line number. Several assignments of one line
            // keep their relative order only as far as the sort leaves them.
            details.OrderBy(p => p.ShippingOrderNo).ThenBy(p => p.ShippingOrderDetailLineNo).ForEach(detail =>
            {
                var row = dt.NewRow();
                row[0] = detail.ShippingOrderNo;
                row[1] = detail.ShippingOrderDetailLineNo;
                // AssignId fills the assign line number column.
                row[2] = detail.AssignId;
                row[3] = detail.ItemCode;
                row[4] = detail.ItemName;
                row[5] = detail.ItemSpecificationModel;
                row[6] = detail.ItemExtPropName;
                row[7] = detail.SourceStorageLocation?.Code;
                row[8] = detail.Lpn;
                row[9] = detail.Lot?.Code;
                // Only LotAtt01, LotAtt02 and LotAtt04 are exported, matching the three date and
                // lot headers. LotAtt03 has no column here.
                row[10] = detail.LotAtt01;
                row[11] = detail.LotAtt02;
                row[12] = detail.LotAtt04;
                row[13] = detail.AssignQty;
                // The onhand state is labelled without a null check, while the picking state below
                // uses the null-conditional and can stay empty.
                row[14] = detail.LotLpnOnhandState.ToLabel();
                row[15] = detail.LotLpnOnhandStorerCode;
                row[16] = detail.LotLpnOnhandProjectNo;
                row[17] = detail.LotLpnOnhandTaskNo;
                row[18] = detail.PickingStorageLocation?.Code;
                row[19] = detail.PickingLpn;
                row[20] = detail.PickingLot?.Code;
                row[21] = detail.PickingLotLpnOnhandState?.ToLabel();
                row[22] = detail.PickingLotLpnOnhandStorerCode;
                row[23] = detail.PickingLotLpnOnhandProjectNo;
                row[24] = detail.PickingLotLpnOnhandTaskNo;
                // The target location is shown by Name, while the source and picking locations are
                // shown by Code.
                row[25] = detail.TargetStorageLocation?.Name;
                row[26] = detail.TargetLpn;
                row[27] = detail.PickingQty;
                row[28] = detail.ShippingQty;
                row[29] = detail.IsConfirm;
                row[30] = detail.IsPicking;
                row[31] = detail.IsUnconfirmAssigning;
                row[32] = detail.AssignDate;
                row[33] = detail.AssignerName;
                row[34] = detail.PickingDate;
                row[35] = detail.PickerName;
                row[36] = detail.ShippingDate;
                row[37] = detail.ShipperName;
                row[38] = detail.IsManual;
                row[39] = detail.Remark;
                row[40] = detail.CreateByName;
                row[41] = detail.CreateDate;
                row[42] = detail.UpdateByName;
                row[43] = detail.UpdateDate;
                dt.Rows.Add(row);
            });
            // One sheet holding a single table and its header list is returned for the file
            // writer.
            result.SheetNames.Add("发运订单分配明细");
            result.Tables.Add(dt);
            result.Columns.Add(cols);
            return result;
        }
    }
}
