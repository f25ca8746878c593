/*
 * Keeps the records for splitting packed labels: searching them, creating them in the Save state,
 * submitting them to Finish and cancelling them. AddLabelSplit builds a LabelSplit header for each
 * chosen label and one LabelSplitDetail for each child label. UpdateLabelSplitLeaveQty
 * recalculates the quantity left after the detail lines are entered. SubmitLabelSplit pushes each
 * detail to the packing-label interface, creates a new parent label, rewrites the label quantities
 * and dimensions, and raises inventory adjustments for changed storer or project numbers.
 * CancelSplit checks that the labels still match what was submitted, then restores the source
 * label and scraps the generated labels; each write method runs inside one "WMS" transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Common;
using CYVIVO.Packages.ItemLabels;

using CYVIVO.Inventory.Onhands;
using System.Data;
using CYVIVO.WMS.Labels;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Core.Labels;
using CYVIVO.WMS.SluggishStocks;
using CYVIVO.WMS.Common.Enums;
using CYVIVO.WMS.Interfaces.Datas;
using SNState = CYVIVO.WMS.Common.SNState;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    /// <summary>
    /// Controller for the split workflow; every public method is virtual and resolves its
    /// collaborating services from AppRuntime.Service at call time instead of holding them in
    /// fields.
    /// </summary>
    public class LabelSplitController : CYVIVO.DomainController
    {
        /// <summary>
        /// 按查询条件查询标签拆分记录
        /// </summary>
        public virtual EntityList<LabelSplit> GetLabelSplit(LabelSplitCriteria criteria)
        {
            // Each optional criterion adds one filter only when it is filled in, so an empty
            // criteria object returns every split record, paged and ordered as the criteria
            // request.
            var q = Query<LabelSplit>();
            if (criteria.No.IsNotEmpty()) q.Where(p => p.PackingLabelEx.No.Contains(criteria.No));
            if (criteria.NoteNo.IsNotEmpty()) q.Where(p => p.PackingLabelEx.AsnNo.Contains(criteria.NoteNo));
            if (criteria.ItemId.HasValue && criteria.ItemId > 0) q.Where(p => p.PackingLabelEx.ItemId == criteria.ItemId);
            if (criteria.VolumeNoSortie.IsNotEmpty()) q.Where(p => p.PackingLabelEx.VolumeNoSortie.Contains(criteria.VolumeNoSortie));
            if (criteria.ProjectNo.IsNotEmpty()) q.Where(p => p.ProjectNo.Contains(criteria.ProjectNo));
            if (criteria.Description.IsNotEmpty()) q.Where(p => p.PackingLabelEx.Item.Description.Contains(criteria.Description));
            // The date range is open on either side: a missing BeginValue or EndValue leaves that
            // bound off, and both bounds are inclusive.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            q.OrderBy(criteria.OrderInfoList);
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按查询条件查询可分卷的在库标签，库位、项目号、任务号取自标签的在库序列号
        /// </summary>
        public virtual EntityList<PackingLabelViewModel> GetCreateLabelSplitModels(PackingLabelCriteria criteria)
        {
            // Labels are filtered and paged first, and the in-storage check below runs only on the
            // loaded page, so a returned page can hold fewer rows than the page size.
            var q = Query<PackingLabelViewModel>();
            if (criteria.No.IsNotEmpty()) q.Where(p => p.No.Contains(criteria.No));
            if (criteria.PackageNo.IsNotEmpty()) q.Where(p => p.PackageNo.Contains(criteria.PackageNo));
            if (criteria.SaleOrderNo.IsNotEmpty()) q.Where(p => p.OrderNo.Contains(criteria.SaleOrderNo));
            if (criteria.ProdNoteNo.IsNotEmpty()) q.Where(p => p.AsnNo.Contains(criteria.ProdNoteNo));
            if (criteria.LotCode.IsNotEmpty()) q.Where(p => p.Lot.Contains(criteria.LotCode));
            if (criteria.ItemCode.IsNotEmpty()) q.Where(p => p.ItemCode.Contains(criteria.ItemCode));
            if (criteria.Description.IsNotEmpty()) q.Where(p => p.Item.Description.Contains(criteria.Description));
            if (criteria.VolumeNoSortie.IsNotEmpty()) q.Where(p => p.VolumeNoSortie.Contains(criteria.VolumeNoSortie));
            q.OrderBy(criteria.OrderInfoList);
            var labels = q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            var result = new EntityList<PackingLabelViewModel>();
            // Returning early avoids a serial-number query with an empty number list.
            if (labels.Count == 0) return result;
            var nos = labels.Select(p => p.No).ToList();
            // Only serial-number rows in the InStorage state count; if several such rows share one
            // Sn, the first one loaded is kept for that label.
            var sns = Query<PackingLabelSn>().Where(p => nos.Contains(p.Sn) && p.SNState == SNState.InStorage)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty())
                .GroupBy(p => p.Sn).ToDictionary(g => g.Key, g => g.First());
            foreach (var label in labels)
            {
                // A label with no in-storage serial number is dropped, so only stock that is
                // actually in storage can be picked for a split.
                if (!sns.TryGetValue(label.No, out var sn)) continue;
                // The warehouse filter is applied here in memory, because the warehouse comes from
                // the serial number and not from the label view.
                if (criteria.WarehouseCode.IsNotEmpty() && sn.WarehouseCode != criteria.WarehouseCode) continue;
                label.WarehouseCode = sn.WarehouseCode;
                // The label keeps its own StorageLocationId when the serial number has none, while
                // the code, project and task numbers are always overwritten, even with nulls.
                if (sn.StorageLocationId.HasValue) label.StorageLocationId = sn.StorageLocationId.Value;
                label.StorageLocationCode = sn.StorageLocationCode;
                label.ProjectNo = sn.ProjectNo;
                label.TaskNo = sn.TaskNo;
                result.Add(label);
            }
            return result;
        }

        /// <summary>
        /// Creates split drafts for the chosen labels. The header starts with LeaveQty equal to
        /// Qty, so nothing is split off until detail quantities are entered and
        /// UpdateLabelSplitLeaveQty runs.
        /// </summary>
        public virtual void AddLabelSplit(List<PackingLabelViewModel> dataList)
        {
            var labelExService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>();
            // All headers and details are saved in one transaction; Complete is reached only when
            // every model has been handled without an exception.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {

                foreach (var model in dataList)
                {
                    LabelSplit labelSplit = new LabelSplit();
                    labelSplit.GenerateId();
                    labelSplit.PackingLabelExId = model.Id;
                    labelSplit.LabelSplitState = LabelSplitState.Save;
                    labelSplit.LeaveQty = model.Qty;
                    labelSplit.Qty = model.Qty;
                    labelSplit.StorageLocationId = model.StorageLocationId;
                    RepositoryFactory.Save(labelSplit);

                    // The details are built from the label's children, found by its No as parent
                    // number, and not from the selected label itself.
                    var childrenLabelList = labelExService.GetPackingLabelsByParentNos(new List<string> { model.No });
                    foreach (var label in childrenLabelList)
                    {
                        // Counts the serial-number rows whose Sn contains the child label's No
                        // followed by "%". The count becomes SplitCount and the suffix of the new
                        // number: for child "L1" with 2 matches, SplitNo is "L1-2".
                        var splitCount = this.Query<PackingLabelSn>()
                                                .Where(p => p.Sn.Contains(label.No + "%"))
                                                .ToList().Count;

                        var packSn = this.Query<PackingLabelSn>().Where(p => p.Sn == label.No)
                               .FirstOrDefault();

                        var detail = new LabelSplitDetail();
                        detail.LabelSplitId = labelSplit.Id;
                        detail.PackingLabelExId = label.Id;
                        detail.LabelSplitState = LabelSplitState.Save;
                        detail.SplitCount = splitCount;
                        detail.SplitNo = label.No + "-" + splitCount.ToString();
                        // Project and storer numbers start out with the old and new values equal,
                        // so a detail causes no inventory adjustment at submit unless a user
                        // changes NewProjectNo or NewStorerCode.
                        detail.ProjectNo = packSn.ProjectNo;
                        detail.NewProjectNo = packSn.ProjectNo;
                        detail.StorerCode = packSn.StorerCode;
                        detail.NewStorerCode = packSn.StorerCode;
                        detail.OnhandState = packSn.OnhandState;
                        detail.TaskNo = packSn.TaskNo;
                        detail.Qty = label.Qty;
                        // The child's current dimensions are kept as the production values so that
                        // CancelSplit can write them back to the source label.
                        detail.ProductionVolumeLong = label.ActualVolumeLong;
                        detail.ProductionWidth = label.ActualWidth;
                        RepositoryFactory.Save(detail);
                    }
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// Finishes each split in turn, all inside one transaction; an exception on any header or
        /// detail stops the loop before Complete.
        /// </summary>
        public virtual void SubmitLabelSplit(List<double> idList)
        {
            var labelExService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>();
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {

                foreach (var id in idList)
                {
                    LabelSplit labelSplit = RF.GetById<LabelSplit>(id, new EagerLoadOptions().LoadWithViewProperty());

                    // Rejects a header whose two dimensions are both missing, or where either one
                    // is zero or negative. A single null dimension passes, because comparing null
                    // with 0M is false, and it is derived in the next steps.
                    if ((labelSplit.ActualVolumeLong == null && labelSplit.ActualWidth == null) ||
                        (labelSplit.ActualVolumeLong <= 0M || labelSplit.ActualWidth <= 0M))
                    {
                        throw new ValidationException("实际卷长、实际幅宽不能为空".L10N());
                    }

                    if (labelSplit.LeaveQty <= 0M)
                    {
                        throw new ValidationException("剩余数量必须大于0".L10N());
                    }

                    // The missing dimension comes from the area left over: LeaveQty 120 with
                    // ActualWidth 1.5 gives ActualVolumeLong 120 / 1.5 = 80.000, rounded to 3
                    // decimals.
                    if (labelSplit.ActualVolumeLong == null)
                    {
                        labelSplit.ActualVolumeLong = Math.Round(labelSplit.LeaveQty / labelSplit.ActualWidth.Value, 3);
                    }

                    if (labelSplit.ActualWidth == null)
                    {
                        labelSplit.ActualWidth = Math.Round(labelSplit.LeaveQty / labelSplit.ActualVolumeLong.Value, 3);
                    }

                    foreach (var d in labelSplit.LabelSplitDetailList)
                    {
                        if (d.SplitLong == null || d.SplitLong <= 0M)
                        {
                            throw new ValidationException("拆分卷长必须大于0".L10N());
                        }

                        if (d.SplitWidth == null || d.SplitWidth <= 0M)
                        {
                            throw new ValidationException("拆分幅宽必须大于0".L10N());
                        }

                        // "*" stands for the blank project number; any other value must contain
                        // "/" and have exactly six characters after the first "/". For example,
                        // "AB/123456" passes and "AB/12345" fails.
                        if (d.NewProjectNo != "*")
                        {
                            if (d.NewProjectNo.IndexOf("/") < 0)
                            {
                                throw new ValidationException("明细行条码【{0}】合同号【{1}】错误".L10nFormat(d.No, d.NewProjectNo));
                            }
                            var newCusCode = d.NewProjectNo.Substring(0, d.NewProjectNo.IndexOf("/"));
                            var newProjcectNoSuff = d.NewProjectNo.Substring(d.NewProjectNo.IndexOf("/") + 1);
                            if (newProjcectNoSuff.Length != 6)
                            {
                                throw new ValidationException("明细行条码【{0}】合同号【{1}】错误".L10nFormat(d.No, d.NewProjectNo));
                            }
                        }

                        // Each detail sends one split line: the split number, quantity and
                        // dimensions taken from the source label number d.No, marked as a
                        // sub-joined label.
                        var submitSplitData = new CYVIVO.WMS.Interfaces.Datas.SubmitSplitData();
                        submitSplitData.LabelNo = d.No;
                        submitSplitData.SplitDataList = new List<SplitData>() {
                            new SplitData()
                            {
                                No = d.SplitNo,
                                Qty = d.SplitQty,
                                IsSubJoin = true,
                                ActualVolumeLong = d.SplitLong,
                                ActualWidth = d.SplitWidth
                            }
                        };

                        var packingLabelSvc = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.WMS.Interfaces.IFPackingLabelController>();
                        packingLabelSvc.SubmitLabelSplitData(submitSplitData);

                        d.LabelSplitState = LabelSplitState.Finish;

                        // Only a split whose WhCode is "Z106" writes a SluggishStock record for
                        // the new split label.
                        if (labelSplit.WhCode == "Z106")
                        {
                            var sluggishStock = new SluggishStock();
                            sluggishStock.PackingLabelSn = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSn(d.SplitNo);

                            // QualityState is set only for UNQC or FQC serial numbers; any other
                            // on-hand state leaves it at its default.
                            if (sluggishStock.PackingLabelSn?.OnhandState == OnhandState.UNQC)
                            {
                                sluggishStock.QualityState = QualityState.UNQC;
                            }
                            else if (sluggishStock.PackingLabelSn?.OnhandState == OnhandState.FQC)
                            {
                                sluggishStock.QualityState = QualityState.FQC;
                            }

                            sluggishStock.SluggishDate = DateTime.Now;

                            //为了维护拆分前的信息
                            var beforeSplitSluggishStock = CYVIVO.AppRuntime.Service.Resolve<SluggishStockController>()
                                .GetSluggishStockByLabelNo(d.No);
                            // When the label before the split already had a sluggish-stock record,
                            // its date, reason, price, remark, custom flag and freeze date carry
                            // over, so the split piece keeps the original aging instead of
                            // DateTime.Now.
                            if (beforeSplitSluggishStock != null)
                            {
                                sluggishStock.SluggishDate = beforeSplitSluggishStock.SluggishDate;
                                sluggishStock.SluggishReasonId = beforeSplitSluggishStock.SluggishReasonId;
                                sluggishStock.PriceInit = beforeSplitSluggishStock.PriceInit;
                                sluggishStock.Remark = beforeSplitSluggishStock.Remark;
                                sluggishStock.SluggishCustom = beforeSplitSluggishStock.SluggishCustom;
                                sluggishStock.FreezeDate = beforeSplitSluggishStock.FreezeDate;
                            }
                            RepositoryFactory.Save(sluggishStock);
                        }
                    }

                    labelSplit.LabelSplitState = LabelSplitState.Finish;
                    RepositoryFactory.Save(labelSplit);

                    // The source label keeps only the quantity left over after the split.
                    labelExService.UpdatePackingLabels(
                         new List<double>() { labelSplit.PackingLabelEx.Id },
                         e => e
                             .Set(p => p.Qty, labelSplit.LeaveQty), operateType: OperateType.拆分出库);

                    // The source label is reloaded and that same object is reused as the new
                    // parent. A fresh Id, RootId equal to that Id, and the New status make the
                    // insert below create a separate record that copies the remaining fields.
                    var oldLabel = RF.GetById<PackingLabelEx>(labelSplit.PackingLabelEx.Id,
                    new EagerLoadOptions().LoadWithViewProperty());
                    var newPrantLabel = oldLabel;
                    newPrantLabel.GenerateId();
                    newPrantLabel.RootId = newPrantLabel.Id;
                    // The parent number takes the first detail's SplitCount: source "P1" with
                    // SplitCount 2 becomes "P1-2".
                    newPrantLabel.No = labelSplit.PackingLabelEx.No + "-" + labelSplit.LabelSplitDetailList.First().SplitCount.ToString();
                    // The parent quantity is the total of all split quantities, for example
                    // details of 30 and 20 give 50.
                    newPrantLabel.Qty = labelSplit.LabelSplitDetailList.Sum(p => p.SplitQty);
                    newPrantLabel.SourceType = "库存分卷";
                    newPrantLabel.IsSubJoin = true;
                    newPrantLabel.RemarkContractNo = oldLabel.RemarkContractNo;
                    newPrantLabel.PersistenceStatus = PersistenceStatus.New;
                    labelExService.InsertPackingLabels(new EntityList<PackingLabelEx>() { newPrantLabel }, operateType: OperateType.拆分入库);

                    // Every split label is hung under the new parent through PackageNo and RootId;
                    // CancelSplit relies on this PackageNo to find the parent to scrap.
                    labelExService.UpdatePackingLabels(labelSplit.LabelSplitDetailList.Select(s => s.SplitNo).ToList(),
                   e => e
                       .Set(p => p.PackageNo, newPrantLabel.No)
                       .Set(p => p.RootId, newPrantLabel.Id), operateType: OperateType.拆分出库);

                    // The detail source labels take the header's final dimensions, including a
                    // dimension derived above.
                    labelExService.UpdatePackingLabels(labelSplit.LabelSplitDetailList.Select(s => s.No).ToList(),
                    e => e
                        .Set(p => p.ActualVolumeLong, labelSplit.ActualVolumeLong)
                        .Set(p => p.ActualWidth, labelSplit.ActualWidth), operateType: OperateType.拆分出库);

                    // Two adjustment batches are built: invSubmitData2 for storer changes and
                    // invSubmitData for project-number changes. A detail can appear in both.
                    var invSubmitData = new InvAdjustParam();
                    invSubmitData.StorageLocationId = labelSplit.StorageLocationId;
                    invSubmitData.LabelSplitId = labelSplit.Id;
                    invSubmitData.LabelList = new List<InvAdjustParamDtl>();

                    var invSubmitData2 = new InvAdjustParam();
                    invSubmitData2.StorageLocationId = labelSplit.StorageLocationId;
                    invSubmitData2.LabelSplitId = labelSplit.Id;
                    invSubmitData2.LabelList = new List<InvAdjustParamDtl>();

                    foreach (var labelSplitDetail in labelSplit.LabelSplitDetailList)
                    {
                        if (labelSplitDetail.StorerCode != labelSplitDetail.NewStorerCode)
                        {
                            // A blank NewProjectNo becomes "*" before the project comparison
                            // below, so a blank and "*" count as the same project.
                            if (labelSplitDetail.NewProjectNo.IsNullOrEmpty()) labelSplitDetail.NewProjectNo = "*";

                            var detail2 = new InvAdjustParamDtl();
                            detail2.ItemId = labelSplitDetail.PackingLabelEx.ItemId.Value;
                            detail2.LabelNo = labelSplitDetail.SplitNo;
                            detail2.Lot = labelSplitDetail.PackingLabelEx.Lot;//根据批次
                            detail2.Qty = labelSplitDetail.SplitQty;
                            detail2.StorerCode = labelSplitDetail.StorerCode;
                            detail2.NewStorerCode = labelSplitDetail.NewStorerCode;
                            detail2.TaskNo = labelSplitDetail.TaskNo;
                            invSubmitData2.LabelList.Add(detail2);
                        }

                        if (labelSplitDetail.NewProjectNo.IsNullOrEmpty()) labelSplitDetail.NewProjectNo = "*";

                        if (labelSplitDetail.ProjectNo != labelSplitDetail.NewProjectNo)
                        {
                            var detail = new InvAdjustParamDtl();
                            detail.ItemId = labelSplitDetail.PackingLabelEx.ItemId.Value;
                            detail.LabelNo = labelSplitDetail.SplitNo;
                            detail.Lot = labelSplitDetail.PackingLabelEx.Lot;//根据批次
                            detail.Qty = labelSplitDetail.SplitQty;
                            detail.ProjectNo = labelSplitDetail.ProjectNo;
                            detail.NewProjectNo = labelSplitDetail.NewProjectNo;
                            detail.TaskNo = labelSplitDetail.TaskNo;
                            // A missing on-hand state is sent as 0.
                            detail.OnhandState = labelSplitDetail.OnhandState == null ? 0 : (int)labelSplitDetail.OnhandState.Value;
                            invSubmitData.LabelList.Add(detail);
                        }
                    }

                    // Each adjustment is submitted only when it has at least one line, and the
                    // storer change goes before the project change.
                    if (invSubmitData2.LabelList.Count > 0)
                        AppRuntime.Service.Resolve<CYVIVO.EventMessages.WMS.Inv.IProcessOrderDetail>().SubmitInvAdjustStorerCode(invSubmitData2);

                    if (invSubmitData.LabelList.Count > 0)
                        AppRuntime.Service.Resolve<CYVIVO.EventMessages.WMS.Inv.IProcessOrderDetail>().SubmitInvAdjust(invSubmitData);

                }
                tran.Complete();
            }
        }

        /// <summary>
        /// Recalculates LeaveQty from the saved detail lines. Qty 100 with split quantities 30 and
        /// 20 gives LeaveQty 50, and with ActualWidth 2 gives ActualVolumeLong 25, without
        /// rounding.
        /// </summary>
        public virtual void UpdateLabelSplitLeaveQty(double id)
        {
            var labelSplit = RF.GetById<LabelSplit>(id, new EagerLoadOptions().LoadWithViewProperty());
            var sumSplitQty = this.Query<LabelSplitDetail>().Where(p => p.LabelSplitId == id).ToList().Sum(p => p.SplitQty);
            // Splitting off more than the label holds is rejected before anything is saved, so
            // LeaveQty never goes below zero here.
            if (labelSplit.Qty < sumSplitQty)
            {
                throw new ValidationException("拆分明细数据不能大于标签数量".L10N());
            }

            labelSplit.LeaveQty = labelSplit.Qty - sumSplitQty;
            labelSplit.ActualVolumeLong = labelSplit.LeaveQty / labelSplit.ActualWidth;

            RepositoryFactory.Save(labelSplit);
        }

        /// <summary>
        /// Reverses finished splits. Each header may have at most one detail line, and all labels
        /// involved must still be in the state the submit left them in.
        /// </summary>
        public virtual void CancelSplit(List<double> idList)
        {
            var labelExService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>();

            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                foreach (var id in idList)
                {
                    var labelSplit = RF.GetById<LabelSplit>(id, new EagerLoadOptions().LoadWithViewProperty());

                    if (labelSplit.LabelSplitDetailList.Count > 1)
                    {
                        throw new ValidationException("明细行超过一行，不能取消拆分".L10N());
                    }

                    foreach (var detail in labelSplit.LabelSplitDetailList)
                    {
                        //撤销出库
                        var oldLabel = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>()
                            .GetPackingLabel(detail.No, false, new EagerLoadOptions().LoadWithViewProperty());
                        var oldPackSn = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>()
                            .GetPackingLabelSn(detail.No, new EagerLoadOptions().LoadWithViewProperty());
                        if (oldLabel == null || oldPackSn == null)
                        {
                            throw new ValidationException("标签[{0}]不存在".L10nFormat(detail.No));
                        }

                        // The source label must still have the dimensions and leave quantity of
                        // the header; any later change to it blocks the cancel.
                        if (oldLabel.ActualVolumeLong != labelSplit.ActualVolumeLong
                            || oldLabel.ActualWidth != labelSplit.ActualWidth
                            || oldLabel.Qty != labelSplit.LeaveQty)
                        {
                            throw new ValidationException("标签不一致，无法取消拆分".L10N());
                        }

                        //撤销入库
                        var splitLabel = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>()
                           .GetPackingLabel(detail.SplitNo, false, new EagerLoadOptions().LoadWithViewProperty());
                        var splitPackSn = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>()
                           .GetPackingLabelSn(detail.SplitNo, new EagerLoadOptions().LoadWithViewProperty());
                        if (splitLabel == null || splitPackSn == null)
                        {
                            throw new ValidationException("标签[{0}]不存在".L10nFormat(detail.SplitNo));
                        }

                        // The generated split label must still match the detail's split dimensions
                        // and quantity.
                        if (splitLabel.ActualVolumeLong != detail.SplitLong
                            || splitLabel.ActualWidth != detail.SplitWidth
                            || splitLabel.Qty != detail.SplitQty)
                        {
                            throw new ValidationException("标签不一致，无法取消拆分".L10N());
                        }

                        if (oldPackSn.ProjectNo != splitPackSn.ProjectNo)
                        {
                            throw new ValidationException("标签项目号不一致，无法取消拆分".L10N());
                        }

                        // Both serial numbers must be in the Inbound state, so split stock that
                        // has since moved on cannot be cancelled.
                        if (oldPackSn.SNState != SNState.Inbound || splitPackSn.SNState != SNState.Inbound)
                        {
                            throw new ValidationException("标签不是入库状态，无法取消拆分".L10N());
                        }

                        detail.LabelSplitState = LabelSplitState.Cancel;

                        //更改源标签
                        labelExService.UpdatePackingLabels(
                           new List<double>() { oldLabel.Id },
                           e => e
                               .Set(p => p.Qty, detail.Qty)
                               .Set(p => p.ActualVolumeLong, detail.ProductionVolumeLong)
                               .Set(p => p.ActualWidth, detail.ProductionWidth)
                               , OperateType.拆分出库);

                        //更改拆分标签
                        labelExService.UpdatePackingLabels(
                           new List<string>() { labelSplit.No },
                           e => e
                               .Set(p => p.Qty, detail.Qty)
                               , OperateType.拆分出库);


                        //更改新生成的标签
                        labelExService.UpdatePackingLabels(
                             new List<string>() { splitLabel.No, splitLabel.PackageNo },
                             e => e.Set(p => p.IsScrapped, true),
                             operateType: OperateType.拆分出库
                         );

                        // Setting the split serial number to Cancel takes the scrapped piece's
                        // serial number out of the Inbound state.
                        splitPackSn.SNState = SNState.Cancel;
                        RepositoryFactory.Save(splitPackSn);
                    }

                    labelSplit.LabelSplitState = LabelSplitState.Cancel;
                    RepositoryFactory.Save(labelSplit);
                }
                tran.Complete();
            }
        }
    }
}
