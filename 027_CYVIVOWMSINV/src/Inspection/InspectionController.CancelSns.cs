/*
 * Handles inventory inspection orders: it creates an order from on-hand records and passes it to
 * Inspection, cancels orders, reads and deletes the order's SN rows, and reports an order's state.
 * SetInvTransaction turns inspection details into InvCollectData stock movements between an
 * on-hand state and Freeze at the same location and LPN. It fills a list that the caller owns.
 * InspectionCancel closes details, cancels rechecks and resets SN states, then posts all collected
 * movements through InvTransactionController in one call. Cancel, SN delete and create each run
 * their writes inside one "WMS" transaction scope and call Complete only as the last step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Inspections;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.INV.Inspection
{
	/// <summary>
	/// 冻结控制器类
	/// </summary>
    public partial class InspectionController : CYVIVO.DomainController, IIqcRecheck
    {
        #region 库存事务
        /// <summary>
        /// Appends one InvCollectData per detail to collectDatas. The type argument picks the
        /// movement: 0 moves Qty from OldOnhandState into Freeze, 1 moves it from Freeze back to
        /// OldOnhandState, 2 fills only the Freeze source side, and 3 fills only the destination
        /// side with the detail's OnhandState. Any other nonzero value sets only Qty.
        /// </summary>
        private void SetInvTransaction(InventoryInspection inv, EntityList<InventoryInspectionDetail> details, List<InvCollectData> collectDatas, TransactionType transactionType, int type = 0, Lot newLot = null)
        {
            // Per-call cache, so details that share an OldLotId load that lot only once. For
            // example, two details with OldLotId 5 cost one RF.GetById call.
            List<Lot> lots = new List<Lot>();
            details.ForEach(p =>
            {
                InvTransactionData transactionData = CreateTransactionData(inv, p, transactionType);
                Lot lot = null;
                // With type 3 every detail uses the supplied newLot. If newLot is null, the lookup
                // below falls back to the detail's old lot.
                if (type == 3)
                {
                    lot = newLot;
                }
                else
                {
                    lot = lots.FirstOrDefault(f => f.Id == p.OldLotId);
                }
                if (lot == null)
                {
                    // Only a lot loaded here goes into the cache. A newLot passed in for type 3 is
                    // never added to it.
                    lot = RF.GetById<Lot>(p.OldLotId, null);
                    lots.Add(lot);
                }
                StockTrans stockTrans = new StockTrans();
                // Types 1, 2 and 3 all move Qty but differ in which ends are set. Type 1 sets both
                // ends, which gives a full unfreeze at the same location and LPN.
                if (type != 0)
                {
                    if (type == 2 || type == 1)
                    {
                        stockTrans.FromLocationId = p.StorageLocationId;
                        stockTrans.FromLpn = p.Lpn;
                        stockTrans.FromOnhandState = OnhandState.Freeze;
                    }
                    if (type == 3 || type == 1)
                    {
                        stockTrans.ToLocationId = p.StorageLocationId;
                        stockTrans.ToLpn = p.Lpn;
                        if (type == 1)
                        {
                            // Type 1 restores the state the stock had before it was frozen. Type 3
                            // instead uses the detail's current OnhandState.
                            stockTrans.ToOnhandState = p.OldOnhandState;
                        }
                        else
                        {
                            stockTrans.ToOnhandState = p.OnhandState;
                        }
                    }
                    stockTrans.Qty = p.Qty;
                }
                else
                {
                    // Type 0 is the freeze direction, from the detail's previous state into
                    // Freeze, with source and destination location and LPN the same.
                    stockTrans.FromLocationId = p.StorageLocationId;
                    stockTrans.FromLpn = p.Lpn;
                    stockTrans.FromOnhandState = p.OldOnhandState;
                    stockTrans.ToLocationId = p.StorageLocationId;
                    stockTrans.ToLpn = p.Lpn;
                    stockTrans.ToOnhandState = OnhandState.Freeze;
                    stockTrans.Qty = p.Qty;
                }
                // State validation is switched off for this movement. The item extension property
                // is copied from the detail onto the movement.
                InvCollectData collectData = new InvCollectData()
                {
                    item = p.Item,
                    lot = lot,
                    stockTrans = stockTrans,
                    baseTransactionData = transactionData,
                    isValidateState = false,
                    isNotCheckNone = true
                };
                collectData.ItemExtProp = p.ItemExtProp;
                collectData.ItemExtPropName = p.ItemExtPropName;
                collectDatas.Add(collectData);
            });
        }

        /// <summary>
        /// Copies header fields (order type, transaction subtype, bill id and number) from the
        /// order and line fields (storer, project, task, remark, line number) from the detail. It
        /// does not touch stock quantities.
        /// </summary>
        public virtual InvTransactionData CreateTransactionData(InventoryInspection inv, InventoryInspectionDetail detail, TransactionType transactionType)
        {
            InvTransactionData data = new InvTransactionData();
            data.OrderType = inv.OrderType;
            data.TransactionId = inv.TransactionId;
            data.StorerCode = detail.StorerCode;
            data.ProjectNo = detail.ProjectNo;
            data.BillId = inv.Id;
            data.BillNo = inv.No;
            data.BillDetailId = detail.Id;
            data.BillDetailNo = detail.LineNo;
            data.Remark = detail.Remark;
            data.TaskNo = detail.TaskNo;
            data.TransactionType = transactionType;
            return data;
        }
        #endregion

        #region 取消报检
        /// <summary>
        /// Checks every order before any write. If no order is found, or any order is not in the
        /// Inspect state, the call throws and nothing is saved.
        /// </summary>
        public virtual void InspectionCancel(List<double> invIdlist)
        {
            PackingLabelSnService packingLabelSnService = ServiceRegistry.Resolve<PackingLabelSnService>();
            EntityList<InventoryInspection> invList = GetInventoryInspections(invIdlist);
            if (invList.Count == 0)
            {
                throw new ValidationException("查询不到单据".L10N());
            }
            if (invList.Any(p => p.InvInspectState != InvInspectState.Inspect))
            {
                throw new ValidationException("检测到状态不是报检的单据!".L10N());
            }
            // A ValidationException thrown inside the loop leaves the scope without Complete, so
            // saves made for earlier orders in the same call are not completed.
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                List<string> snList = new List<string>();
                List<InvCollectData> collectDatas = new List<InvCollectData>();
                invList.ForEach(p =>
                {
                    EntityList<IqcRecheck> rechecks = GetIqcRechecks(p.Id);
                    // A recheck whose IsToQms is true blocks cancelling that order. A null IsToQms
                    // counts as false.
                    if (rechecks.Any(f => f.IsToQms.GetValueOrDefault()))
                    {
                        throw new ValidationException("单据[{0}]在IQC复检中的记录已经传QMS，不能取消!".L10nFormat(p.No));
                    }
                    EntityList<InventoryInspectionDetail> details = GetInventoryInspectionDetails(p.Id);
                    // Every detail is set to Closed and saved before
                    // InventoryInspectionUpdateState is called for the order.
                    details.ForEach(f => f.InventoryLineState = InventoryLineState.Closed);
                    RepositoryFactory.Save(details);
                    InventoryInspectionUpdateState(p);
                    rechecks.ForEach(f => f.QuaInspectionState = QuaInspectionState.Cancel);
                    RepositoryFactory.Save(rechecks);
                    if (p.InventoryInspectionSnList.Count > 0)
                    {
                        snList.AddRange(p.InventoryInspectionSnList.Select(f => f.SN).ToList());
                    }
                    // Type 1 builds movements from Freeze back to each detail's OldOnhandState,
                    // using the details just closed.
                    SetInvTransaction(p, details, collectDatas, TransactionType.CancelInspection, 1, null);
                });
                // Resets the SNs of all cancelled orders to Locationed in a single call, even when
                // no order had SNs.
                packingLabelSnService.UpdatePackingLabelSnState(snList, SNState.Locationed, null);
                RepositoryFactory.Save(invList);
                // Stock movements for all orders are posted together after the entity saves, still
                // inside the same transaction.
                ServiceRegistry.Resolve<InvTransactionController>().InvTransaction(collectDatas);
                trans.Complete();
            }
        }
        #endregion

        #region 报检SN
        public virtual EntityList<InventoryInspectionSn> GetInventoryInspectionSns(List<double> idList)
        {
            EntityList<InventoryInspectionSn> result = new EntityList<InventoryInspectionSn>();
            // Splits the id list into chunks of 1000 per query. For example, 2500 ids give three
            // queries of 1000, 1000 and 500.
            DataProcessEx.SplitDataExecute(idList, sons =>
            {
                result.AddRange(Query<InventoryInspectionSn>().Where(p => sons.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
            }, 1000);
            return result;
        }

        public virtual EntityList<InventoryInspectionSn> GetInventoryInspectionSnByBillIds(List<double> billIdList)
        {
            // Duplicate bill ids are removed before the list is split into query batches.
            return EntityQueryerExtension.SplitContains<InventoryInspectionSn, double>(billIdList.Distinct(), billIds =>
            {
                IEntityQueryer<InventoryInspectionSn> queryer = Query<InventoryInspectionSn>().Where(p => billIds.Contains(p.InventoryInspectionId));
                return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual EntityList<InventoryInspectionSn> GetInventoryInspectionSnByDetailIds(List<double> detailIdList)
        {
            // Duplicate detail ids are removed before the list is split into query batches.
            return EntityQueryerExtension.SplitContains<InventoryInspectionSn, double>(detailIdList.Distinct(), dtlIds =>
            {
                IEntityQueryer<InventoryInspectionSn> queryer = Query<InventoryInspectionSn>().Where(p => dtlIds.Contains(p.InventoryInspectionDetailId));
                return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual EntityList<InventoryInspectionSn> GetInvInspectionSnDatas(double parId)
        {
            return Query<InventoryInspectionSn>().Where(p => p.InventoryInspectionId == parId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual bool CheckDetailIsExistSn(List<double> detailIds)
        {
            // Runs as one query with no batching, and returns true when at least one SN row
            // references any of the given details.
            return Query<InventoryInspectionSn>().Where(p => detailIds.Contains(p.InventoryInspectionDetailId)).Count() > 0;
        }

        public virtual InventoryInspectionSn GetInvInspectionSnData(double parId, string sN)
        {
            // Returns null when the order has no SN row with that exact SN.
            return Query<InventoryInspectionSn>().Where(p => p.InventoryInspectionId == parId && p.SN == sN).FirstOrDefault(null);
        }

        /// <summary>
        /// Deletes SN rows, frees their SNs back to Locationed and removes their inspection label
        /// assignments. An empty or unknown id list returns without any write.
        /// </summary>
        public virtual void InvInspSnDeleteData(List<double> snIdList)
        {
            PackingLabelSnService packingLabelSnService = ServiceRegistry.Resolve<PackingLabelSnService>();
            EntityList<InventoryInspectionSn> snEntities = GetInventoryInspectionSns(snIdList);
            if (snEntities.Count == 0)
            {
                return;
            }
            // The Created-state check reads only the order of the first SN entity loaded.
            InventoryInspection inv = snEntities.FirstOrDefault().InventoryInspection;
            if (inv.InvInspectState != InvInspectState.Created)
            {
                throw new ValidationException("库存报检单状态不是创建!".L10N());
            }
            List<string> snList = snEntities.Select(p => p.SN).ToList();
            // Rows are only marked Deleted here. They are removed when the save runs inside the
            // transaction below.
            snEntities.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(snEntities);
                packingLabelSnService.UpdatePackingLabelSnState(snList, SNState.Locationed, null);
                if (snList.Any())
                {
                    // Removes the label assignments for these SNs, with TransType.Inspection
                    // passed for both transaction-type arguments.
                    ServiceRegistry.Resolve<PackingLabelAssignController>().DeleteHigestLabelAssigns(snList, TransType.Inspection, TransType.Inspection);
                }
                trans.Complete();
            }
        }
        #endregion

        #region 创建报检单
        /// <summary>
        /// 创建报检单,默认保存后创建冻结单
        /// </summary>
        /// <param name="onhandIds">现有量Id列表</param>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="reasonId">来源Id</param>
        /// <returns>报检单单号</returns>
        public virtual string CreateInspectionData(List<double> onhandIds, double warehouseId, double reasonId)
        {
            PackingLabelSnService labelSnService = ServiceRegistry.Resolve<PackingLabelSnService>();
            string retCode = string.Empty;
            //取得现有量
            EntityList<LotLpnOnhand> lotLpnOnhandList = ServiceRegistry.Resolve<InvOnhandController>().GetLotLpnOnhand(onhandIds, null);
            // No matching on-hand record stops the call before any order is built.
            if (lotLpnOnhandList.Count == 0)
            {
                throw new ValidationException(@"未找到库存数据，无法进行冻结操作!".L10N());
            }
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                InventoryInspection inv = new InventoryInspection();
                inv.No = GetInventoryInspectionCode();
                inv.TransDate = DateTime.Now;
                inv.InspectionType = InspectionType.客户退货不良;
                inv.InvInspectState = InvInspectState.Created;
                inv.ReasonId = reasonId;
                inv.WarehouseId = warehouseId;
                inv.PriorityType = PriorityType.汇整投库;
                inv.IsSameBatchMerge = false;
                inv.SourceType = SourceType.Request;
                // Uses the first transaction subtype returned for the ReportInspection order type,
                // and throws when none exists.
                CYVIVO.Inventory.Transactions.Transaction trans1 = ServiceRegistry.Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetTransactions(OrderType.ReportInspection).FirstOrDefault();
                if (trans1 == null)
                {
                    throw new ValidationException("没有找到单据大类是[{0}]的单据小类，请先维护".L10nFormat(OrderType.ReportInspection.ToLabel()));
                }
                inv.TransactionId = trans1.Id;
                inv.OrderType = OrderType.ReportInspection;
                // Assigns the Id now so the details and SN rows built below can reference inv.Id
                // before the order is saved.
                inv.GenerateId();

                EntityList<InventoryInspectionSn> invSns = new EntityList<InventoryInspectionSn>();
                int lineNo = 1;
                lotLpnOnhandList.ForEach(lotLpnOnhand =>
                {
                    InventoryInspectionDetail detail = new InventoryInspectionDetail();
                    // The next line number is one more than the highest numeric LineNo, and a
                    // non-numeric LineNo counts as 1. For example, existing "1" and "2" give "3".
                    // lineNo is only the TryParse output, so its starting value of 1 is never
                    // read.
                    string dtlLineNo = inv.InventoryInspectionDetailList.Count == 0 ? "1" : inv.InventoryInspectionDetailList.Max(p =>
                    {
                        if (int.TryParse(p.LineNo, out lineNo))
                        {
                            return lineNo + 1;
                        }
                        else return 1;
                    }).ToString();
                    detail.LineNo = dtlLineNo;
                    detail.InventoryLineState = InventoryLineState.Created;
                    detail.ItemId = lotLpnOnhand.ItemId;
                    //生成现品票扩展属性
                    detail.ItemExtProp = lotLpnOnhand.ItemExtProp;
                    detail.LotLpnOnhandId = lotLpnOnhand.Id;
                    //检验次数
                    ItemStockData itemStockData = ServiceRegistry.Resolve<ItemExtController>().GetItemStockData(detail.ItemId, new EagerLoadOptions().LoadWithViewProperty());
                    // If the item has no stock data, MaxReinspectCount falls back to 0.
                    detail.MaxReinspectCount = itemStockData == null ? 0 : itemStockData.ItemRecheckProgramCount;
                    // The detail takes the full available quantity of the on-hand record.
                    detail.Qty = lotLpnOnhand.AvailableQty;
                    // Assigns the detail Id before the SN rows below copy it.
                    detail.GenerateId();
                    inv.InventoryInspectionDetailList.Add(detail);

                    // Collects SNs in Locationed state that match every dimension of the on-hand
                    // record: warehouse, item, lot, location, LPN, storer, project, task,
                    // extension property and on-hand state.
                    IList<LabelSnLocationData> tmpList = labelSnService.GetLabelSnLocationDatas(lotLpnOnhand.WarehouseId, lotLpnOnhand.ItemId, lotLpnOnhand.LotCode,
                        lotLpnOnhand.StorageLocationId, lotLpnOnhand.Lpn, lotLpnOnhand.StorerCode, lotLpnOnhand.ProjectNo, lotLpnOnhand.TaskNo,
                        lotLpnOnhand.ItemExtProp, SNState.Locationed, lotLpnOnhand.State, null);
                    if (tmpList.Any())
                    {
                        tmpList.ForEach(p =>
                        {
                            InventoryInspectionSn sn = new InventoryInspectionSn();
                            sn.SN = p.Sn;
                            sn.ItemId = p.ItemId;
                            sn.Qty = p.Qty;
                            sn.InventoryInspectionDetailId = detail.Id;
                            sn.InventoryInspectionId = inv.Id;
                            sn.LotCode = lotLpnOnhand.LotCode;
                            sn.LineNo = detail.LineNo;
                            invSns.Add(sn);
                        });
                    }
                });
                // The order is saved before its SN rows, and SN rows are saved only when at least
                // one was found.
                RepositoryFactory.Save(inv);
                if (invSns.Count > 0)
                {
                    //保存SN列表
                    RepositoryFactory.Save(invSns);
                }
                retCode = inv.No;
                // Passes the new order's Id to Inspection inside the same transaction, so an
                // exception there leaves the scope without Complete.
                Inspection(new List<double>() { inv.Id }, false);//冻结
                trans.Complete();
            }
            return retCode;
        }
        #endregion

        #region 供外部访问
        public virtual InvInspectState GetState(double soId)
        {
            IEntityQueryer<InventoryInspection> queryer = Query<InventoryInspection>().Where(p => p.Id == soId);
            queryer.Select(p => p.InvInspectState);
            // Selects only the state column. When no order has this id, FirstOrDefault returns the
            // enum's default value rather than throwing.
            return queryer.FirstOrDefault<InvInspectState>();
        }
        #endregion

    }
}
