/*
 * Records material feeding for a work order production note and raises the matching stock-issue
 * documents. UpdateOrCreateProductFeedRecord keeps one running feed record per production note and
 * component and adds one feed detail for each reported batch. CreateWoFeedOrderGroup splits the
 * materials by each item's default warehouse, while CreateWoFeedOrderColorPaste sends them all
 * from the lineside work-order allocation warehouse. Both hand off to CreateWoFeedOrder, which
 * builds a shipping event, creates and finishes the shipping order, and then back-dates its rows.
 * GeneratePMaterialLot numbers a new lot, writes the number into the submitted label data and
 * creates the lot entity.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.DataAuth;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.MES;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.SilkWorkOrders.Configs;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.MES.SilkWorkOrders.ViewModels;
using CYVIVO.PO;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.SO;
using CYVIVO.WMS.Common;
using BusinessTypeLinside = CYVIVO.LES.LinesideWarehouses.Enums.BusinessType;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        /// <summary>
        /// 更新设备制单待补料记录
        /// </summary>
        /// <param name="silkWOProdNote"></param>
        /// <param name="woAssemblyList">这批投入的物料清单</param>
        /// <param name="reportingDetailId"></param>
        private void UpdateOrCreateProductFeedRecord(SilkWOProdNote silkWOProdNote, List<WoAssemblyViewModel> woAssemblyList, double? reportingDetailId, decimal reportQty)
        {
            // Distinct component ids for this batch, so the existing records are loaded in one
            // query; an entry with no Item yields a null id here.
            var itemIds = woAssemblyList.Select(p => p.Item?.Id).Distinct().ToList();

            var exProductFDR = Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == silkWOProdNote.ProductionNoteId && itemIds.Contains(p.ComponentId)).ToList();

            var planQtyTotal = silkWOProdNote.WorkOrder.PlanQty;

            //遍历创建补图表记录
            foreach (var woAssembly in woAssemblyList)
            {
                //如果有，累加
                var pfr = exProductFDR.FirstOrDefault(p => p.ProductionNoteId == silkWOProdNote.ProductionNoteId && p.ComponentId == woAssembly.Item?.Id);
                // Matching record found: quantities are increased inside the database, so the
                // loaded pfr object keeps its old values and is used below only for its Id.
                if (pfr != null)
                {
                    // Both FeedQty and TrueFeedQty grow by this batch's Qty; for example 40 + 15
                    // gives 55. The state is set again to Inspectioned.
                    DB.Update<ProductFeedRecord>()
                           .Where(p => p.ProductionNoteId == silkWOProdNote.ProductionNoteId && p.ComponentId == woAssembly.Item.Id)
                           .Set(p => p.CheckState, CheckStateEnum.Inspectioned)
                           .Set(p => p.TrueFeedQty, p => p.TrueFeedQty + woAssembly.Qty)
                           .Set(p => p.FeedQty, p => p.FeedQty + woAssembly.Qty)
                           .Execute();

                }
                else
                {
                    // A first feed for this component starts both feed quantities at the batch
                    // Qty, and NeedQty takes RequireQty.
                    pfr = new ProductFeedRecord()
                    {
                        ContractNo = silkWOProdNote.ProductionNote.ContractNo,
                        ProductionNoteId = silkWOProdNote.ProductionNoteId,
                        WorkOrderId = silkWOProdNote.WorkOrderId,
                        ComponentId = woAssembly.Item.Id,
                        NeedQty = woAssembly.RequireQty,//总投料数量包含超投的数量
                        FeedQty = woAssembly.Qty,
                        TrueFeedQty = woAssembly.Qty,
                        CheckState = CheckStateEnum.Inspectioned,
                        DataSource = DataSourceEnum.LoadingCollection,
                        PostingDate = DateTime.Now
                    };
                    // Saved before the detail below is built, because the detail stores pfr.Id.
                    RepositoryFactory.Save(pfr);
                    exProductFDR.Add(pfr);
                }


                // 查详情的曲向，放到投料详情里,
                var item = Query<Item>().FirstOrDefault(p => p.Id == woAssembly.Item.Id);
                // Read from the item master for each entry; a missing item gives a null curvature.
                var curvature = item?.Curvature;

                // One detail is saved for each material line, linked to the report detail and to
                // the running record.
                var feeder = new FeedRecordDetail()
                {
                    ReportingDetailId = reportingDetailId,
                    BusinessType = BusinessTypeEnum.Picking,
                    ProductId = woAssembly.Item.Id,
                    Qty = woAssembly.Qty,
                    TheoryRequireQty = Math.Round(woAssembly.RequireQty / planQtyTotal * reportQty, 5),
                    ProductFeedRecordId = pfr.Id,
                    BatchCurvature = (CYVIVO.MES.ProductionNotes.Enum.BatchCurvature)(curvature == "直丝" ? 0 : 1)
                };
                // Each detail is saved one at a time inside the loop, with no batching.
                RepositoryFactory.Save(feeder);
            }
        }

        /// <summary>
        /// 创建工单投料单
        /// </summary>
        private void CreateWoFeedOrderGroup(SilkWOProdNote silkWOProdNote, List<WoAssemblyViewModel> woAssemblyList, SubmitLabelData data, bool IsPRTReport=false)
        {
            // An empty list creates no order at all.
            if (woAssemblyList.Count == 0) return;

            // Every item must have a default warehouse. The check runs before any order is made,
            // and its message lists all the offending item codes, not only the first.
            var withoutWarehouse = woAssemblyList.Where(p => !p.Item.WarehouseId.HasValue).Select(p => p.Item.Code).ToList();
            if (withoutWarehouse.Count > 0)
                throw new ValidationException("物料[{0}]没有配置默认仓库，不能创建工单投料单。".L10nFormat(string.Join(",", withoutWarehouse)));

            //根据物料仓库，不同仓库的物料生成不同的工单投料单
            var groupWarehouse = woAssemblyList.ToLookup(p => p.Item.WarehouseId.Value);

            // Gives one feed order per warehouse. For example, three items in warehouses A, A and
            // B give two orders, with two lines and one line.
            foreach (var all in groupWarehouse)
            {
                // Each group is its own call, so a failure in a later group leaves the orders made
                // by earlier groups in place.
                CreateWoFeedOrder(silkWOProdNote, all.ToList(), all.Key, data, IsPRTReport);
            }
        }

        /// <summary>
        /// 创建色糊工单投料单
        /// </summary>
        private void CreateWoFeedOrderColorPaste(SilkWOProdNote silkWOProdNote, List<WoAssemblyViewModel> woAssemblyList, SubmitLabelData data, bool IsPRTReport=false)
        {
            // An empty list creates no order and does not need a lineside configuration.
            if (woAssemblyList.Count == 0)
                return;

            // 替换出库仓库为，线边仓设置里面 工单投料仓
            var linesideWhEntity = Query<LinesideWarehouse>()
                                  .Where(p => p.BusinessType == BusinessTypeLinside.WO_Allocation)
                                  .Where(p => p.ProcessId == silkWOProdNote.ProductionNote.ProcessId)
                                  .Where(p => p.WipResouceId == silkWOProdNote.ProductionNote.MachineId)
                                  .FirstOrDefault();

            // The process and the machine of the production note must both have a work-order
            // allocation warehouse configured, or the method throws.
            if (linesideWhEntity == null)
                throw new ValidationException("产线线边仓未找到当前机台号[{0}]和工序[{1}]的[工单投料]仓库配置，请维护。".L10nFormat(silkWOProdNote.ProductionNote.Machine.Code, silkWOProdNote.ProductionNote.Process.Code));

            // All items ship from the one lineside warehouse, whatever their own default
            // warehouses are.
            CreateWoFeedOrder(silkWOProdNote, woAssemblyList, linesideWhEntity.WarehouseId, data, IsPRTReport);
        }

        /// <summary>
        /// Builds one shipping event for a single warehouse, creates and finishes the order, then
        /// fixes the dates on the stored rows.
        /// </summary>
        private void CreateWoFeedOrder(SilkWOProdNote silkWOProdNote, List<WoAssemblyViewModel> woAssemblyList, double warehouseId, SubmitLabelData data, bool IsPRTReport = false)
        {
            // Uses the submitted posting date when one is given, otherwise the database time.
            var postingDate = data.PostingDate ?? RepositoryFactory.Find<ProductFeedRecord>().GetDbTime();
            var postingDate3 = postingDate.Date; // 当前日期 00:00:00

            // 07:30 is the shift boundary. Postings from midnight to 07:30 inclusive belong to the
            // previous day.
            var postingDate4 = postingDate3.AddHours(7).AddMinutes(30); // 当前日期 07:30:00，默认的分界线，跨班在这个时间

            var transDate = postingDate; // 变更时间

            // 如果投料时间在 00:00:00 ~ 07:30:00, 给前一天
            if (postingDate >= postingDate3 && postingDate <= postingDate4)
            {
                // For example, a posting at 03:15 on day D gets a transaction date of 03:15 on
                // D-1, while a posting at 07:31 keeps day D.
                transDate = transDate.AddDays(-1);
            }

            // A PRT report with an explicit date skips the shift rule, so its transaction date
            // equals the posting date.
            if (IsPRTReport && data.PostingDate !=null)
            {
                transDate = Convert.ToDateTime(data.PostingDate);
                postingDate = Convert.ToDateTime(data.PostingDate);
            }

            var callEvent = new RemoteSOEvent();
            callEvent.OrderType = (int)OrderType.SOAllocation;
            callEvent.PriorityType = 0; // 普通优先级

            // 生产部门
            callEvent.EnterpriseId = silkWOProdNote.ProductionNote.MachineId;
            callEvent.ShippingWareHouseId = warehouseId;
            callEvent.DeliveryDate = postingDate;
            callEvent.WorkOrderId = silkWOProdNote.WorkOrderId;
            callEvent.IsWo = true;
            callEvent.IsWoShip = true;
            callEvent.ShippingOrderNo = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType((OrderType)callEvent.OrderType);
            callEvent.PostingDate = postingDate;
            // Replaces the machine id set earlier, so the event carries the department found by
            // name, or null if no department has that name.
            callEvent.EnterpriseId = AppRuntime.Service.Resolve<EnterpriseController>().GetDepartmentFromName("生产部")?.Id; // 给生产部门，而不是机台
            callEvent.TransDate = transDate;

            // Only the inventory organization with this exact value takes its shipper code from
            // the reservation controller; every other organization uses the default code.
            if(AppRuntime.InvOrg.Value.ToString()== "1610") //电池片
            {
                callEvent.ShipperCode = AppRuntime.Service.Resolve<CYVIVO.WMS.InvReservations.InvReservationController>().GetInvReservationStorerCode();
            }
            else
            {
                callEvent.ShipperCode = "*"; // 默认货主
            }
            callEvent.DetailList = new List<RemoteSODTLEvent>();

            // Line numbers run across all items and all lot splits in the order, starting at "1".
            var lineNo = 1;

            // 如果是色糊、PR涂氧(审核), 如果库存批号管理，直接自动按时间先进先出分配
            var processPrimaryName = silkWOProdNote.ProductionNote.Process.PrimaryName;
            bool isAutoAllocate;
            // Only these four processes allocate lots on their own; all other processes send plain
            // lines with no lot.
            switch (processPrimaryName)
            {
                case CYVIVO.Core.Processs.Enums.ProcessNameEnum.PrLShen:
                case CYVIVO.Core.Processs.Enums.ProcessNameEnum.SeQuanBAK:
                case CYVIVO.Core.Processs.Enums.ProcessNameEnum.FmPrLShen:
                case CYVIVO.Core.Processs.Enums.ProcessNameEnum.HeJuBAK:
                    isAutoAllocate = true;
                    break;
                default: isAutoAllocate = false; break;
            }

            if (isAutoAllocate)
            {
                foreach (var item in woAssemblyList)
                {
                    // Lot allocation is done only for items whose stock data is batch-managed;
                    // other items get a single line even on these processes.
                    var itemStock = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(item.Item?.Id ?? 0);
                    if (itemStock?.IsBatch == true)
                    {
                        #region 分配批次

                        // 拿取该仓的库存
                        var onHands = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandByWhIdItemId(warehouseId, item.Item?.Id);
                        var reqQty = item.Qty;//数量
                        // On-hand rows are used in the order the query returns them, each taking
                        // as much as it can until the requested quantity is covered.
                        foreach (var dr in onHands)
                        {
                            var availableQty = dr.AvailableQty;
                            // Each pass takes the smaller of available and remaining, so one of
                            // them reaches zero and the loop runs at most once per lot. For
                            // example, a request of 30 against lots of 20 and 15 gives a line of
                            // 20, then a line of 10.
                            while (reqQty > 0M && availableQty > 0M)
                            {
                                var detail = new RemoteSODTLEvent();
                                detail.LineNo = lineNo.ToString();
                                detail.WorkNo = silkWOProdNote.WorkOrder.No;
                                detail.ItemId = item.Item?.Id ?? 0;
                                if (availableQty >= reqQty)
                                    detail.ExpectQty = reqQty;
                                else
                                    detail.ExpectQty = availableQty;
                                detail.AppointLotCode = dr.LotCode;
                                detail.ReservationNo = item.ReserveNo;
                                detail.ReservationLineNo = item.ReserveLineNo;
                                callEvent.DetailList.Add(detail);
                                lineNo++;

                                reqQty -= detail.ExpectQty;
                                availableQty -= detail.ExpectQty;
                            }

                            // Stops reading further lots once the request is covered.
                            if (reqQty <= 0M)
                            {
                                break;
                            }
                        }

                        // 库存不足，不能分配
                        if (reqQty > 0M)
                        {
                            // Thrown before the event is sent, so a shortfall on any item creates
                            // no shipping order for this warehouse.
                            throw new ValidationException("物料:[{0}]没有足够库存进行分配".L10nFormat(item.Item?.Code));
                        }

                        #endregion 分配批次
                    }
                    else
                    {
                        var detail = new RemoteSODTLEvent();
                        detail.LineNo = lineNo.ToString();
                        detail.WorkNo = silkWOProdNote.WorkOrder.No;
                        detail.ItemId = item.Item?.Id ?? 0;
                        detail.ExpectQty = item.Qty;
                        detail.ReservationNo = item.ReserveNo;
                        detail.ReservationLineNo = item.ReserveLineNo;
                        callEvent.DetailList.Add(detail);
                        lineNo++;
                    }
                }
            }
            else
            {
                foreach (var item in woAssemblyList)
                {
                    var detail = new RemoteSODTLEvent();
                    detail.LineNo = lineNo.ToString();
                    detail.WorkNo = silkWOProdNote.WorkOrder.No;
                    detail.ItemId = item.Item?.Id ?? 0;
                    detail.ExpectQty = item.Qty;
                    detail.ReservationNo = item.ReserveNo;
                    detail.ReservationLineNo = item.ReserveLineNo;
                    callEvent.DetailList.Add(detail);
                    lineNo++;
                }
            }

            var callEventMsg = new RemoteWorkFeedSOEvent();
            callEventMsg.RemoteSOEventList = new List<RemoteSOEvent>() { callEvent };
            // The order is created and finished in one call; the rows changed below already exist
            // once it returns.
            AppRuntime.Service.Resolve<ShippingOrderController>().CreateShippingOrderAndFinish(callEventMsg);

            var transDateTime = callEvent.PostingDate; // 随着时间变换

            // 获取单头
            var orderId = Query<ShippingOrder>().Where(p => p.No == callEvent.ShippingOrderNo).Select(p => p.Id).FirstOrDefault()?.Id;
            if (!orderId.HasValue)
                throw new ValidationException("数据异常，创建工单投料单[{0}]失败。".L10nFormat(callEvent.ShippingOrderNo));

            // 变更详情单的单据时间(为了填写个单据日期)
            DB.Update<ShippingOrderDetail>().Set(p => p.UpdateDate, transDateTime).Where(p => p.ShippingOrderId == orderId).Execute();

            // 直接在这里修改 交易的日期，要不然报表统计不上
            if (postingDate >= postingDate3 && postingDate <= postingDate4)
            {
                // Rewrites the stock transactions of this order to the shifted day, so reports
                // count them on the shift's day. The check reuses the 07:30 window, and for a PRT
                // report with a date the value matches the posting date.
                DB.Update<InvTransaction>().Where(p => p.BillId == orderId && p.BillNo == callEvent.ShippingOrderNo).Set(p => p.TransactionDate, transDate).Execute();
            }
        }

        private void GeneratePMaterialLot(SilkWOProdNote silkWOProdNote, SubmitLabelData data)
        {
            // A lot numbering rule must be configured; NumberRuleId is read with .Value and so
            // must be set.
            var config = ConfigService.GetConfig<PMaterialLotRuleConfigValue>(new PMaterialLotRuleConfig(), typeof(SilkWOProdNote));
            if (config == null || config.NumberRule == null)
                throw new ValidationException("未找到P料批次编码规则配置,请检查规则配置".L10N());
            // 获取P料批次号
            var pMaterialLotCode = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRuleId.Value, 1).FirstOrDefault();
            // Asks for one number from the rule, and the same code goes into both the on-hand lot
            // and the product batch fields.
            data.OnhandLot = pMaterialLotCode;
            data.ProductBatch = pMaterialLotCode;
            // These fields are set before the lot is created because the creation call receives
            // this same data object.
            data.ParameterFirst = true;
            // 创建批次实体
            AppRuntime.Service.Resolve<ProductLotController>().CreatePMaterialProductLot(silkWOProdNote, data);
        }
    }
}
