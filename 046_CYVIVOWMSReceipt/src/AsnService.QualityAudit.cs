/*
 * Audits a batch of ASN receipts and moves the stock on their item labels. The ASN serial rows,
 * item labels, workshop ids, packing SNs, lots and warehouses are loaded first. Then, inside one
 * WMS transaction, each ASN is marked audited and released. Its labels go through shipping-order
 * creation, on-hand updates, stock-order return quantities and withdrawal records before their
 * stock fields are cleared. After commit, ASNs outside one transaction type go to collection and
 * an ERP inventory update; CheckLotData separately validates lot attributes for batch-managed
 * items.
 */
#region 命名空间引用

using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Exceptions;
using CYVIVO.Core.Items;
using CYVIVO.Core.Warehouses;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.LES;

using CYVIVO.LES.StockOrders.Service;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Rbac.Security;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.Resources;
using CYVIVO.Inventory;
using CYVIVO.Packages;
using CYVIVO.WMS.Shipment;
using CYVIVO.LES.StockOrders;
using CYVIVO.LES.RetreatItemManage;
using CYVIVO.Resources.WipResources;

#endregion

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        public virtual void QualityAuditAsnData(EntityList<Asn> asnList)
        {
            // Serial rows for every ASN are fetched in one query, and their SN strings select the
            // item labels that the per-ASN loop later filters in memory.
            List<double> asnIds = asnList.Select(p => p.Id).ToList();
            EntityList<AsnSn> asnSnList = Resolve<AsnService>().GetAsnSnByAsnIdList(asnIds);
            List<string> snList = asnSnList.Select(p => p.SN).ToList();
            EntityList<CYVIVO.Packages.ItemLabels.ItemLabel> itemLabels = Resolve<ItemLabelController>().GetItemLabelDatas(snList);


            // Labels without a work order, or whose work order is absent from the returned
            // dictionary, keep their existing WorkShopId.
            var woIds = itemLabels.Where(p => p.WorkOrderId.HasValue).Select(p => p.WorkOrderId.Value).Distinct().ToList();
            var woWorkShopDic = Resolve<CYVIVO.MES.WorkOrders.WorkOrderController>().CreateWorkOrderWorkShopDic(woIds);
            itemLabels.ForEach(p =>
            {
                if (p.WorkOrderId.HasValue && woWorkShopDic.TryGetValue(p.WorkOrderId.Value, out double workShopId))
                {
                    p.WorkShopId = workShopId;
                }
            });

            // These packing SNs and lots are loaded once for the whole batch and passed unchanged
            // to every ItemLabelUpdateOnHand call below.
            var labelSns = Resolve<PackingLabelSnService>().GetPackingLabelSns(snList, new EagerLoadOptions().LoadWithViewProperty());
            var lots = Resolve<LotController>().GetLots(labelSns.Select(a => a.Lot).Distinct().ToList());
            var whs = Resolve<WarehouseController>().GetWarehouse();

            // The employee's Code is read for each on-hand update inside the loop, so it is loaded
            // once before the transaction.
            Employee emp = Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeById(AppRuntime.IdentityId);
            // Every save below shares this WMS transaction; nothing is committed until
            // scope.Complete.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                asnList.ForEach(p =>
                {
                    p.AsnState = AsnState.Audit;
                    p.IsRelease = true;
                    p.ReleaserId = AppRuntime.IdentityId;
                    p.ReleaseDate = DateTime.Now;
                    p.AsnDetailList.ForEach(g => g.AsnState = AsnState.Audit);
                    var sns = asnSnList.Where(q => q.AsnId == p.Id).ToList();
                    List<string> labelNos = sns.Select(q => q.SN).ToList();
                    // Only labels whose Label matches one of this ASN's SNs take part; SNs with no
                    // loaded label are silently dropped.
                    EntityList<CYVIVO.Packages.ItemLabels.ItemLabel> labels = itemLabels.Where(q => labelNos.Contains(q.Label)).AsEntityList();//获取自制品流转卡
                    // Duplicate SN rows are summed, e.g. two rows for one SN with Qty 3 and 2 give
                    // 5, which becomes that label's RemainQty; labels without an entry keep their
                    // old RemainQty.
                    Dictionary<string, decimal> asnSnDic = sns.GroupBy(s => s.SN).ToDictionary(s => s.Key, k => k.Sum(q => q.Qty));

                    labels.ForEach(l =>
                    {
                        if (asnSnDic.TryGetValue(l.Label, out decimal qty))
                        {
                            l.RemainQty = qty;
                        }
                    });

                    // One shipping order is created per work order and workshop and, within that,
                    // per warehouse id and code pair.
                    labels.GroupBy(g => new { g.WorkOrderNo, g.WorkShopId, g.WorkOrderId }).ForEach(g =>
                    {
                        g.GroupBy(f => new { f.WarehouseId, f.WarehouseCode }).ForEach(f =>
                        {
                            var wh = whs.FirstOrDefault(a => a.Id == f.Key.WarehouseId);
                            // A group is skipped unless its warehouse id is found among all
                            // warehouses and that warehouse's code equals the code stored on the
                            // labels.
                            if (wh != null && wh.Code == f.Key.WarehouseCode)
                            {
                                var dataCreate = new MesMoveCreateSoData
                                {
                                    WorkShopId = g.Key.WorkShopId,
                                    BillNo = g.Key.WorkOrderNo,
                                    MesLabelDatas = new List<MesLabelData>()
                                };
                                f.ForEach(a =>
                                {
                                    var labelData = new MesLabelData
                                    {
                                        LabelNo = a.Label,
                                        LineNo = "",
                                        StorageLocationId = a.StorageLocationId.GetValueOrDefault(),
                                        WarehouseId = a.WarehouseId.Value,
                                        WarehouseCode = a.WarehouseCode,
                                    };
                                    dataCreate.MesLabelDatas.Add(labelData);
                                });
                                Resolve<ICreateSo>().CreateShippingOrderByLes(dataCreate, false);
                            }
                        });

                    });

                    labels.GroupBy(g => new { g.WorkOrderId, g.WorkOrderNo, g.WorkShopId }).ForEach(g =>
                    {
                        // Only labels carrying a warehouse code are posted to on-hand, and a
                        // missing work order id is passed as 0.
                        var hasWhCodeLabels = g.Where(f => !f.WarehouseCode.IsNullOrEmpty()).ToList();
                        Resolve<IReceiptController>().ItemLabelUpdateOnHand(labelSns, hasWhCodeLabels, g.Key.WorkOrderNo, g.Key.WorkShopId, g.Key.WorkOrderId.GetValueOrDefault(), emp.Code, lots);
                    });

                    // Order matters: the stock-order update and the withdrawal records both read
                    // the RemainQty set above, so they must run before the labels are zeroed
                    // below.
                    UpdateStockOrderSn(labels, p);// 更新备货单

                    CreateMaterialWithdrawals(labels, p);

                    // After every consumer has used the quantities, each label is emptied, with
                    // zero quantity and no warehouse or location, and then saved.
                    labels.ForEach(itemLabel =>
                    {
                        itemLabel.RemainQty = 0M;
                        itemLabel.WarehouseId = null;
                        itemLabel.StorageLocationId = null;
                    });
                    Save(labels);
                });
                Save(asnList);

                // ASNs with this transaction name are left out of both the collection call and the
                // ERP inventory update.
                List<double> asnIdss = asnList.Where(p => p.TransactionName != "良品退料").Select(p => p.Id).ToList();
                Resolve<AsnController>().CollectAsn(asnIdss, false);
                // Completing first means the ERP update runs after the WMS work is committed,
                // though still inside the using block.
                scope.Complete();

                // Skipped when the batch is empty or every ASN carries the excluded transaction
                // name.
                if (asnIdss.Count() > 0)
                    Resolve<IMesReturnItem>().UpdateInventoryByErp(asnIdss);//ERP库存
            }
        }

        /// <summary>
        /// LES.ShipPlan.StockOrderSn 状态更新
        /// </summary>
        public virtual void UpdateStockOrderSn(EntityList<CYVIVO.Packages.ItemLabels.ItemLabel> labels, Asn asn)
        {
            // Label numbers are mapped to stock-order SNs; the map's keys fetch the StockOrderSn
            // rows, whose detail ids fetch the details. For the excluded transaction name these
            // lookups run but nothing is updated.
            List<string> labelNos = labels.Select(p => p.Label).ToList();
            Dictionary<string, string> snDic = Resolve<StockOrderSnService>().GetSnsForReturn(labelNos);
            EntityList<StockOrderSn> stockSns = Resolve<StockOrderSnService>().GetStockOrderSnsForReturn(snDic.Select(p => p.Key).ToList());
            List<double> dtlIds = stockSns.Select(a => a.StockOrderDetailId).Distinct().ToList();
            EntityList<StockOrderDetail> dtls = Resolve<StockOrderDetailService>().GetStockOrderDetails(dtlIds);
            if (asn.TransactionName != "作业不良退料")
                UpdateReturnData(labels, dtls, stockSns);
        }

        private void UpdateReturnData(EntityList<CYVIVO.Packages.ItemLabels.ItemLabel> labels, EntityList<StockOrderDetail> dtls, EntityList<StockOrderSn> stockSns)
        {
            List<string> labelNos = labels.Select(f => f.Label).ToList();
            Dictionary<string, string> snDic = Resolve<StockOrderSnService>().GetSnsForReturn(labelNos);
            List<string> snLabels = snDic.Select(p => p.Key).ToList();
            List<string> hasUseSns = new List<string>();

            // Rows are grouped by stock-order detail, highest id first. hasUseSns keeps an SN
            // already counted in one group from being counted again in a later group.
            stockSns.Where(f => snLabels.Contains(f.Sn)).GroupBy(f => f.StockOrderDetailId).OrderByDescending(f => f.Key).ForEach(p =>
            {
                var hasUnUseSns = p.Where(a => !hasUseSns.Contains(a.Sn)).ToList();
                // Holds the group's return total before this update, which is needed later to
                // adjust the detail; null quantities are ignored by Sum.
                decimal? hsaReturnQty = hasUnUseSns.Sum(TempN => TempN.ReturnQty);
                hasUnUseSns.ForEach(a =>
                {
                    // snDic maps a stock-order SN to its label number, so each row adds that
                    // label's RemainQty. For example, ReturnQty 2 plus RemainQty 3 gives 5, which
                    // is Completed if ShipQty is 5 and Receiving otherwise.
                    a.ReturnQty = a.ReturnQty == null ? labels.FirstOrDefault(q => q.Label == snDic[a.Sn]).RemainQty : (a.ReturnQty + labels.FirstOrDefault(q => q.Label == snDic[a.Sn]).RemainQty);
                    a.State = a.ReturnQty == a.ShipQty ? ReceiveState.Completed : ReceiveState.Receiving;
                });

                decimal sumReturnQty = hasUnUseSns.Sum(a => a.ReturnQty.Value);
                var dtl = dtls.FirstOrDefault(a => a.Id == p.Key);
                if (dtl != null) //更新LES备货单明细退货量
                {
                    // The detail's ReturnQty changes only by the group's difference, e.g. detail
                    // 10, old group total 2, new total 5 gives 13.
                    dtl.ReturnQty = dtl.ReturnQty - hsaReturnQty.GetValueOrDefault() + sumReturnQty;
                }

                var tempList = p.Where(a => !hasUseSns.Contains(a.Sn)).Select(a => a.Sn).ToList();
                hasUseSns.AddRange(tempList);

                // Both lists are saved in full after each group, inside the caller's transaction.
                Save(stockSns);
                Save(dtls);
            });

        }

        public virtual void CreateMaterialWithdrawals(EntityList<CYVIVO.Packages.ItemLabels.ItemLabel> itemLabels, Asn asn)
        {
            // The database time is read once, so every record from this call gets the same
            // WithdrawalDate.
            DateTime dbtime = RF.Find<MaterialWithdrawalRecord>().GetDbTime();
            EntityList<MaterialWithdrawalRecord> matWithRecords = new EntityList<MaterialWithdrawalRecord>();
            // One record is made per label, and the whole remaining quantity is recorded as
            // withdrawn.
            foreach (var label in itemLabels)
            {
                MaterialWithdrawalRecord matWithRecord = new MaterialWithdrawalRecord();
                matWithRecord.ItemLabel = label.Label;
                matWithRecord.RemainQty = label.RemainQty;
                matWithRecord.WithdrawalQty = label.RemainQty;
                matWithRecord.BatchNo = label.ProductBatch;
                matWithRecord.WithdrawalDate = dbtime;
                matWithRecord.WithdrawalById = AppRuntime.IdentityId;
                matWithRecord.ItemId = label.ItemId;

                // The resource comes from the ASN's work order and is set only when it is present
                // and non-zero.
                if (asn.WorkOrder != null && asn.WorkOrder.ResourceId != null && asn.WorkOrder.ResourceId != 0)
                {
                    matWithRecord.ResourceId = asn.WorkOrder.ResourceId;
                }
                if (label.WorkOrderId != 0)
                {
                    matWithRecord.WorkOrderId = label.WorkOrderId;
                }
                // The workshop is taken from the WipResource found by ResourceId and stays null
                // when no resource is found.
                var res = RF.GetById<WipResource>(matWithRecord.ResourceId);
                matWithRecord.WorkShopId = res?.WorkShopId;
                matWithRecords.Add(matWithRecord);
            }
            Save(matWithRecords);
        }

        public virtual void FunctionByType(OrderType orderType, List<Asn> asns)
        {
            return;
        }

        public virtual void PurchaseInToErp(List<Asn> asns)
        {
            return;
        }


        /// <summary>
        /// 检查批次属性
        /// </summary>
        /// <param name="itemStockData"></param>
        /// <param name="asnDtl"></param>
        public virtual void CheckLotData(ItemStockData itemStockData, AsnDetail asnDtl)
        {
            var itemExtController = Resolve<ItemExtController>();
            // Only batch-managed items are checked, and they must have at least one batch program
            // detail, otherwise a ValidationException naming the item code is thrown.
            if (itemExtController.CheckIsBatch(itemStockData))
            {
                EntityList<ItemBatchProgramDetail> itemBatchProgramDetails = Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(asnDtl.ItemId);
                if (itemBatchProgramDetails.Count == 0)
                    throw new ValidationException("物料编号[{0}]有设置批次管理属性,未维护批次方案!".L10nFormat(asnDtl.Item.Code));

                // Each lot attribute value is checked against the item's batch program details
                // under its own attribute name.
                ValidateLotAttribute(asnDtl.LotAtt01, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt01");
                ValidateLotAttribute(asnDtl.LotAtt02, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt02"); 
                ValidateLotAttribute(asnDtl.LotAtt04, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt04"); 
                ValidateLotAttribute(asnDtl.LotAtt05, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt05");
                ValidateLotAttribute(asnDtl.LotAtt06, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt06");
                ValidateLotAttribute(asnDtl.LotAtt07, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt07");
                ValidateLotAttribute(asnDtl.LotAtt08, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt08");
                ValidateLotAttribute(asnDtl.LotAtt09, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt09");
                ValidateLotAttribute(asnDtl.LotAtt10, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt10");
                ValidateLotAttribute(asnDtl.LotAtt11, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt11"); 
                ValidateLotAttribute(asnDtl.LotAtt12, asnDtl.Item.Code, itemBatchProgramDetails, "LotAtt12");
            }
        }
    }
}
