/*
 * Validates a scanned packing label against the lot/LPN onhand records chosen for it. It then
 * creates an inventory inspection with one detail per onhand record, plus SN rows, and returns one
 * result row per detail. All of that work runs in one "WMS" transaction scope: save the header and
 * details, save the SN rows, call Inspection on the new id, read back the details, then set the
 * SNs to the Inspection state. A second group of methods serves IQC recheck documents. They
 * generate a number from the configured rule, run a filtered, paged query, look a document up by
 * number, and audit one by stamping the auditor before calling QuaInspection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Inspection
{
    public partial class InspectionController : DomainController, IIqcRecheck
    {
        /// <summary>
        /// 扫描报检：提交
        /// </summary>
        [ApiService("扫描报检：提交")]
        public virtual List<ScanReturnData> SubmitScanInspectionData([ApiParameter("提交数据")] SubmitScanInspData data)
        {
            // Null input is rejected before any service is resolved or any data is loaded.
            if (data == null)
                throw new ValidationException("提交数据不能为空".L10N());
            #region 获取扫描数据
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            var packLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(data.ScanNo);
            if (packLabel == null)
                throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(new object[] { data.ScanNo }));
            // A label that has a PackageNo is rejected with the same message as a missing label,
            // so only labels with an empty PackageNo get through.
            if (packLabel.PackageNo.IsNotEmpty())
                throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(new object[] { data.ScanNo }));
            // Ids are de-duplicated for loading, but the quantity check below still sums every
            // InspOnhands entry. For example, requests of 5 and 3 against 6 available give 8 > 6,
            // which is rejected.
            var onhandIds = data.InspOnhands.Select(p => p.LotLpnOnhandId).Distinct().ToList();
            var lotLpnOnhands = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(onhandIds, new EagerLoadOptions().LoadWithViewProperty());
            // The check fails only when none of the ids is found; it passes as long as at least
            // one is loaded.
            if (!lotLpnOnhands.Any()) throw new ValidationException("前端传的库存未找到".L10N());
            if (data.InspOnhands.Sum(p => p.Qty) > lotLpnOnhands.Sum(p => p.AvailableQty))
                throw new ValidationException("报检的数量:[{0}]大于报检的库存可用数:[{1}]"
                    .L10nFormat(new object[] { data.InspOnhands.Sum(p => p.Qty), lotLpnOnhands.Sum(p => p.AvailableQty) }));
            //获取底层条码数据
            var snNoList = data.InspOnhands.SelectMany(p => p.SnList).Distinct().ToList();
            var lowLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelItemViewDatas(snNoList);
            var labelSns = packingLabelSnService.GetLabelSnLocationDatas(snNoList);
            //判断单据的物料是否序列化
            var itemStockData = itemExtController.GetItemStockData(lotLpnOnhands.FirstOrDefault().ItemId);
            var isSn = itemExtController.CheckIsSerialNumber(itemStockData);
            // Label checks apply only to serialized items; otherwise lowLabels and labelSns may be
            // empty and are still passed on.
            if (isSn)
            {
                if (!lowLabels.Any())
                    throw new ValidationException("所有RID不存在或已作废".L10N());
                if (!labelSns.Any())
                    throw new ValidationException("所有RID不存在序列号状态表".L10N());
                if (labelSns.Any(p => p.SNState != SNState.Received))
                    throw new ValidationException("最底层条码存在不是入库状态".L10N());
                // The package quantity must equal the total of its lowest-level labels. For
                // example, a package of 100 with labels of 60 and 40 passes; labels of 60 and 30
                // fail.
                if (packLabel.Qty != lowLabels.Sum(t => t.Qty))
                    throw new ValidationException("扫描的包装条码的数量:[{0}]不等于所有RID的数量的汇总值:[{1}]"
                        .L10nFormat(new object[] { packLabel.Qty, lowLabels.Sum(t => t.Qty) }));
            }
            #endregion 获取扫描数据
            // The list is filled in place by CreateScanInvInspection and returned only if that
            // call does not throw.
            var rsts = new List<ScanReturnData>();
            //创建外送报检
            CreateScanInvInspection(data, packLabel, lotLpnOnhands, labelSns, lowLabels.ToList(), rsts);
            return rsts;
        }
        private void CreateScanInvInspection(SubmitScanInspData data, PackingLabelEx packLabel, EntityList<LotLpnOnhand> lotLpnOnhands,
            IList<LabelSnLocationData> sns, List<LabelItemViewData> lowLabels, List<ScanReturnData> rsts)
        {
            // Counts distinct items among the lowest-level labels; a count above 1 marks every
            // result row as mixed-item.
            var itemCount = lowLabels.Select(p => p.ItemId.Value).Distinct().Count();
            // Every save and the SN state update run inside this scope, and ts.Complete is reached
            // only after all of them succeed.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                var invSns = new EntityList<InventoryInspectionSn>();
                //生成报检和行
                var inv = new InventoryInspection();
                inv.No = GetInventoryInspectionCode();
                inv.TransDate = DateTime.Now;
                // Type 1 maps to Sorting; any other value, including 0, maps to Rework.
                inv.InspectionType = data.Type == 1 ? InspectionType.Sorting : InspectionType.Rework;
                inv.InvInspectState = InvInspectState.Created;
                inv.ReasonId = data.ReasonId;
                inv.WarehouseId = data.WarehouseId;
                inv.PriorityType = PriorityType.Normal;
                inv.IsSameBatchMerge = false;
                inv.SourceType = SourceType.Adhoc;
                // The first transaction subtype configured for QualityOrder is used; if none is
                // configured, the whole submission fails.
                var tran = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.QualityOrder).FirstOrDefault();
                if (tran == null)
                    throw new ValidationException("没有找到单据大类是[{0}]的单据小类，请先维护".L10nFormat((OrderType.QualityOrder).ToLabel()));
                inv.TransactionId = tran.Id;
                inv.OrderType = OrderType.QualityOrder;
                // The header id is generated before the details are built, so inv.Id can be
                // written into SN rows before anything is saved.
                inv.GenerateId();
                lotLpnOnhands.ForEach(lotLpnOnhand =>
                {
                    var detail = new InventoryInspectionDetail();
                    // Line numbers run 1, 2, 3… as max + 1 over the numbers parsed from existing
                    // lines, so every LineNo must stay numeric.
                    var lineNo = !inv.InventoryInspectionDetailList.Any() ? 0 : inv.InventoryInspectionDetailList.Max(p => int.Parse(p.LineNo));
                    detail.LineNo = (lineNo + 1).ToString();
                    detail.InventoryLineState = InventoryLineState.Created;
                    detail.ItemId = lotLpnOnhand.ItemId;
                    detail.ItemExtProp = lotLpnOnhand.ItemExtProp;
                    detail.LotLpnOnhandId = lotLpnOnhand.Id;
                    //获取物料可复检次数
                    var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(detail.ItemId,
                        new EagerLoadOptions().LoadWithViewProperty());
                    // If an item has no stock data, its recheck limit is 0.
                    detail.MaxReinspectCount = itemStockData == null ? 0 : itemStockData.ItemRecheckProgramCount;
                    // If several entries share an onhand id, the first one's Qty and SnList are
                    // used for the detail.
                    detail.Qty = data.InspOnhands.FirstOrDefault(p => p.LotLpnOnhandId == lotLpnOnhand.Id).Qty;
                    detail.GenerateId();
                    inv.InventoryInspectionDetailList.Add(detail);
                    //生成报检Sn
                    var snNos = data.InspOnhands.FirstOrDefault(p => p.LotLpnOnhandId == lotLpnOnhand.Id).SnList.ToList();
                    // SN rows are made only for serials found both in the label SN data and in
                    // this entry's list; any other serial in the list is skipped.
                    if (sns.Count > 0 && snNos.Any())
                    {
                        sns.Where(p => snNos.Contains(p.Sn)).ForEach(p =>
                        {
                            // When no lowest-level label matches the serial, PackageNo is stored
                            // as null.
                            var rid = lowLabels.FirstOrDefault(t => t.No == p.Sn);
                            var invSn = new InventoryInspectionSn();
                            invSn.SN = p.Sn;
                            invSn.PackageNo = rid?.PackageNo;
                            invSn.ItemId = p.ItemId;
                            invSn.Qty = p.Qty;
                            invSn.InventoryInspectionDetailId = detail.Id;
                            invSn.InventoryInspectionId = inv.Id;
                            invSn.LotCode = lotLpnOnhand.LotCode;
                            invSn.LineNo = detail.LineNo;
                            invSns.Add(invSn);
                        });
                    }
                });
                // The header is saved before the SN rows, and both are saved before Inspection is
                // called with the new id.
                RepositoryFactory.Save(inv);
                //保存后获取库存数据与导入外送报检一样
                if (invSns.Count > 0)
                    RepositoryFactory.Save(invSns);
                // The detail fields read below (LotLpnOnhand, OldLotAtt02, IqcRecheckNo) are read
                // only after this call.
                Inspection(new List<double>() { inv.Id }, true);
                if (inv.InventoryInspectionDetailList.Any())
                {
                    inv.InventoryInspectionDetailList.ForEach(dtl =>
                    {
                        // Item code and name come from the first label with the same item; if no
                        // label has that item, they come from the detail's item.
                        var lowLabel = lowLabels.FirstOrDefault(p => p.ItemId == dtl.ItemId);
                        var rtn = new ScanReturnData();
                        rtn.ItemId = dtl.ItemId;
                        // If no label has the detail's item, the code and name are taken from the
                        // detail itself.
                        rtn.ItemCode = lowLabel?.ItemCode ?? dtl.ItemCode;
                        rtn.ItemName = lowLabel?.ItemName ?? dtl.ItemName;
                        rtn.LotCode = dtl.LotLpnOnhand.LotCode;
                        rtn.InvalidDate = dtl.OldLotAtt02;
                        // Both dates are cut to whole days before subtracting. For example, an
                        // invalid date on the 10th checked on the 7th gives 3; a past date gives a
                        // negative number.
                        if (rtn.InvalidDate != null) rtn.LessDays = (int)(DateTime.Parse(rtn.InvalidDate.Value.ToShortDateString()) - DateTime.Parse(DateTime.Now.ToShortDateString())).TotalDays;
                        rtn.InspectionNo = inv.No;
                        rtn.IqcNo = dtl.IqcRecheckNo;
                        rtn.IsMixPack = packLabel.IsMixPacking;
                        rtn.IsMixItem = itemCount > 1;
                        rsts.Add(rtn);
                    });
                }
                //更新Sn的状态
                if (invSns.Count > 0)
                    AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(invSns.Select(p => p.SN).ToList(),
                         SNState.Inspection, null);
                ts.Complete();
            }
        }
        #region 供应商来料复检单相关
        /// <summary>
        /// 获取IQC复检单号
        /// </summary>
        public virtual string GetIqcRecheckCode()
        {
            // The number rule is looked up in the config for the IqcRecheck type; a missing config
            // or a missing BacodeRule stops generation with an error.
            var numberRule = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(IqcRecheck));
            if (numberRule == null || numberRule.BacodeRule == null)
                throw new ValidationException("未找到IQC复检单号生成规则,请检查规则配置".L10N());
            // One segment is requested, and the first generated value is returned as the number;
            // an empty result returns null.
            var isSuccess = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(
            numberRule.BacodeRule.Id, 1).FirstOrDefault();
            return isSuccess;
        }
        /// <summary>
        /// 查询供应商来料复检单
        /// </summary>
        public virtual EntityList<IqcRecheck> GetIqcRecheck(IqcRecheckCriteria criteria)
        {
            // The query is built step by step, and each filter or join is added only when its
            // criterion has a value.
            var drs = Query<IqcRecheck>();
            if (!string.IsNullOrEmpty(criteria.SourceNo))
            {
                drs.Join<InventoryInspection>((a, b) => a.InventoryInspectionId == b.Id && b.No.Contains(criteria.SourceNo));
            }
            if (criteria.InspectionType.HasValue)
            {
                drs.Where(p => p.InspectionType == criteria.InspectionType);
            }
            // When both supplier code and name are set, both must match; the two blocks after this
            // handle the case where only one is set.
            if (!string.IsNullOrEmpty(criteria.SupplierCode) && !string.IsNullOrEmpty(criteria.SupplierName))
            {
                drs.Join<CYVIVO.CSM.Suppliers.Supplier>((a, s) => a.SupplierId == s.Id && s.Code.Contains(criteria.SupplierCode) && s.Name.Contains(criteria.SupplierName));
            }
            if (string.IsNullOrEmpty(criteria.SupplierCode) && !string.IsNullOrEmpty(criteria.SupplierName))
            {
                drs.Join<CYVIVO.CSM.Suppliers.Supplier>((a, s) => a.SupplierId == s.Id && s.Name.Contains(criteria.SupplierName));
            }
            if (!string.IsNullOrEmpty(criteria.SupplierCode) && string.IsNullOrEmpty(criteria.SupplierName))
            {
                drs.Join<CYVIVO.CSM.Suppliers.Supplier>((a, s) => a.SupplierId == s.Id && s.Code.Contains(criteria.SupplierCode));
            }
            // Item filters follow the same pattern: both code and name are matched when both are
            // given, otherwise only the one given.
            if (!string.IsNullOrEmpty(criteria.ItemCode) || !string.IsNullOrEmpty(criteria.ItemName))
            {
                if (!string.IsNullOrEmpty(criteria.ItemCode) && !string.IsNullOrEmpty(criteria.ItemName))
                    drs.Join<CYVIVO.Items.Item>((a, i) => a.ItemId == i.Id && i.Code.Contains(criteria.ItemCode) && i.Name.Contains(criteria.ItemName));
                else if (!string.IsNullOrEmpty(criteria.ItemCode))
                    drs.Join<CYVIVO.Items.Item>((a, i) => a.ItemId == i.Id && i.Code.Contains(criteria.ItemCode));
                else
                    drs.Join<CYVIVO.Items.Item>((a, i) => a.ItemId == i.Id && i.Name.Contains(criteria.ItemName));
            }
            if (!string.IsNullOrEmpty(criteria.No))
            {
                drs.Where(p => p.No.Contains(criteria.No));
            }
            if (criteria.QuaInspectionState.HasValue)
            {
                drs.Where(p => p.QuaInspectionState == criteria.QuaInspectionState);
            }
            // Date bounds are inclusive at both ends, and either end may be left open.
            if (criteria.CreateDate.BeginValue.HasValue)
            {
                drs.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            }
            if (criteria.CreateDate.EndValue.HasValue)
            {
                drs.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            if (criteria.AuditDate.BeginValue.HasValue)
            {
                drs.Where(p => p.AuditDate >= criteria.AuditDate.BeginValue);
            }
            if (criteria.AuditDate.EndValue.HasValue)
            {
                drs.Where(p => p.AuditDate <= criteria.AuditDate.EndValue);
            }
            if (criteria.CreateById.HasValue)
            {
                drs.Where(p => p.CreateBy == criteria.CreateById.Value);
            }
            // Caller-supplied ordering replaces the default of newest-created first.
            if (criteria.OrderInfoList.Count > 0)
            {
                drs.OrderBy(criteria.OrderInfoList);
            }
            else
            {
                // 默认以创建时间倒序显示
                drs.OrderByDescending(p => p.CreateDate);
            }
            // Results are paged by PagingInfo, and view properties are eager loaded.
            return drs.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, options: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据单号获取IQC品检单
        /// </summary>
        public virtual IqcRecheck GetIqcRecheck(string no)
        {
            // Matches the number exactly and returns null when no document has it.
            return this.Query<IqcRecheck>().Where(p => p.No == no).FirstOrDefault(options: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 审核IQC复检单
        /// </summary>
        public virtual void AuditIqcCheck(IqcRecheck iqcCheck)
        {
            // The auditor and audit time are set on the passed entity before QuaInspection
            // receives it; this method does not save them itself.
            iqcCheck.AuditById = AppRuntime.IdentityId;
            iqcCheck.AuditDate = DateTime.Now;
            QuaInspection(iqcCheck);
        }
        #endregion
    }
}
