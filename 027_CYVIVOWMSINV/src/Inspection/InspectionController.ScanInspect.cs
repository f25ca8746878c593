/*
 * Handles scan-driven stock inspection and the write-back of IQC recheck results. ScanData checks
 * a scanned serial label, its item and its single unlocked stock row, then calls
 * CreateInvInspection. CreateInvInspection saves an inspection header, one detail line and serial
 * rows in one WMS transaction, runs Inspection on the new header, fills the scan reply and locks
 * the labels. UpdateIqcRecheck copies recheck results onto the matching IQC recheck records and
 * passes each one to QuaInspection inside a single transaction. GetInspLotLpnOnhands builds a
 * stock query from label data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Inspections;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Labels;
using CYVIVO.Recheck.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Data.Transaction;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.EventMessages;
using CYVIVO.Warehouses;
using CYVIVO.Api;


namespace CYVIVO.WMS.INV.Inspection
{
    public partial class InspectionController : DomainController,IIqcRecheck
    {

        [ApiService("扫描报检：扫描识别")]
        [return: ApiReturn("返回报检数据：ScanReturnData")]
        public virtual ScanReturnData ScanData(ScanData data) 
        {
            // The checks below run in a fixed order, so the first failing rule decides the error
            // message: the label is not found, it is not in stock, it is in another warehouse, or
            // the item is not tracked by Location1 serial mode.
            var packingLabelSn = App.Resolve<PackingLabelSnService>().GetPackingLabelSn(data.Sn);
            if (packingLabelSn == null) throw new ValidationException("标签已作废或不是序列号标签或不是最外层标".L10N());
            if (packingLabelSn.SNState != SNState.InputStock) throw new ValidationException("标签序列号状态不是入库".L10N());
            if (packingLabelSn.WarehouseId != data.WarehouseId) throw new ValidationException("标签序列号状态表关联的仓库不是当前登录的仓库".L10N());
            var itemInfo = App.Resolve<ItemExtController>().GetItemStockData(packingLabelSn.ItemId, new EagerLoadOptions().LoadWithViewProperty());
            if (itemInfo == null || itemInfo.SerialModel != CYVIVO.WMS.Common.SerialModel.Location1) throw new ValidationException("标签关联物料不是位置跟踪序列号管理物料".L10N());
            // OperateType 0 is the overdue case, because CreateInvInspection maps only 1 to
            // EarlyWarning and every other value to OverdueInspection.
            if (data.OperateType == 0) 
            {
                if (packingLabelSn.Lot == "LotDefault") 
                {
                    throw new ValidationException("操作类型是超期报检，物料批次号不能是{0}".L10nFormat("LotDefault"));
                }
            }
            // The lookup uses every stock key held on the label record: location, item, storer,
            // LPN, project, task, onhand state, extra property and lot.
            var onhands = App.Resolve<InvOnhandController>().GetLotLpnOnhands(null, null,
                 packingLabelSn.StorageLocationId, packingLabelSn.ItemId,
                 null, packingLabelSn.StorerCode, packingLabelSn.Lpn, packingLabelSn.ProjectNo,
                 packingLabelSn.TaskNo,false,packingLabelSn.OnhandState,packingLabelSn.ItemExtProp,packingLabelSn.Lot,"");
            // A count of zero or of more than one unlocked row fails here. The next line can
            // therefore assume exactly one match.
            if (onhands.Count(p => p.State != OnhandState.Locked) != 1)
            {
                throw new ValidationException("没有找到唯一的库存数据".L10N());
            }
            var lotLpnOnhand = onhands.FirstOrDefault(p => p.State != OnhandState.Locked);
            // The limit starts at the current server time. With EarlyWarnPeriod = 30, the limit is
            // now plus 30 days, and an expiry date 40 days out is rejected. With no period set,
            // any future expiry date is rejected.
            var earlyWarnDate = DateTime.Now;
            if (data.OperateType == 0) {
                if(itemInfo.EarlyWarnPeriod.HasValue)
                {
                    earlyWarnDate = earlyWarnDate.AddDays((double)itemInfo.EarlyWarnPeriod.Value);
                }
                if (lotLpnOnhand.LotAtt02 > earlyWarnDate) 
                {
                    throw new ValidationException("物料的失效日期不能大于当前服务器日期+物料在物料模块库存资料页签的失效预警提前期".L10N());
                }
                // LotAtt05 holds the recheck count already used. It may equal
                // ItemRecheckProgramCount but not exceed it.
                if (lotLpnOnhand.LotAtt05 > itemInfo.ItemRecheckProgramCount) 
                {
                    throw new ValidationException("物料批次号关联的批次属性“复检次数”不能大于物料复检方案的最大复检次数".L10N());
                }
            }
            // The request quantity is replaced by the label quantity, so the detail line created
            // later always carries the whole label quantity.
            data.Qty = packingLabelSn.Qty;
            var rst = new ScanReturnData() { RID = packingLabelSn.Sn,Qty= packingLabelSn.Qty };
            //生成库存报检和序列号
            CreateInvInspection(data, lotLpnOnhand,new EntityList<PackingLabelEx> { packingLabelSn.PackingLabel }, rst);
            return rst;
        }


        private void CreateInvInspection(InspectionDataBase apiData, LotLpnOnhand lotLpnOnhand, EntityList<PackingLabelEx> sns,
            ScanReturnData rst = null)
        {
            // Every save, the Inspection call and the label state update share this scope. An
            // exception before Complete leaves the scope without committing.
            using (var transaction = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                var inv = new InventoryInspection()
                {
                    No = GetInventoryInspectionCode(),
                    TransDate = DateTime.Now,
                    InspectionType = apiData.OperateType == 1 ? InspectionType.EarlyWarning : InspectionType.OverdueInspection,
                    InvInspectState = InvInspectState.Created,
                    ReasonId = apiData.ReasonId,
                    WarehouseId = apiData.WarehouseId,
                    PriorityType = PriorityType.Low,
                    IsSameBatchMerge = false,
                    SourceType = CYVIVO.Inventory.Task.SourceType.Manual
                };
                // The first configured transaction type for the inspection-record order type is
                // used. With none configured, nothing is saved.
                var transaction1 = App.Resolve<TransactionController>().GetTransactions(OrderType.InventoryInspectionRecord)
                    .FirstOrDefault();
                if (transaction1 == null)
                {
                    throw new ValidationException("没有找到单据大类是[{0}]的单据小类，请先维护".L10nFormat(OrderType.InventoryInspectionRecord.ToLabel()));
                }
                inv.TransactionId = transaction1.Id;
                inv.OrderType = OrderType.InventoryInspectionRecord;
                inv.GenerateId();
                // Each inspection created here has exactly one detail line, numbered "1", which is
                // tied to the chosen stock row.
                var detail = new InventoryInspectionDetail()
                {
                    LineNo = "1",
                    InventoryLineState = InventoryLineState.Created,
                    ItemId = lotLpnOnhand.ItemId,
                    ItemExtProp = lotLpnOnhand.ItemExtProp,
                    LotLpnOnhandId = lotLpnOnhand.Id
                };
                var itemInfo = App.Resolve<ItemExtController>().GetItemStockData(detail.ItemId, new EagerLoadOptions().LoadWithViewProperty());
                // If no item stock data is found, the maximum reinspect count falls back to 0.
                detail.MaxReinspectCount = itemInfo == null ? 0 : itemInfo.ItemRecheckProgramCount;
                detail.Qty = apiData.Qty;
                detail.GenerateId();
                inv.InventoryInspectionDetailList.Add(detail);
                RepositoryFactory.Save(inv);
                // One serial row is built per packing label, linked to both the header and the
                // detail by the ids set above. ItemId.Value throws if a label has no item.
                EntityList<InventoryInspectionSn> invSns = new EntityList<InventoryInspectionSn>();
                if (sns.Count > 0)
                {
                    sns.ForEach(p =>
                    {
                        var sn = new InventoryInspectionSn()
                        {
                            SN = p.No,
                            PackageNo = p.PackageNo,
                            ItemId = p.ItemId.Value,
                            Qty = p.Qty,
                            InventoryInspectionDetailId = detail.Id,
                            InventoryInspectionId = inv.Id,
                            LotCode = lotLpnOnhand.LotCode,
                            LineNo = detail.LineNo
                        };
                        invSns.Add(sn);
                    });
                    if (invSns.Count > 0)
                    {
                        RepositoryFactory.Save(invSns);
                    }
                }
                // The new header id is passed to Inspection with true. Saving comes first so that
                // Inspection can act on stored records.
                Inspection(new List<double> { inv.Id }, true);
                if (rst != null)
                {
                    // The detail is reloaded with view properties to read ItemCode, ItemName and
                    // IqcRecheckNo. The local detail object does not carry these.
                    InventoryInspectionDetail detailEx = RF.GetById<InventoryInspectionDetail>(detail.Id, new EagerLoadOptions().LoadWithViewProperty());
                    rst.ItemId = detail.ItemId;
                    rst.ItemCode = detailEx.ItemCode;
                    rst.ItemName = detailEx.ItemName;
                    rst.LotCode = lotLpnOnhand.LotCode;
                    rst.InvalidDate = detail.OldLotAtt02;
                    if (rst.InvalidDate.HasValue)
                    {
                        // Both dates are cut to calendar days before subtracting, so the time of
                        // day has no effect. An expiry three days ahead at any hour gives 3, and a
                        // past expiry gives a negative number.
                        rst.LessDays = (int)(DateTime.Parse(rst.InvalidDate.Value.ToShortDateString()) - DateTime.Parse(DateTime.Now.ToShortDateString())).TotalDays;
                    }
                    rst.InspectionNo = inv.No;
                    rst.IqcNo = detailEx.IqcRecheckNo;
                }
                if (invSns.Count > 0)
                {
                    // The labels are locked for inspection only after everything else has
                    // succeeded inside the same scope.
                    App.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(invSns.Select(p => p.SN).ToList(), SNState.InspectionLocked);
                }
                transaction.Complete();
            }
        }

        /// <summary>
        /// 回写IQC复检结果
        /// </summary>
        /// <param name="iqcRecheckDatas">复检数据</param>
        /// <returns>是否成功</returns>
        public virtual bool UpdateIqcRecheck(List<IqcRecheckData> iqcRecheckDatas)
        {
            // One blank source number rejects the whole batch before any record is loaded.
            if (iqcRecheckDatas.Any(p => p.IqcRecheckNo.IsNullOrWhiteSpace()))
            {
                throw new ValidationException("IQC复检来源单号不能为空".L10N());
            }
            var iqcRecheckIds = iqcRecheckDatas.Select(p => p.IqcRecheckId).ToList();
            var iqcRechecks = GetIqcRechecks(iqcRecheckIds);
            var err = new List<string>();
            // Records whose state is not Created are collected by number, and a single error lists
            // them all, joined with "、".
            iqcRechecks.Where(p => p.QuaInspectionState != QuaInspectionState.Created)
                .ForEach(p => { err.Add("单号{0}".L10nFormat(p.No)); });
            if (err.Count > 0) throw new ValidationException("存在不是报检状态的IQC复检单[{0}]".L10nFormat(string.Join("、", err)));
            using (var transaction = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // A data item with no matching loaded record throws inside the scope, so records
                // already updated in this loop are not committed. In that message, {0} is the
                // number and {1} is the id.
                iqcRecheckDatas.ForEach(data =>
                {
                    var iqcRecheck = iqcRechecks.FirstOrDefault(p => p.Id == data.IqcRecheckId);
                    if (iqcRecheck == null)
                    {
                        throw new ValidationException("IQC复检不存在[Id={1},单号={0}]".L10nFormat(data.IqcRecheckNo, data.IqcRecheckId));
                    }
                    iqcRecheck.AuditById = data.AuditById;
                    iqcRecheck.AuditDate = data.AuditDate;
                    iqcRecheck.InspectionResult = data.InspectionResult;
                    iqcRecheck.QualifiedQty = data.QualifiedQty;
                    iqcRecheck.UnQualifiedQty = data.UnQualifiedQty;
                    // The handling process is copied only for unqualified results. For other
                    // results the stored value stays as it was.
                    if (iqcRecheck.InspectionResult== InspectionResult.Unqualified)
                    {
                        iqcRecheck.QuaInspectionProcess = data.QuaInspectionProcess;
                    }
                    // The state is set to Completed before QuaInspection receives the record.
                    iqcRecheck.QuaInspectionState =  QuaInspectionState.Completed;
                    QuaInspection(iqcRecheck);
                });
                transaction.Complete();
            }
            return true;
        }

        /// <summary>
        /// Returns unlocked stock rows with available quantity in the warehouse that match the
        /// labels' items and lots. The type argument of 1 excludes the default lot.
        /// </summary>
        private EntityList<LotLpnOnhand> GetInspLotLpnOnhands(List<LabelEagerData> lowLabels, IList<LabelSnLocationData> labelSns,
            EntityList<ItemStockData> itemStockDatas,double warehouseId, List<double> itemIds, double locId,
            int type)
        {
            // Each filter value is taken from the label lists as a distinct set. The extra
            // property values are taken only when they are not empty.
            var itemExtProps = lowLabels.Where(p => p.ItemExtProp.IsNotEmpty()).Select(p => p.ItemExtProp).Distinct().ToList();
            var lotCodes = lowLabels.Select(p => p.Lot).Distinct().ToList();
            var lpns = labelSns.Select(p => p.Lpn).Distinct().ToList();
            var locIds = labelSns.Select(p => p.StorageLocationId).Distinct().ToList();
            var storerCodes = labelSns.Select(p => p.StorerCode).Distinct().ToList();
            var projectNos = labelSns.Select(p => p.ProjectNo).Distinct().ToList();
            var taskNos = labelSns.Select(p => p.TaskNo).Distinct().ToList();
            var onhandStates = labelSns.Select(p => p.OnhandState).Distinct().ToList();
            // The base query keeps rows in the given warehouse whose item and lot codes appear in
            // the lists, whose available quantity is above zero and whose state is not Locked.
            var lotLpnOnhands = this
               .Query<LotLpnOnhand>()
               .Where(p => p.WarehouseId == warehouseId && itemIds.Contains(p.ItemId) && lotCodes.Contains(p.LotCode) && p.AvailableQty > 0 && p.State != OnhandState.Locked);
            if (itemExtProps.Any()) lotLpnOnhands.Where(p => itemExtProps.Contains(p.ItemExtProp));
            if (itemStockDatas.Any(p => p.SerialModel != CYVIVO.WMS.Common.SerialModel.Location1))
            {
                lotLpnOnhands.Where(p => p.StorageLocationId==locId);
            }
            if (itemStockDatas.All(p => p.SerialModel == CYVIVO.WMS.Common.SerialModel.Serial))
            {
                if (storerCodes.Any()) lotLpnOnhands.Where(p => storerCodes.Contains(p.StorerCode));
                if (projectNos.Any()) lotLpnOnhands.Where(p => projectNos.Contains(p.ProjectNo));
                if (taskNos.Any()) lotLpnOnhands.Where(p => taskNos.Contains(p.TaskNo));
                if (onhandStates.Any()) lotLpnOnhands.Where(p => onhandStates.Contains(p.State));
            }
            if (itemStockDatas.All(p => p.SerialModel == CYVIVO.WMS.Common.SerialModel.Location1))
            {
                if (locIds.Any()) lotLpnOnhands.Where(p => locIds.Contains(p.StorageLocationId));
                if (lpns.Any()) lotLpnOnhands.Where(p => lpns.Contains(p.Lpn));
                if (storerCodes.Any()) lotLpnOnhands.Where(p => storerCodes.Contains(p.StorerCode));
                if (projectNos.Any()) lotLpnOnhands.Where(p => projectNos.Contains(p.ProjectNo));
                if (taskNos.Any()) lotLpnOnhands.Where(p => taskNos.Contains(p.TaskNo));
                if (onhandStates.Any()) lotLpnOnhands.Where(p => onhandStates.Contains(p.State));
            }
            if (type == 1)
            {
                lotLpnOnhands.Where(p => p.LotCode != "LotDefault");
            }
            // The query is run here with view properties eager-loaded, and the rows are returned
            // as a list.
            var lotLpnOnhandList = lotLpnOnhands.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return lotLpnOnhandList;
        }
    }
}
