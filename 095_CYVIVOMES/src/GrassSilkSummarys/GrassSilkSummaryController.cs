/*
 * Maintains grass-silk output summaries. Each summary is a header tied to one work order, with
 * detail rows keyed by feeding work order, process, lot and product lot. The header quantities are
 * rebuilt from feed records, receipts and shipping orders. Detail statistics must run before
 * header statistics, because the header's WireDrawing is the sum of the details' ActualFeeding.
 * Auditing checks the quantities, then, inside one MES transaction scope, marks each summary
 * audited. For each detail with a positive difference, it reports a label and creates a work-order
 * feed shipping order, which it pushes through assign, confirm, pick and pick-to-ship. Two
 * stored-procedure readers feed bulk column updates that overwrite stored values by Id, without
 * recalculating.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.MES.GrassSilkSummarys.Configs;
using CYVIVO.MES.GrassSilkSummarys.Datas;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.InvReservations;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;
using TransactionState = CYVIVO.Domain.State;

namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// ##描述： GrassSilkSummaryController
    /// </summary>
    public class GrassSilkSummaryController : DomainController
    {
        /// <summary>
        /// #描述： 根据查询条件获取实体集
        /// </summary>
        public virtual EntityList<GrassSilkSummary> GetGrassSilkSummaries(GrassSilkSummaryCriteria criteria)
        {
            // Each supplied criterion adds another Where, so filters combine with AND; with no
            // criteria set, every summary is eligible and paging alone limits the result.
            var query = Query<GrassSilkSummary>();
            if (criteria.No.IsNotEmpty())
            {
                // Contains gives a substring match, so "12" matches both "A12" and "120".
                query = query.Where(p => p.No.Contains(criteria.No));
            }
            if (criteria.WorkOrderNo.IsNotEmpty())
            {
                query = query.Where(p => p.WorkOrder.No.Contains(criteria.WorkOrderNo));
            }
            if (criteria.Machine.IsNotEmpty())
            {
                // One text box matches either the machine code or the machine name.
                query = query.Where(p => p.Machine.Code.Contains(criteria.Machine) || p.Machine.Name.Contains(criteria.Machine));
            }
            if (criteria.State.HasValue)
            {
                query = query.Where(p => p.State == criteria.State);
            }
            if (criteria.ProductId.HasValue)
            {
                query = query.Where(p => p.ProductId == criteria.ProductId);
            }
            if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            query.OrderBy(criteria.OrderInfoList);
            // Paging comes from the criteria; LoadWithViewProperty eager-loads related display
            // fields, so the grid avoids per-row lookups.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        //刷新
        public virtual void RefreshGrassSilkSummary(List<double> ids)
        {
            // Ids that match no summary are simply absent from the list, so they are skipped
            // without error.
            var entityList = Query<GrassSilkSummary>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            entityList.ForEach(p =>
            {
                // Details are recomputed first, because Statistics sums their ActualFeeding into
                // the header's WireDrawing.
                foreach (var s in p.GrassSilkSummaryDtlList)
                {
                    StatisticsDtl(s);
                }
                // Statistics also resets State to Unaudited, so refreshing an audited summary
                // returns it to the unaudited state before saving.
                Statistics(p);
                p.Save();
            });
        }
        //审核
        public virtual void AuditGrassSilkSummary(List<double> ids, bool isMonthly)
        {
            var entityList = Query<GrassSilkSummary>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var p in entityList)
            {
                // Every summary is validated before anything is written. For example, a header
                // MonthlyQty of 100 with detail MonthlyQty 60 and 50 (sum 110) aborts the whole
                // audit.
                if (p.MonthlyQty < p.GrassSilkSummaryDtlList.Sum(d => d.MonthlyQty))
                {
                    throw new ValidationException("单号{0}表头的盘点调整数量需要大于等于明细的盘点调整数量之和!".L10nFormat(p.No));
                }
            }
            // This is a lazy sequence over all selected summaries' details, and it is
            // re-enumerated by each Any and Select below.
            var details = entityList.SelectMany(p => p.GrassSilkSummaryDtlList);
            //差额数量小于0不允许审核
            if (details.Any(p => p.DifferenceQty < 0)) throw new ValidationException("差异数量小于0，不能审核!".L10N());

            //审核前，判断工单状态为完工，否则提示工单未完工，不能审核！
            if (details.Any(p => p.WorkOrder.State != WorkOrderState.Finished) && !isMonthly) throw new ValidationException("存在工单未完工，不允许审核!".L10N());

            var workOrderIdList = details.Select(p => p.WorkOrderId).ToList();//所有工单ID
            // Distinct section items are used to fetch the item in/out limits that decide
            // assignment and turnover rules per warehouse.
            var sectionItemIdList = details.Select(p => p.SectionItemId).Distinct().ToList();//所有生产组ID
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            var itemIOLimitList = itemExtController.GetItemIOLimits(sectionItemIdList);
            // The key is "itemId_warehouseId"; item 12 in warehouse 7 gives "12_7". ToDictionary
            // throws if two limits share the same pair.
            Dictionary<string, ItemIOLimit> dicItemIOLimit = itemIOLimitList.ToDictionary(p => "{0}_{1}".FormatArgs(p.ItemId, p.WarehouseId));

            var ruleController = AppRuntime.Service.Resolve<CYVIVO.Inventory.Strategy.RuleController>();
            // Both default rules are fetched by the same rule name and serve as fallbacks when no
            // item limit supplies a rule.
            var defaultAssignRule = ruleController.GetAssignRule("默认标准规则");
            var defaultTurnOverRule = ruleController.GetTurnOverRule("默认标准规则");
            var transactionController = AppRuntime.Service.Resolve<TransactionController>();
            // The feed-order transaction subtype is resolved once, before the scope opens, so a
            // missing subtype fails before any write.
            var transactions = transactionController.GetTransaction(OrderType.工单投料单, "工单发料");
            if (transactions == null)
            {
                throw new ValidationException("未维护[工单发料]小类，请检查数据".L10N());
            }

            // These are header work order ids, not detail ones; they locate the silk
            // production-note bindings used by monthly audits.
            var grassOrderIds = entityList.Select(p => p.WorkOrderId).Distinct().ToList();//所有明细的工单ID
            var silkWOProdNoteList = Query<SilkWOProdNote>().Where(p => grassOrderIds.Contains(p.WorkOrderId)).ToList();//查询老丝原来的绑定关系
            // All saves, label reports and shipping orders below share this MES scope, which is
            // completed only if every summary finishes without an exception.
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                entityList.ForEach(p =>
                {
                    p.AuditDate = DateTime.Now;
                    p.AuditPeopleId = AppRuntime.IdentityId;
                    // Both paths set Audited; only a monthly audit also flags the summary as
                    // IsMonthly.
                    if (!isMonthly)
                    {
                        p.State = AuditState.Audited;
                    }
                    else
                    {
                        p.State = AuditState.Audited;
                        p.IsMonthly = isMonthly;
                    }
                    p.Save();
                    // This picks the binding with the highest Id for the header's work order. It
                    // is evaluated for every summary, so a header work order with no binding makes
                    // First throw and ends the audit.
                    var silkProdNote = silkWOProdNoteList.Where(t => t.WorkOrderId == p.WorkOrderId).OrderByDescending(t => t.Id).First();//获取原来工单的任务单
                    p.GrassSilkSummaryDtlList.ForEach(d =>
                    {
                        // Negative differences were rejected above, so only strictly positive ones
                        // reach here; a zero difference produces no label and no feed order.
                        if (d.DifferenceQty > 0)
                        {
                            var orderId = d.WorkOrderId;
                            var prodNote = d.ProductionNote;
                            // A monthly audit reports against the header's work order and its
                            // latest production note instead of the detail's own work order and
                            // note.
                            if (isMonthly)
                            {
                                orderId = p.WorkOrderId;
                                prodNote = silkProdNote.ProductionNote;
                            }
                            // This binding is built in memory only as the argument for
                            // ManualReport.
                            var silkWOProdNote = new SilkWOProdNote()
                            {
                                WorkOrder = RF.GetById<SilkWorkOrder>(orderId),
                                ProductionNote = prodNote
                            };
                            // With DifferenceQty 30 and RemainingQty 45, a monthly audit reports
                            // 30 and a normal audit reports 45.
                            var labelData = new SubmitLabelData
                            {
                                BusinessType = ItemLabelBusinessType.草丝产出汇总,
                                ReportQty = isMonthly ? d.DifferenceQty : d.RemainingQty,//月报取差异数量
                                ProductBatch = d.ProductLot,
                                OnhandLot = d.Lot,
                                ColorMasterBatch = d.ColorMasterBatch,
                                IsGrassSilkSum = true,
                            };
                            // The label report for this detail runs before its feed shipping order
                            // is created, both inside the audit scope.
                            var itemLabel = AppRuntime.Service.Resolve<SilkWorkOrderController>().ManualReport(silkWOProdNote, labelData, isMonthly);
                            CreateOutWorkFeedSO(d, dicItemIOLimit, defaultAssignRule, defaultTurnOverRule, transactions);
                        }
                    });
                });
                scope.Complete();
            }
            
        }

        //生成工单投料单方法
        private void CreateOutWorkFeedSO(GrassSilkSummaryDtl summaryDtl, Dictionary<string, ItemIOLimit> dicItemIOLimit, AssignRule defaultAssignRule, TurnOverRule defaultTurnOverRule, Transaction transaction)
        {
            // The warehouse is the first lineside warehouse configured for work-order feeding on
            // the detail's process. A missing one throws and aborts the whole audit.
            var linesideWarehouse = Query<CYVIVO.LES.LinesideWarehouses.LinesideWarehouse>().Where(p => p.BusinessType == CYVIVO.LES.LinesideWarehouses.Enums.BusinessType.工单投料仓 && p.ProcessId == summaryDtl.ProcessId).FirstOrDefault();
            if (linesideWarehouse == null)
            {
                throw new ValidationException("产线线边仓未维护工单投料对应仓库数据，请检查数据".L10N());
            }

            //开始创建发料SO
            var so = new WorkFeedSO();
            // The Id is generated up front because the detail line below stores so.Id as its
            // ShippingOrderId before anything is saved.
            so.GenerateId();
            so.OrderType = OrderType.工单投料单;
            // The order number is drawn from the shipping order numbering for the work-order feed
            // order type.
            so.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
            so.TransactionId = transaction.Id;
            so.DeliveryDate = DateTime.Now;
            so.Remark = "半成品产出汇总创建";
            // SourceNo carries the summary number, linking the shipping order back to the audited
            // summary.
            so.SourceNo = summaryDtl.GrassSilkSummary.No;
            so.IsPartShipping = false;
            so.OrderState = ShippingOrderState.登记;
            so.ShippingWareHouseId = linesideWarehouse.WarehouseId;
            so.PriorityType = PriorityType.A优先级;
            // The order is released immediately, stamped with the current user and time, so the
            // assignment steps after saving can run at once.
            so.IsRelease = true;
            so.ReleaseDate = DateTime.Now;
            so.ReleaserId = AppRuntime.IdentityId;
            so.WorkOrderId = summaryDtl.WorkOrderId;
            // When the inventory organization's text equals one specific code, the shipper comes
            // from the reservation storer code; for every other organization both shipper code and
            // name are "*".
            if (AppRuntime.InvOrg.Value.ToString() == "1610")
                so.ShipperCode = AppRuntime.Service.Resolve<InvReservationController>().GetInvReservationStorerCode();
            else
            {
                so.ShipperCode = "*";
                so.ShipperName = "*";
            }
            var detail = new WorkFeedSODetail();
            detail.ItemId = summaryDtl.SectionItem.Id;
            detail.OrderState = ShippingOrderState.登记;
            detail.ShippingOrderId = so.Id;
            if (summaryDtl.GrassSilkSummary.IsMonthly)
                detail.ExpectQty = summaryDtl.DifferenceQty;
            else
                detail.ExpectQty = summaryDtl.DifferenceQty;
            detail.Wo = summaryDtl.WorkOrder;
            detail.OrderNo = summaryDtl.WorkOrder.No;
            // Each generated order holds exactly one line, numbered "10".
            detail.LineNo = "10";
            // A reservation already stored on the detail wins. Otherwise the first non-deleted BOM
            // row for the section item supplies it. With no such row, both reservation fields stay
            // null.
            if (summaryDtl.ReservationNo.IsNullOrEmpty())
            {
                var woBom = summaryDtl.WorkOrder.BomList.Where(p => p.ItemId == summaryDtl.SectionItemId && !p.IsDelete).FirstOrDefault();//先找到预留单
                detail.ReservationNo = woBom?.ReserveNo;
                detail.ReservationLineNo = woBom?.ReserveLineNo;
            }
            else
            {
                detail.ReservationNo = summaryDtl.ReservationNo;
                detail.ReservationLineNo = summaryDtl.ReservationLineNo;
            }
            // The key format matches the dictionary built in the audit. When a limit exists but
            // lacks a rule, the ?? operator falls back to the default rule.
            if (dicItemIOLimit.ContainsKey("{0}_{1}".FormatArgs(detail.ItemId, so.ShippingWareHouseId)))
            {
                var itemIOlimit = dicItemIOLimit["{0}_{1}".FormatArgs(detail.ItemId, so.ShippingWareHouseId)];
                detail.AssignRule = itemIOlimit?.AssignRule ?? defaultAssignRule;
                detail.TurnOverRule = itemIOlimit?.TurnOverRule ?? defaultTurnOverRule;
            }
            // Whether or not a limit matched, a rule id still at zero is replaced by the default
            // rule's id.
            if (detail.AssignRuleId == 0)
            {
                detail.AssignRuleId = defaultAssignRule.Id;
            }
            if (detail.TurnOverRuleId == 0)
            {
                detail.TurnOverRuleId = defaultTurnOverRule.Id;
            }
            // The lot is looked up by the detail's lot code and is null when no lot has that code.
            detail.AppointLot = Query<CYVIVO.Inventory.Commom.Lot>().Where(t => t.Code == summaryDtl.Lot).FirstOrDefault();
            // LotAtt04 and AppointLot carry the product lot and lot. StatisticsDtl filters shipped
            // lines on the same values when computing AlreadyQty.
            detail.LotAtt04 = summaryDtl.ProductLot;

            so.ShippingOrderDetailList.Add(detail);
            // The order is saved first, because the four steps that follow work on saved ids:
            // assign, confirm assignment, pick, then pick-to-ship, in that order.
            so.Save();
            //分配
            AppRuntime.Service.Resolve<ShippingOrderController>().AssignShippingOrder(new List<double>() { so.Id });
            //确认分配
            AppRuntime.Service.Resolve<ShippingOrderController>().ConfirmAssignShippingOrder(new List<double>() { so.Id });
            //拣货
            AppRuntime.Service.Resolve<ShippingOrderController>().PickingShippingOrder(new List<double>() { so.Id });
            //拣货转运
            AppRuntime.Service.Resolve<ShippingOrderController>().PickingToShip(new List<double>() { so.Id });
        }

        //获取半成品草丝产出单号
        public virtual string GetGrassSilkSummaryNo()
        {
            // The number rule is read from the GrassSilkSummary configuration; a missing
            // configuration or rule throws instead of returning a number.
            var config = ConfigService.GetConfig<GrassSilkSummaryNoConfigValue>(new GrassSilkSummaryNoConfig(), typeof(GrassSilkSummary));
            if (config == null || config.BacodeRule == null) throw new ValidationException("请维护半成品草丝产出单号生成规则数据!".L10N());
            // This requests one segment from the number rule; FirstOrDefault returns null if none
            // is generated.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }

        //保存
        public virtual GrassSilkSummary SaveGrassSilkSummary(double orderId, double itemId, double machineId)
        {
            // At most one unaudited summary per work order is reused. Once the existing one is
            // audited, the next call creates a new summary with a fresh number.
            var entity = Query<GrassSilkSummary>().Where(p => p.WorkOrderId == orderId && p.State == AuditState.Unaudited).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (entity == null)
            {
                var workOrder = RF.GetById<WorkOrder>(orderId);
                // A new summary consumes a number from the rule and starts unaudited, with
                // FinishedQty copied from the work order.
                entity = new GrassSilkSummary
                {
                    No = GetGrassSilkSummaryNo(),
                    WorkOrder = workOrder,
                    WorkOrderId = orderId,
                    ProductId = itemId,
                    MachineId = machineId,
                    State = AuditState.Unaudited,
                    IsChange = false,
                    IsCreate = false,
                    FinishedQty = workOrder.FinishQty
                };
                Statistics(entity);
            }
            else
            {
                Statistics(entity);
            }
            // Both the new and the existing branch run Statistics before saving, so the saved
            // figures are always freshly computed.
            entity.Save();
            return entity;
        }

        //统计
        public virtual void Statistics(GrassSilkSummary grassSilk)
        {
            // Recalculating always reopens the summary by setting it back to Unaudited.
            grassSilk.State = AuditState.Unaudited;
            var orderNo = grassSilk.WorkOrder.No;
            var list = Query<ProductFeedRecord>().Where(p => p.WorkOrderId == grassSilk.WorkOrderId).ToList();
            // FeedingWeight is the sum of TrueFeedQty over every feed record of the header's work
            // order.
            var sum = list.Sum(p => p.TrueFeedQty);//喂料重量
            grassSilk.FeedingWeight = sum;
            //已完工数量
            grassSilk.FinishedQty = grassSilk.WorkOrder.FinishQty;
            //入库量
            decimal? warehousingQty = Query<FinAsnDetail>().LeftJoin<FinAsn>((x, y) => x.AsnId == y.Id).Where(((x, y) => x.OrderNo == orderNo && y.OrderType == OrderType.成品入库单 && (x.IsUnPosting == null || x.IsUnPosting == false))).ToList().Sum(p => p.ActualQty);
            grassSilk.WarehousingQty = warehousingQty;
            // DifferenceQty is updated only when MonthlyQty is positive; otherwise it keeps its
            // previous value. For example, monthly 120 and finished 100 give 20.
            if (grassSilk.MonthlyQty > 0)
            {
                grassSilk.DifferenceQty = grassSilk.MonthlyQty - grassSilk.FinishedQty;
            }
            //查询虚仓单查询的是单头的warehouseId字段
            var virtualWarehouseQty = Query<VirtualWhAsnDetail>().LeftJoin<VirtualWhAsn>((x, y) => x.AsnId == y.Id).Where(((x, y) => x.OrderNo == orderNo && y.OrderType == OrderType.成品入库单 && y.Warehouse.LibraryType == LibraryType.虚仓)).ToList().GroupBy(x => x.OrderNo).ToDictionary(p => p.Key, p => p.Sum(y => y.ActualQty));
            // The enabled virtual-warehouse return transaction must exist, or every statistics
            // call, including saves and refreshes, throws.
            var virtualTransaction = Query<Transaction>().Where(p => p.State == TransactionState.Enable && p.Name == "虚仓返检").FirstOrDefault();
            if (virtualTransaction == null) throw new ValidationException("单据小类[虚仓返检]不存在".L10N());
            var shippingQty = Query<VirtualWhOutSoDetail>().LeftJoin<VirtualWhOutSo>((x, y) => x.ShippingOrderId == y.Id).Where(((x, y) => x.OrderNo == orderNo && y.OrderType == OrderType.工单投料单 && y.TransactionId == virtualTransaction.Id)).ToList().GroupBy(x => x.OrderNo).ToDictionary(p => p.Key, p => p.Sum(y => y.ShippingQty));
            decimal? arrivalWeight = virtualWarehouseQty.ContainsKey(orderNo) ? virtualWarehouseQty[orderNo].Value : 0;
            decimal returnWeight = shippingQty.ContainsKey(orderNo) ? shippingQty[orderNo] : 0;
            // With arrival 500 and returns 80, the output weight is 420. A missing order number
            // counts as 0 on either side.
            decimal outputWeight = (decimal)arrivalWeight - returnWeight;
            //产出重量
            grassSilk.OutputWeight = outputWeight;
            //已拉丝
            grassSilk.WireDrawing = grassSilk.GrassSilkSummaryDtlList.Sum(p => p.ActualFeeding);
            //可投量 / 未产出
            grassSilk.DeliveredQty = grassSilk.WorkOrder.PlanQty - grassSilk.WireDrawing - grassSilk.OutputQty;
            //废丝
            grassSilk.WasteSilk = grassSilk.FeedingWeight - grassSilk.WireDrawing;
            //产出批次水分
            if (grassSilk.OutputWeight > 0)
            {
                // The guard avoids division by zero. With output 420 and WireDrawing 378, the
                // result is 42 / 420 = 0.10, shown by "P" as a percentage in the current culture.
                grassSilk.BatchMoisture = Math.Round((grassSilk.OutputWeight - grassSilk.WireDrawing) / grassSilk.OutputWeight, 2);
                grassSilk.BatchMoistureView = grassSilk.BatchMoisture.ToString("P");
            }
            // RemainingQty is what a non-monthly audit reports. For example, 378 − 300 = 78.
            grassSilk.RemainingQty = grassSilk.WireDrawing - grassSilk.FinishedQty;
        }

        //明细数据保存
        public virtual void SaveGrassSilkSummaryDtl(double outOrderId, double outItemId, double curOrderId, double curItemId, double curNoteId, double processId, string lot, double machineId, string productLot, string colorMasterBatch)
        {
            // This makes sure an unaudited header exists for the out work order, so the detail
            // always attaches to an unaudited summary.
            var grassSum = this.SaveGrassSilkSummary(outOrderId, outItemId, machineId);

            var workOrder = RF.GetById<WorkOrder>(curOrderId);
            //默认获取第一条
            var entityDtl = Query<GrassSilkSummaryDtl>().Where(p => p.WorkOrderId == curOrderId && p.ProductId == curItemId && p.GrassSilkSummaryId == grassSum.Id && p.ProcessId == processId && p.Lot == lot && p.ProductLot == productLot).FirstOrDefault();
            if (entityDtl == null)
            {
                // LossRatio comes from the same configuration as the number rule. This check
                // throws when either the configuration or its number rule is missing.
                var config = ConfigService.GetConfig<GrassSilkSummaryNoConfigValue>(new GrassSilkSummaryNoConfig(), typeof(GrassSilkSummary));
                if (config == null || config.BacodeRule == null) throw new ValidationException("请维护半成品草丝产出损耗比例数据!".L10N());
                // Section item fields are copied from the header's product. ColorMasterBatch and
                // ProductionNoteId are set only on creation; an existing detail keeps its earlier
                // values.
                entityDtl = new GrassSilkSummaryDtl
                {
                    GrassSilkSummary = grassSum,
                    GrassSilkSummaryId = grassSum.Id,
                    LossRatio = config.LossRatio,
                    WorkOrderId = curOrderId,
                    WorkOrder = workOrder,
                    ProcessId = processId,
                    ProductId = curItemId,
                    ProductionNoteId = curNoteId,
                    SectionItem = grassSum.Product,
                    SectionItemId = grassSum.ProductId,
                    SectionCode = grassSum.ProductCode,
                    SectionName = grassSum.ProductName,
                    ItemCategroy = grassSum.Product.ItemGroupName,
                    Lot = lot,
                    ProductLot = productLot,
                    ColorMasterBatch = colorMasterBatch,
                };
                StatisticsDtl(entityDtl);
            }
            else
            {
                StatisticsDtl(entityDtl);
            }
            entityDtl.Save();
        }

        //统计
        public virtual void StatisticsDtl(GrassSilkSummaryDtl grassSilkDtl)
        {
            //为明细生成预留单
            if (grassSilkDtl.ReservationNo.IsNullOrEmpty())
            {
                // The reservation is filled only while it is empty; later recalculations keep the
                // first value found.
                var woBom = grassSilkDtl.WorkOrder.BomList.Where(p => p.ItemId == grassSilkDtl.SectionItemId).FirstOrDefault();
                if (woBom != null)
                {
                    grassSilkDtl.ReservationNo = woBom.ReserveNo;
                    grassSilkDtl.ReservationLineNo = woBom.ReserveLineNo;
                }
            }
            var orderNo = grassSilkDtl.WorkOrder.No;
            // OutputQty is the current work order's finished quantity.
            grassSilkDtl.OutputQty = grassSilkDtl.WorkOrder.FinishQty;
            var list = Query<ProductFeedRecord>().Where(p => p.WorkOrderId == grassSilkDtl.WorkOrderId).ToList();
            //除B03以外其他物料的投料量
            decimal ofOutput = list.SelectMany(t => t.FeedRecordDetailList).Where(p => p.Product.MrpPerson != "B03").ToList().Sum(p => p.Qty);
            // LossRatio is added as a quantity, not applied as a ratio. For example, 500 + 10 −
            // 120 = 390.
            grassSilkDtl.FeedingTotal = grassSilkDtl.OutputQty + grassSilkDtl.LossRatio - ofOutput;
            //已出运的工单投料单
            var workFeedSoList = Query<WorkFeedSO>().Where(p => p.OrderType == OrderType.工单投料单 && p.WorkOrderId == grassSilkDtl.WorkOrderId && p.OrderState == ShippingOrderState.已出运).ToList();
            //已关闭的其他开单接收单
            var retAsnList = Query<RetAsn>().Where(p => p.OrderType == OrderType.其他开单接收单 && p.WorkOrderId == grassSilkDtl.WorkOrderId && p.AsnState == AsnState.关闭).ToList();
            // Only shipped work-order feed orders count, and lines flagged as unposted are
            // excluded.
            decimal sumShippingQty = workFeedSoList.SelectMany(t => t.ShippingOrderDetailList).Where(p => p.Item.MrpPerson != "B03" && (p.IsUnPosting == false || p.IsUnPosting == null)).ToList().Sum(p => p.ShippingQty);
            // Sum over nullable decimals skips nulls and returns a value, so the .Value read below
            // holds even with no closed receipts.
            decimal? sumActualQty = retAsnList.SelectMany(t => t.AsnDetailList).Where(p => p.Item.MrpPerson != "B03" && (p.IsUnPosting == false || p.IsUnPosting == null)).ToList().Sum(p => p.ActualQty);
            //非线上过账量 已发
            grassSilkDtl.NotMoisture = sumShippingQty - sumActualQty.Value;
            //已发 有预留单 物料 可用于 已发数量
            decimal sumShippingQtyReduce = workFeedSoList.SelectMany(t => t.ShippingOrderDetailList).Where(p => p.ReservationNo == grassSilkDtl.ReservationNo && p.ReservationLineNo == grassSilkDtl.ReservationLineNo && p.ItemId == grassSilkDtl.SectionItemId && p.LotAtt04 == grassSilkDtl.ProductLot && p.AppointLot.Code == grassSilkDtl.Lot && (p.IsUnPosting == false || p.IsUnPosting == null)).ToList().Sum(p => p.ShippingQty);
            decimal? sumActualQtyReduce = retAsnList.SelectMany(t => t.AsnDetailList).Where(p => p.ReserveNo == grassSilkDtl.ReservationNo && p.ReserveLineNo == grassSilkDtl.ReservationLineNo && p.ItemId == grassSilkDtl.SectionItemId && p.LotAtt04 == grassSilkDtl.ProductLot && p.Lot == grassSilkDtl.Lot && (p.IsUnPosting == false || p.IsUnPosting == null)).ToList().Sum(p => p.ActualQty);
            // AlreadyQty is the net shipped quantity for this exact detail key. For example, 300
            // shipped − 20 returned = 280.
            grassSilkDtl.AlreadyQty = sumShippingQtyReduce - sumActualQtyReduce.Value;
            //月报差异数量
            if (grassSilkDtl.MonthlyQty > 0)
            {
                // With MonthlyQty 400 and AlreadyQty 280, DifferenceQty is 120; when MonthlyQty is
                // 0 or less, the previous difference stays.
                grassSilkDtl.DifferenceQty = grassSilkDtl.MonthlyQty - grassSilkDtl.AlreadyQty;
            }
            //水分量：B03物料的正常投料量减退料量
            decimal addMoisture = list.SelectMany(t => t.FeedRecordDetailList).Where(p => p.BusinessType == BusinessTypeEnum.Normal && p.Product.MrpPerson == "B03").ToList().Sum(p => p.Qty);
            decimal deductMoisture = list.SelectMany(t => t.FeedRecordDetailList).Where(p => p.BusinessType == BusinessTypeEnum.Return && p.Product.MrpPerson == "B03").ToList().Sum(p => p.Qty);
            // Normal B03 feeds add to Moisture and return-type B03 feeds subtract from it.
            grassSilkDtl.Moisture = addMoisture - deductMoisture;
            //喂料重量
            grassSilkDtl.FeedingWeight = list.SelectMany(t => t.FeedRecordDetailList).Where(p => p.BusinessType == BusinessTypeEnum.Normal && p.ProductId == grassSilkDtl.SectionItemId && p.LotNo == grassSilkDtl.Lot && p.ProductLot == grassSilkDtl.ProductLot).ToList().Sum(p => p.Qty);
            //退料重量
            grassSilkDtl.ReturnWeight = list.SelectMany(t => t.FeedRecordDetailList).Where(p => p.BusinessType == BusinessTypeEnum.Return && p.ProductId == grassSilkDtl.SectionItemId && p.LotNo == grassSilkDtl.Lot && p.ProductLot == grassSilkDtl.ProductLot).ToList().Sum(p => p.Qty);
            //比例 (喂料重量-退料重量) / 水分
            if (grassSilkDtl.Moisture > 0 && grassSilkDtl.OutputQty + grassSilkDtl.LossRatio - grassSilkDtl.NotMoisture > 0)
            {
                var proportion = grassSilkDtl.FeedingWeight - grassSilkDtl.ReturnWeight;
                var moisture = grassSilkDtl.Moisture;
                // Proportion is rounded to four decimals. With feeding 90, return 10 and moisture
                // 200, it is 0.4, shown as 40%. When the guard fails, Proportion keeps its
                // previous value.
                grassSilkDtl.Proportion = Math.Round(proportion / moisture, 4);
                // ActualFeeding, computed next, uses this proportion: (500 + 10 − 110) × 0.4 =
                // 160. Math.Round on decimal rounds midpoints to even.
                grassSilkDtl.ProportionView = grassSilkDtl.Proportion.ToString("P");
            }
            //实际投入量 (凭证产出量+单耗损耗-未登记入库)*比例
            grassSilkDtl.ActualFeeding = Math.Round((grassSilkDtl.OutputQty + grassSilkDtl.LossRatio - grassSilkDtl.NotMoisture) * grassSilkDtl.Proportion, 0);
        }

        /// <summary>
        /// Recomputes details and then headers for every given summary and saves them inside one
        /// MES transaction scope, completed only after every summary is saved.
        /// </summary>
        public virtual void SaveGrassSilkSummary(EntityList<GrassSilkSummary> entityList)
        {
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                entityList.ForEach(p =>
                {
                    foreach (var s in p.GrassSilkSummaryDtlList)
                    {
                        StatisticsDtl(s);
                    }
                    Statistics(p);
                    p.Save();
                });
                // The distinct out work orders are then split into chunks for the IN query, per
                // the comment below.
                var withOrderIdList = entityList.Select(p => p.WorkOrderId).Distinct().ToList();//得到所有的out工单ID
                //分批查询，防止In的数量过多，数据库连接串超时，oracle In操作符只能传入1000个变量
                var grassSilkDtls = withOrderIdList.SplitContains(splitWoIds => Query<SilkWOProdNote>().Where(p => splitWoIds.Contains(p.WorkOrderId)).Select(p => new { WORK_ORDER_ID = p.WorkOrderId, PRODUCTION_NOTE_ID = p.ProductionNoteId }).ToList());//通过不同工单找复投机台任务单

                scope.Complete();
            }
        }

        //更新明细数据
        public virtual void UpdateGrassSilkSummaryDetails()
        {
            // Rows come from the detail stored procedure for the current inventory organization.
            var grassSilkSummarysData = GetGrassSilkSummarysDtlByStoredProcedure();
            foreach (var item in grassSilkSummarysData)
            {
                // Rows whose Id is not positive, including those whose Id did not parse, are
                // skipped.
                if (item.Id > 0)
                {
                    // This writes the listed columns directly by Id, without entity Save or
                    // StatisticsDtl. Other columns, such as AlreadyQty and DifferenceQty, are left
                    // as stored.
                    DB.Update<GrassSilkSummaryDtl>()
                             .Set(p => p.OutputQty, item.OutputQty)
                             .Set(p => p.FeedingTotal, item.FeedingTotal)
                             .Set(p => p.NotMoisture, item.NotMoisture)
                             .Set(p => p.Moisture, item.Moisture)
                             .Set(p => p.ActualFeeding, item.ActualFeeding)
                             .Set(p => p.FeedingWeight, item.FeedingWeight)
                             .Set(p => p.Proportion, item.Proportion)
                             .Set(p => p.ProportionView, item.ProportionView)
                             .Where(p => p.Id == item.Id)
                             .Execute();
                }
            }
        }

        //通过存储过程查询数据
        public virtual List<GrassSilkSummaryDtlData> GetGrassSilkSummarysDtlByStoredProcedure()
        {
            List<GrassSilkSummaryDtlData> result = new List<GrassSilkSummaryDtlData>();
            // The organization is passed to the procedure as the Int32 input INV_ORG_CODE.
            int invOrg = AppRuntime.InvOrg.Value;
            try
            {
                // The adapter and reader are disposed once every row has been read.
                using (var adapter = DbAccesserFactory.Create("MES"))
                {
                    //调用存储过程
                    using (IDataReader dr = adapter.ExecuteReader("LS_GRASSSILK_SUM_DTL",
                        CommandType.StoredProcedure,
                         true,
                        adapter.ParameterFactory.CreateParameter("INV_ORG_CODE", invOrg, DbType.Int32, ParameterDirection.Input)))
                    {
                        // Each column is read through ToString and TryParse. A DBNull gives an
                        // empty string, the parse fails, and the property is left at its default.
                        while (dr.Read())
                        {
                            GrassSilkSummaryDtlData item = new GrassSilkSummaryDtlData();
                            double tempId = -1;
                            if (double.TryParse(dr["ID"]?.ToString(), out tempId))
                            {
                                item.Id = tempId;
                            }
                            decimal tempOutputQty;
                            // decimal.TryParse without a culture argument follows the current
                            // culture's number format.
                            if (decimal.TryParse(dr["OUTPUTQTY"]?.ToString(), out tempOutputQty))
                            {
                                item.OutputQty = tempOutputQty;
                            }
                            decimal tempMoisture;
                            if (decimal.TryParse(dr["MOISTURE"]?.ToString(), out tempMoisture))
                            {
                                item.Moisture = tempMoisture;
                            }
                            decimal tempFeedingTotal;
                            if (decimal.TryParse(dr["FEEDINGTOTAL"]?.ToString(), out tempFeedingTotal))
                            {
                                item.FeedingTotal = tempFeedingTotal;
                            }
                            decimal tempNotMoisture;
                            if (decimal.TryParse(dr["NOTMOISTURE"]?.ToString(), out tempNotMoisture))
                            {
                                item.NotMoisture = tempNotMoisture;
                            }
                            decimal tempActualFeeding;
                            if (decimal.TryParse(dr["ACTUALFEEDING"]?.ToString(), out tempActualFeeding))
                            {
                                item.ActualFeeding = tempActualFeeding;
                            }
                            decimal tempFeedingWeight;
                            if (decimal.TryParse(dr["FEEDINGWEIGHT"]?.ToString(), out tempFeedingWeight))
                            {
                                item.FeedingWeight = tempFeedingWeight;
                            }
                            decimal tempProportion;
                            if (decimal.TryParse(dr["PROPORTION"]?.ToString(), out tempProportion))
                            {
                                item.Proportion = tempProportion;
                            }
                            // The view text is copied as is; a DBNull becomes an empty string.
                            item.ProportionView = dr["PROPORTIONVIEW"]?.ToString();
                            result.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Connection or procedure failures are rethrown as a validation exception carrying
                // only the original message.
                throw new ValidationException("获取数据失败:{0}".L10nFormat(ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Overwrites header columns, including MachineId and ProductionNoteId, directly by Id from
        /// the header stored procedure, skipping non-positive ids and bypassing Statistics.
        /// </summary>
        public virtual void UpdateGrassSilkSummary()
        {
            var grassSilkSummarysData = GetGrassSilkSummarysByStoredProcedure();
            foreach (var item in grassSilkSummarysData)
            {
                if (item.Id > 0)
                {
                    // Columns absent from this list, such as DifferenceQty, WireDrawing and State,
                    // keep their stored values.
                    DB.Update<GrassSilkSummary>()
                             .Set(p => p.FeedingWeight, item.FeedingWeight)
                             .Set(p => p.FinishedQty, item.FinishedQty)
                             .Set(p => p.OutputWeight, item.OutputWeight)
                             .Set(p => p.WarehousingQty, item.WarehousingQty)
                             .Set(p => p.BatchMoisture, item.BatchMoisture)
                             .Set(p => p.BatchMoistureView, item.BatchMoistureView)
                             .Set(p => p.MachineId, item.MachineId)
                             .Set(p => p.ProductionNoteId, item.ProdNoteId)
                             .Where(p => p.Id == item.Id)
                             .Execute();
                }
            }
        }

        //通过存储过程查询数据
        public virtual List<GrassSilkSummaryData> GetGrassSilkSummarysByStoredProcedure()
        {
            List<GrassSilkSummaryData> result = new List<GrassSilkSummaryData>();
            int invOrg = AppRuntime.InvOrg.Value;
            try
            {
                using (var adapter = DbAccesserFactory.Create("MES"))
                {
                    //调用存储过程
                    using (IDataReader dr = adapter.ExecuteReader("LS_GRASSSILK_SUM",
                        CommandType.StoredProcedure,
                         true,
                        adapter.ParameterFactory.CreateParameter("INV_ORG_CODE", invOrg, DbType.Int32, ParameterDirection.Input)))
                    {
                        while (dr.Read())
                        {
                            GrassSilkSummaryData item = new GrassSilkSummaryData();
                            double tempId = -1;
                            // TryParse overwrites the initial -1 even when it fails, but the Id is
                            // assigned only on success.
                            if (double.TryParse(dr["ID"]?.ToString(), out tempId))
                            {
                                item.Id = tempId;
                            }
                            decimal tempFeedingWeight;
                            if (decimal.TryParse(dr["FEEDINGWEIGHT"]?.ToString(), out tempFeedingWeight))
                            {
                                item.FeedingWeight = tempFeedingWeight;
                            }
                            decimal tempFinishedQty;
                            if (decimal.TryParse(dr["FINISHEDQTY"]?.ToString(), out tempFinishedQty))
                            {
                                item.FinishedQty = tempFinishedQty;
                            }
                            decimal tempOutputWeight;
                            if (decimal.TryParse(dr["OUTPUTWEIGHT"]?.ToString(), out tempOutputWeight))
                            {
                                item.OutputWeight = tempOutputWeight;
                            }
                            decimal tempWarehousingQty;
                            if (decimal.TryParse(dr["WAREHOUSINGQTY"]?.ToString(), out tempWarehousingQty))
                            {
                                item.WarehousingQty = tempWarehousingQty;
                            }
                            decimal tempBatchMoisture;
                            if (decimal.TryParse(dr["BATCHMOISTURE"]?.ToString(), out tempBatchMoisture))
                            {
                                item.BatchMoisture = tempBatchMoisture;
                            }
                            item.BatchMoistureView = dr["BATCHMOISTUREVIEW"]?.ToString();
                            double tempMachineId = -1;
                            // MachineId and ProdNoteId are set only when they parse; otherwise the
                            // defaults of GrassSilkSummaryData remain, and the update still writes
                            // those defaults.
                            if (double.TryParse(dr["MACHINEID"]?.ToString(), out tempMachineId))
                            {
                                item.MachineId = tempMachineId;
                            }
                            double tempProdNoteId = -1;
                            if (double.TryParse(dr["PRODNOTEID"]?.ToString(), out tempProdNoteId))
                            {
                                item.ProdNoteId = tempProdNoteId;
                            }
                            result.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading is reported as a validation exception with the
                // original message.
                throw new ValidationException("获取数据失败:{0}".L10nFormat(ex.Message));
            }
            return result;
        }
    }
}
