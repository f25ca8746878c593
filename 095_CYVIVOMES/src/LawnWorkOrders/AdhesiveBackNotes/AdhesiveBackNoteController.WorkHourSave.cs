/*
 * Records adhesive backing work hours per shift and machine, and manages the adhesive backing
 * report sequence of rolls. SaveAdhesiveWorkHour finds or creates one header per date, shift,
 * machine and process and replaces its detail rows. On submit it also splits each detail's machine
 * hours across the work orders of its production note that were reported in that shift, and hands
 * the resulting events to IReportingDetail in one call. CancelSumbitWorkHour reverses a submitted
 * header through the report detail ids kept in its ReoprtIds text. AdhBackLoadItem checks a
 * scanned glue label before a sequence is generated, and AdhReportSeqReturn deletes pending
 * sequences and recomputes the note's glued area.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.MES.AbnormalRecords;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.AdhesiveReportSeqs.Enum;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.LawnWorkReports.ViewModels;
using CYVIVO.MES.LoadingCollections;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
	public partial class AdhesiveBackNoteController : DomainController
    {
        #region ------ 背胶工时  ------
        /// <summary>
		/// 背胶工时
		/// </summary>
		/// <param name="info">背胶工时</param>
		/// <param name="isSumbit">提交|暂存</param>
		public virtual void SaveAdhesiveWorkHour(AdhesiveWorkHour info, List<AdhesiveWorkHourDetail> details, bool isSumbit)
        {
            // Only a submit demands that ResidueHour be exactly 0; a draft save skips this check,
            // so partly allocated hours can be stored.
            if (isSumbit)
            {
                if (info.ResidueHour != 0)
                {
                    throw new ValidationException(L10N("剩余工时不等于0，不能提交"));
                }
            }
            
            // Checked for drafts and submits alike: a detail with zero finished quantity must also
            // have zero hours, while zero hours with zero quantity passes.
            foreach (var x in details)
            {
                if (x.FinishProQty == 0 && x.WorkHour!=0)
                {
                    throw new ValidationException(L10N("成品已完工为0，不能填写台时"));
                }
            }
            // The header key is Date, WorkShift, MachineId and ProcessId, the same key
            // CancelSumbitWorkHour uses; only the first match is taken.
            var workHour = this.Query<AdhesiveWorkHour>().Where(p => p.Date == info.Date && p.WorkShift == info.WorkShift && p.MachineId == info.MachineId && p.ProcessId ==info.ProcessId).FirstOrDefault();
            var ids = details.Select(p => p.ProductionNoteId).ToList();
            // Each LawnWOProdNote row links a production note to a work order through
            // LawnWorkOrderId, so one note can give several rows, grouped per order further down.
            var noteList = ids.SplitContains(ids => this.Query<LawnWOProdNote>().Where(p => ids.Contains(p.ProductionNoteId))
                                       .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty()));

            // Header changes, detail rows and the reporting call all run inside this scope, which
            // is completed only after the last step has succeeded.
            using (var trans = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // A new header takes its state straight from isSumbit, so a first save can already
                // be a submit.
                if (workHour == null)
                {
                    workHour = new AdhesiveWorkHour();
                    // GenerateId gives the header its Id here, before the details copy it into
                    // AdhesiveWorkHourId.
                    workHour.GenerateId();
                    workHour.Date = info.Date;
                    workHour.WorkShift = info.WorkShift;
                    workHour.MachineId = info.MachineId;
                    workHour.ProcessId = info.ProcessId;
                    workHour.State = isSumbit ? AdhesiveWorkHourState.Submitted : AdhesiveWorkHourState.ToBeSumbit;
                    RF.Save(workHour);
                }
                else
                {
                    // A submitted header cannot be saved again; CancelSumbitWorkHour is the path
                    // that returns it to ToBeSumbit.
                    if (workHour.State == AdhesiveWorkHourState.Submitted) throw new ValidationException(L10N("背胶工时已提交"));

                    if (isSumbit)
                    {
                        // This updates the database row only; the loaded workHour object keeps its
                        // old State for the rest of the method.
                        DB.Update<AdhesiveWorkHour>()
                        .Set(p => p.State, AdhesiveWorkHourState.Submitted)
                        .Where(p => p.Id == workHour.Id).Execute();
                    }
                    // Every existing detail is deleted, so each save replaces the whole detail set
                    // rather than merging with it.
                    foreach (var x in workHour.DetailList)
                    {
                        x.PersistenceStatus = PersistenceStatus.Deleted;
                        RF.Save(x);
                    }
                }
                var proEvt_list = new List<WoReportDetailEvent>();
                foreach (var detail in details)
                {
                    // Incoming details always get fresh ids and New status, even if they were
                    // loaded from an earlier save, because the old rows were just deleted.
                    detail.GenerateId();
                    detail.PersistenceStatus = PersistenceStatus.New;
                    detail.AdhesiveWorkHourId = workHour.Id;
                    RF.Save(detail);

                    if (isSumbit)
                    {
                        // With no linked work order rows the note cannot share hours, and the
                        // whole save fails.
                        var Listnote = noteList.Where(p => p.ProductionNoteId == detail.ProductionNoteId).ToList();
                        if (!Listnote.Any()) throw new ValidationException(L10nFormat("通知单【{0}】找不到工单信息", detail.ProductionNoteNo));
                        //计划停机 计算可用时间
                        decimal plannedStopTime = 0;
                        // Daytime runs 07:00 to 19:00 of Date, and night runs 19:00 to 07:00 of
                        // the next day (Date plus 31 hours). Any other shift leaves both bounds at
                        // Date, so the report query finds nothing and the save fails below with no
                        // sharing order.
                        var shiftStartTime = workHour.Date;//班次开始时间
                        var shiftEndTime = workHour.Date;//班次结束时间
                        if (workHour.WorkShift == WorkShift.Daytime)
                        {
                            shiftStartTime = workHour.Date.AddHours(7);
                            shiftEndTime = workHour.Date.AddHours(19);
                        }
                        else if (workHour.WorkShift == WorkShift.Night)
                        {
                            shiftStartTime = workHour.Date.AddHours(19);
                            shiftEndTime = workHour.Date.AddHours(31);
                        }
                        // Any failure while reading the planned-stop records is swallowed, so
                        // plannedStopTime stays 0 and the resting time is then computed with no deduction.
                        try
                        {
                            var noteids = Listnote.Select(q => q.ProductionNoteId).ToList();
                            // A planned stop counts if it belongs to one of these notes and this
                            // machine, starts within the shift, and ends before shift end plus one
                            // minute, so a stop ending exactly at shift end is included.
                            var recordlist = this.Query<ProdNoteAbnormalRecord>().Where(p => noteids.Contains(p.ProductionNoteId) && p.MachineId == workHour.MachineId && p.BeginTime >= shiftStartTime && p.EndTime < shiftEndTime.AddMinutes(1) && p.AbnormalCategory.AndonName.Contains("%计划停机%")).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                            if (recordlist.Count() > 0)
                            {
                                plannedStopTime = recordlist.Sum(p => p.AbnormalTime).ToDecimal(-1);
                            }
                        }
                        catch { }
                        // Each group key is a work order that may take a share of this detail's
                        // hours.
                        var groups = Listnote.GroupBy(p => p.LawnWorkOrderId);
                        //查询一天内的报工记录
                        var reportlist = this.Query<LawnWorkReportDetail>().Where(p => p.CreateDate >= shiftStartTime && p.CreateDate < shiftEndTime && p.WipResourceId == info.MachineId
                                            && p.LawnWorkReport.ProcessId == info.ProcessId && p.LawnWorkReport.ProductionNoteId == detail.ProductionNoteId).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                        //根据条件查询对应单身
                        var NoteVolumeIds = reportlist.Select(p => p.ProductNoteVolumeIdView);
                        var productNoteVolumes = this.Query<ProductNoteVolume>().Where(p => NoteVolumeIds.Contains(p.Id)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                        //根据条件查询对应工单
                        var TionVolumeIds = productNoteVolumes.Select(p => p.ProductionVolumeId);
                        var orderDLT = this.Query<ProductionWorkOrderDtl>().Where(p => TionVolumeIds.Contains(p.ProductionVolumeId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());

                        //查找品名对应上胶收卷的工单
                        int sharingOrderCount = 0;
                        // sharingOrderCount counts only the work orders of this note that have a matching work
                        // order detail in this shift's reports. Orders without one get no share of
                        // the hours.
                        foreach (var group in groups)
                        {
                            // This test must stay the same as the one in the event loop below, so
                            // that the divisor equals the number of events emitted.
                            var listProductionVolumeDtl = orderDLT.Where(p => p.WorkOrderId == group.Key).ToList();
                            if (listProductionVolumeDtl != null && listProductionVolumeDtl.Count > 0)
                            {
                                sharingOrderCount = sharingOrderCount + 1;
                            }
                        }
                        // If no order qualifies, the whole save is rejected. This also stops the
                        // division by sharingOrderCount below from hitting zero.
                        if (sharingOrderCount == 0)
                        {
                            throw new ValidationException(L10N("获取工时平摊工单失败！"));
                        }

                        //计算平均数
                        decimal unitPerhours = Math.Round(detail.WorkHour / sharingOrderCount, 3);//每张工单平滩台时
                        //制程不良和工时平摊
                        decimal unitexception = detail.FinishProAbnormal;
                        // Resting time per order is (abnormal time + machine hours - planned stop)
                        // / sharingOrderCount, e.g. (0.5 + 6 - 1.5) / 2 = 2.5. The planned-stop sum is
                        // subtracted once per detail, not once per order.
                        decimal RestingTime = Math.Round((unitexception + detail.WorkHour - plannedStopTime) / sharingOrderCount, 3);//待机时间

                        // One event is built per qualifying order, and all of them carry the same
                        // MachineHours and RestingTime.
                        foreach (var group in groups)//工通知单中对应的工单
                        {
                            var listProductionVolumeDtl = orderDLT.Where(p => p.WorkOrderId == group.Key).ToList();
                            if (listProductionVolumeDtl != null && listProductionVolumeDtl.Count > 0)
                            {
                                WoReportDetailEvent reportEvent = new WoReportDetailEvent();
                                reportEvent.ProductionNoteId = detail.ProductionNoteId;
                                reportEvent.WorkOrderId = group.Key;
                                reportEvent.Shift = workHour.WorkShift;
                                // WorkingHours and ReportingQty are 0, so these events carry
                                // machine and resting hours only and report no quantity.
                                reportEvent.WorkingHours = 0;
                                reportEvent.MachineHours = unitPerhours;
                                reportEvent.RestingTime = RestingTime;
                                reportEvent.PersonQty = detail.PeopleQty;
                                // RecordTime is the shift's Date, not the computed shift start.
                                reportEvent.RecordTime = workHour.Date;
                                reportEvent.ProcessId = workHour.ProcessId;
                                reportEvent.ReportingQty = 0;
                                reportEvent.WipResourceId = workHour.MachineId;
                                reportEvent.InspectionResult = InspectionResult.Qualified;
                                // IsAdhesiveWorkHour and AdhesiveWorkHourId tie each event back to
                                // this header.
                                reportEvent.IsAdhesiveWorkHour = true;

                                reportEvent.AdhesiveWorkHourId = workHour.Id;
                                proEvt_list.Add(reportEvent);
                            }
                        }
                    }
                }
                // Events from all details go out in one call; a draft save builds no events and
                // skips the call.
                if (isSumbit)
                {
                    AppRuntime.Service.Resolve<IReportingDetail>().SaveReportingDetails(proEvt_list);
                }
                trans.Complete();
            }
        }

        /// <summary>
		/// 取消提交背胶工时
		/// </summary>
		/// <param name="info">背胶工时</param>
		public virtual void CancelSumbitWorkHour(AdhesiveWorkHour info)
        {
            // The lookup uses the same four-field key as SaveAdhesiveWorkHour.
            var workHour = this.Query<AdhesiveWorkHour>().Where(p => p.Date == info.Date && p.WorkShift == info.WorkShift && p.MachineId == info.MachineId && p.ProcessId == info.ProcessId).FirstOrDefault();
            if (workHour == null) throw new ValidationException(L10N("没有找到背胶工时已提交的数据，请检查【日期】、【班次】、【机台号】是否输入正确"));
            if (!(workHour.State == AdhesiveWorkHourState.Submitted)) throw new ValidationException(L10N("背胶工时还未提交，不能取消提交"));
            // ReoprtIds holds comma-separated report detail ids; a header without them cannot be
            // cancelled.
            if (string.IsNullOrEmpty(workHour.ReoprtIds)) throw new ValidationException(L10N("历史数据背胶工时没有关联【报工记录Id】，不能取消提交"));

            // The text is split, duplicates are dropped and blanks are removed, e.g. "12,12,,15"
            // becomes ["12","15"].
            var reoprtIdsArr = workHour.ReoprtIds.Split(',').Distinct().Where(p => !string.IsNullOrEmpty(p)).ToList();
            if (reoprtIdsArr == null || reoprtIdsArr.Count <= 0) throw new ValidationException(L10nFormat("历史数据背胶工时没有关联【报工记录Id】，不能取消提交({0})", reoprtIdsArr));

            var ballReportDtlIdList = new List<double>();
            // Entries that do not parse as numbers are skipped without error, e.g. "12,abc" gives
            // [12]; the check after the loop fails only when none parse.
            foreach (var item in reoprtIdsArr)
            {
                double reportDetailId = 0;
                if (!string.IsNullOrEmpty(item))
                {
                    if (double.TryParse(item, out reportDetailId))
                    {
                        ballReportDtlIdList.Add(reportDetailId);
                    }
                }
            }
            if (ballReportDtlIdList == null || ballReportDtlIdList.Count <= 0) throw new ValidationException(L10nFormat("历史数据背胶工时没有关联【报工记录Id】，不能取消提交({0})", reoprtIdsArr));

            // The Id is copied to a local before the delete and update lambdas use it.
            var workHourId = workHour.Id;
            using (var trans = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The linked report details are removed first, then every detail row of the header
                // is deleted. The header is then reset to ToBeSumbit with ReoprtIds cleared, so
                // the next save starts from an empty detail set.
                AppRuntime.Service.Resolve<IReportingDetail>().DeleteReportingDtlFromCancelSumbitWorkHour(ballReportDtlIdList);

                DB.Delete<AdhesiveWorkHourDetail>().Where(p => p.AdhesiveWorkHourId == workHourId).Execute();
                DB.Update<AdhesiveWorkHour>().Set(p => p.ReoprtIds, p=>null).Set(p => p.State, AdhesiveWorkHourState.ToBeSumbit).Where(p => p.Id == workHourId).Execute();
                trans.Complete();
            }
        }
        #endregion

        #region 背胶机报工-功能按钮-取消
        /// <summary>
        /// 获取背胶报工
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="currMachineId"></param>
        /// <returns></returns>
        public virtual LawnReportViewModel GetAdhesiveReportSeq(double productionNoteId, double currMachineId)
        {
            // Returns the pending (ToBeReport) sequence with the lowest Id for this note and
            // machine.
            var adhesivereportseq = this.Query<AdhesiveReportSeq>().Where(p => p.ProductionNoteId == productionNoteId && p.MachineId == currMachineId && p.ReportState == ReportState.ToBeReport).OrderBy(p => p.Id).FirstOrDefault(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            if (adhesivereportseq == null)
            {
                // The note is read only to put its number into the message; if the note is
                // missing, the number shows as empty.
                var productionNote = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault();
                throw new ValidationException(L10nFormat("生产通知单[{0}]在[背胶报工顺序]列表中没有[待报工]的数据", productionNote?.No));
            }
            return new LawnReportViewModel()
            {
                AdhesiveReportSeqId = adhesivereportseq.Id,
                ProductionVolumeName = adhesivereportseq.VolumeNo,
                ReportVolumeNo = adhesivereportseq.ReportVolumeNo,
                WorkGroupName = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroup?.Name,
            };
        }
        /// <summary>
        /// 背胶开工
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="label"></param>
        /// <param name="currMachineId"></param>
        public virtual void AdhBackLoadItem(double noteId, string label, double currMachineId)
        {
            var productionNote = this.GetById<ProductionNote>(noteId);
            if (productionNote == null) throw new ValidationException(L10N("通知单不存在"));
            // Sended and Suspend are the states before work has started, so loading is refused
            // until the note has been started.
            if (productionNote.State == ProdNoteState.Sended || productionNote.State == ProdNoteState.Suspend)
            {
                throw new ValidationException(L10N("请先开工再上料！"));
            }

            var itemLabel = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabel(label);
            if (itemLabel == null) throw new ValidationException(L10N("该标签无效，请确认标签"));
            if (itemLabel.LabelStatus == LabelStatus.Invalid) throw new ValidationException(L10N("该标签已作废，请确认标签"));
            // The label must belong to the glue process; a label with no process also fails this
            // comparison.
            if (itemLabel.Process?.Name != ProcessNameEnum.上胶.ToLabel()) throw new ValidationException(L10N("该标签无效，请确认标签"));

            // The label's note number must match the selected note exactly.
            if (itemLabel.ProductionNoteNo != productionNote.No)
                throw new ValidationException(L10nFormat("上胶标签的通知单{0}与当前选择通知单号{1}不一致，请确认标签", itemLabel.ProductionNoteNo, productionNote.No));
            // Creating the sequence record is done by PdaCollectionController.
            AppRuntime.Service.Resolve<PdaCollectionController>().GenerateAdhesiveReportSeq(productionNote, itemLabel, currMachineId);
        }
        /// <summary>
        /// 背胶取消
        /// </summary>
        /// <param name="seqIds"></param>
        public virtual void AdhReportSeqReturn(List<double> seqIds)
        {
            using (var trans = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // UpdateDate is set on all given ids before the checks below, inside the same
                // scope.
                DB.Update<AdhesiveReportSeq>().Where(p => seqIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                var selectedSeqs = this.Query<AdhesiveReportSeq>().Where(p => seqIds.Contains(p.Id)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith<AdhesiveReportSeq>(AdhesiveReportSeq.ProductNoteVolumeProperty));
                // The call fails only when none of the ids are found; ids missing from a partial
                // match are ignored.
                if (selectedSeqs.Count == 0) throw new ValidationException(L10nFormat("数据异常，没找到ID【{0}】背胶报工顺序数据。", string.Join(",", seqIds)));
                // A single finished sequence rejects the whole request before anything is deleted,
                // and the message lists every finished roll number.
                if (selectedSeqs.Any(p => p.ReportState == ReportState.Finish))
                {
                    var reportVolumeNoLst = selectedSeqs.Where(p => p.ReportState == ReportState.Finish).Select(p => p.ReportVolumeNo).ToList();
                    var reportVolumeNo = string.Join(",", reportVolumeNoLst);
                    throw new ValidationException(L10nFormat("卷号【{0}】已报工，无法取消", reportVolumeNo));
                }
                DB.Delete<AdhesiveReportSeq>().Where(p => seqIds.Contains(p.Id)).Execute();

                if (selectedSeqs != null)
                {
                    double ProductionNoteId = 0;
                    // Only the note of the first selected sequence is recomputed; other notes
                    // named in seqIds keep their AddGlueFinishQty.
                    ProductionNoteId = selectedSeqs.FirstOrDefault().ProductionNoteId;
                    var remainingSeqs = this.Query<AdhesiveReportSeq>().Where(p => p.ProductionNoteId == ProductionNoteId).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                    // If no rolls remain after the delete, AddGlueFinishQty is reset to 0.
                    if (remainingSeqs != null)
                    {
                        decimal totalAdhArea = 0;//总背胶面积
                        // The total is the sum of SingleRollArea over all remaining sequences of
                        // the note, whatever their state; e.g. remaining rolls of 120.5 and 80
                        // give 200.5.
                        totalAdhArea = remainingSeqs.Sum(p => p.SingleRollArea);
                        DB.Update<ProductionNote>().Set(p => p.AddGlueFinishQty, totalAdhArea).Where(p => p.Id == ProductionNoteId).Execute();
                    }
                }
                // The cleanup gets the selected sequences as they were loaded before the delete
                // and runs inside the same scope.
                ClearGluePatrolInspLoadItemInfo(selectedSeqs);
                trans.Complete();
            }
        }
        #endregion
    }
}
