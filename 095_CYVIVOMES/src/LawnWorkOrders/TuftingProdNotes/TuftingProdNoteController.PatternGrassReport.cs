/*
 * Records a tufting production report for a range of rolls in one roll segment of a production
 * note, and pushes the results into stock. The method first validates the roll range, splits
 * resting and machine time, and adds a detail line to the segment's work report, creating the
 * report if needed. Inside one MES transaction it then saves the report and spreads the hours over
 * the work orders logged for the shift. It refreshes the segment, note, item label and machine
 * totals, closes the label reporting data, and books every reported label into the lineside
 * warehouse. Any validation failure before the transaction completes throws, so none of the writes
 * are committed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

using CYVIVO.Common;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.Datas;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    public partial class TuftingProdNoteController : DomainController
    {
        /// <summary>
        /// Takes the reported roll range, meters, hours and machine from reportingWorkData and
        /// stamps MergeGuid on the new detail line. The order of steps matters. Validation runs
        /// first, then the report is saved, then the work-order events are written. Totals are
        /// recomputed from the saved lines, labels are updated and checked, and storage is booked
        /// last. Everything from the first save onward relies on the transaction being completed at
        /// the end.
        /// </summary>
        public virtual void PatternGrassTuftingReportWork(ReportingWorkData reportingWorkData, ProductionNote productionNote, string MergeGuid)
        {
            // ProductVolumeId must have a value, because reading .Value on an empty nullable
            // throws before any lookup.
            double productVolumeId = reportingWorkData.ProductVolumeId.Value;
            var productNoteVolume = Query<ProductNoteVolume>().Where(p => p.Id == productVolumeId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productNoteVolume == null)
            {
                throw new ValidationException("没有找到Id[{0}]的卷号段".L10nFormat(productVolumeId));
            }
            // The production volume id is needed later to fetch the work-order details that
            // receive the reported area.
            if (!productNoteVolume.ProductionVolumeId.HasValue)
            {
                throw new ValidationException("生产通知单[{0}]没有找到卷号段信息".L10nFormat(productionNote.No));
            }
            // The reported range must lie inside the segment's range. For example, segment 1..20
            // accepts 5..8 but rejects 18..22.
            if (reportingWorkData.StartBoxNum < productNoteVolume.StartBoxNum || reportingWorkData.EndBoxNum > productNoteVolume.EndBoxNum)
            {
                throw new ValidationException("开始卷号/结束卷号不在卷号段范围内".L10N());
            }
            // Only the part of the resting time above the planned stop for this note and machine
            // counts. A positive resting time smaller than the planned stop is rejected. A resting
            // time of zero skips the check and leaves excessRestingTime at zero.
            decimal excessRestingTime = reportingWorkData.RestingTime;
            if (excessRestingTime > 0m)
            {
                // The planned stop time is looked up for this note and the current machine, and
                // only when some resting time was reported.
                decimal plannedStopTime = GetJHTJTime(productionNote.Id, reportingWorkData.CurrMachineId.Value);
                if (excessRestingTime < plannedStopTime)
                {
                    throw new ValidationException("休息时间不可以小于当前班次时间段的计划停机时间！".L10N());
                }
                excessRestingTime -= plannedStopTime;
            }
            // When resting time is positive this equals MachineHours minus the planned stop. For
            // example, machine 8, rest 1.5 and planned stop 1 give excessRestingTime = 0.5 and machHour = 7.5.
            // With no resting time, machHour is MachineHours.
            decimal machHour = reportingWorkData.MachineHours - reportingWorkData.RestingTime + excessRestingTime;
            // Person hours are headcount times net machine hours. For example, 3 people and 7.5
            // hours give 22.5.
            decimal personHours = reportingWorkData.PersonQty * machHour;
            // There is at most one work report per note and roll segment. Later detail lines for
            // the same segment are appended to it.
            LawnWorkReport workReport = Query<LawnWorkReport>().Where((LawnWorkReport p) => p.ProductionNoteId == productionNote.Id && p.ProductNoteVolumeId == productVolumeId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (workReport == null)
            {
                // A new report copies its descriptive fields from the segment and starts in the
                // Producing state.
                workReport = new LawnWorkReport();
                workReport.ProductionNoteId = productionNote.Id;
                workReport.ProductNoteVolumeId = productVolumeId;
                workReport.ProcessId = productionNote.ProcessId;
                workReport.State = StateEnum.Producing;
                workReport.Color = productNoteVolume.Color;
                workReport.VolumeLong = productNoteVolume.VolumeLong;
                workReport.Width = productNoteVolume.Width;
                workReport.PreDiameter = productNoteVolume.PreDiameter;
                workReport.SingleCost = productNoteVolume.SingleExtraCost;
                workReport.FreeSampleSize = productNoteVolume.FreeSampleSize;
                // FreeSampleVolumeLong is stored as text on the segment. When it is empty or
                // cannot be parsed as a decimal, the report field is left unset.
                decimal parsedFreeSampleVolumeLong = default(decimal);
                if (!productNoteVolume.FreeSampleVolumeLong.IsNullOrEmpty() && decimal.TryParse(productNoteVolume.FreeSampleVolumeLong, out parsedFreeSampleVolumeLong))
                {
                    workReport.FreeSampleVolumeLong = parsedFreeSampleVolumeLong;
                }
                workReport.LawnModel = productNoteVolume.LawnModel;
                workReport.Remark = productNoteVolume.Remark;
                // When this report reaches the segment's last roll and the meters cover length per
                // roll times roll count, the loaded segment entity is marked Finish. For example,
                // 50 per roll times 20 rolls needs at least 1000 meters.
                if (productNoteVolume.EndBoxNum == reportingWorkData.EndBoxNum)
                {
                    if (reportingWorkData.Meters >= productNoteVolume.ProductionVolumeLong * productNoteVolume.BoxTotalQty)
                    {
                        productNoteVolume.State = ProdNoteVolumeState.Finish;
                    }
                }
            }
            else if (workReport.LawnWorkReportDetailList != null && workReport.LawnWorkReportDetailList.Count > 0)
            {
                foreach (LawnWorkReportDetail lawnWorkReportDetail in workReport.LawnWorkReportDetailList)
                {
                    // A new range is rejected when it overlaps an existing line's range in any
                    // way. An exact match of start and end is rejected only when two such lines
                    // already exist.
                    if (lawnWorkReportDetail.StartBoxNum <= reportingWorkData.EndBoxNum && lawnWorkReportDetail.EndBoxNum >= reportingWorkData.StartBoxNum)
                    {
                        if (lawnWorkReportDetail.StartBoxNum == reportingWorkData.StartBoxNum && lawnWorkReportDetail.EndBoxNum == reportingWorkData.EndBoxNum)
                        {
                            // This counts how many existing lines have exactly the current line's
                            // start and end, including that line itself.
                            int sameRangeCount = workReport.LawnWorkReportDetailList.Where((LawnWorkReportDetail p) => p.StartBoxNum == lawnWorkReportDetail.StartBoxNum && p.EndBoxNum == lawnWorkReportDetail.EndBoxNum).ToList().Count();
                            if (sameRangeCount >= 2)
                            {
                                throw new ValidationException("该卷号存已经存在上报记录！".L10N());
                            }
                        }
                        else
                        {
                            throw new ValidationException("该卷号存已经存在上报记录！".L10N());
                        }
                    }
                }
            }
            LawnWorkReportDetail newReportDetail = new LawnWorkReportDetail();
            newReportDetail.GenerateId();
            newReportDetail.Shift = reportingWorkData.Shift;
            // The work group belongs to the signed-in employee. It is null when no employee
            // matches the identity.
            newReportDetail.WorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;
            // A machine is required because the machine id becomes both the WIP resource and the
            // tufting machine of the line.
            if (!reportingWorkData.CurrMachineId.HasValue) throw new ValidationException("生产通知单[{0}]的当前机台号为空".L10nFormat(productionNote.No));
            DateTime recordTime = reportingWorkData.RecordTime;
            // Times before 07:00 count toward the previous day. For example, 03:00 on the 10th is
            // logged as 03:00 on the 9th, and the 9th is the shift date used to find the work-hour
            // rows further down.
            if (recordTime < new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, 7, 0, 0))
            {
                recordTime = recordTime.AddDays(-1);
            }
            newReportDetail.WipResourceId = reportingWorkData.CurrMachineId.Value;
            newReportDetail.TuftingMachineId = reportingWorkData.CurrMachineId.Value;
            newReportDetail.LogTime = recordTime;
            newReportDetail.VolumeNo = productNoteVolume.VolumeNo;
            newReportDetail.StartBoxNum = reportingWorkData.StartBoxNum;
            newReportDetail.EndBoxNum = reportingWorkData.EndBoxNum;
            newReportDetail.Specs = productNoteVolume.LawnModel;
            newReportDetail.UnitName = "㎡";
            newReportDetail.ReportQty = reportingWorkData.Meters;
            newReportDetail.PerSum = reportingWorkData.PersonQty;
            newReportDetail.WorkHour = reportingWorkData.WorkingHours;
            newReportDetail.MachHour = reportingWorkData.MachineHours;
            newReportDetail.EleConsumption = 0m;
            newReportDetail.RestHour = reportingWorkData.RestingTime;
            newReportDetail.Remark = reportingWorkData.Remark;
            // The roll count is inclusive. For example, start 5 and end 8 give 4 rolls, and the
            // same count is used for BoxQty and workQty.
            newReportDetail.ReportVolumeQty = reportingWorkData.EndBoxNum - reportingWorkData.StartBoxNum + 1m;
            newReportDetail.InspectionResult = InspectionResult.Pass;
            string workGuid = (newReportDetail.WorkGuid = Guid.NewGuid().ToString("N"));
            newReportDetail.MergeGuid = MergeGuid;
            newReportDetail.BoxQty = reportingWorkData.EndBoxNum - reportingWorkData.StartBoxNum + 1m;
            // Actual area is reported meters times the segment width. For example, 100 meters at
            // width 4 give 400.
            newReportDetail.Area = reportingWorkData.Meters * productNoteVolume.Width;
            decimal singleExtraCost = productNoteVolume.SingleExtraCost;
            // Fail quantity is the cost per roll above the theoretical cost, times the roll count,
            // and it is clamped at zero. For example, 12 minus 10 over 4 rolls gives 8, and a
            // negative result becomes 0.
            newReportDetail.FailQty = ((singleExtraCost - productNoteVolume.SingleTheoryCost) * newReportDetail.BoxQty);
            if (newReportDetail.FailQty <= 0m)
            {
                newReportDetail.FailQty = 0m;
            }
            // Theoretical length and area come from the per-roll values of the segment times the
            // number of rolls reported. For example, 4 rolls of 25 square meters give an area of
            // 100.
            decimal theoryReportQty = newReportDetail.ReportVolumeQty * productNoteVolume.SingleRollLen;
            decimal TheoryFinishArea = newReportDetail.ReportVolumeQty * productNoteVolume.SingleRollArea;
            if (workReport.LawnWorkReportDetailList != null && workReport.LawnWorkReportDetailList.Count > 0)
            {
                // The theoretical quantities are zeroed only when exactly one existing line
                // already carries this line's WorkGuid.
                int sameGuidCount = workReport.LawnWorkReportDetailList.Where(p => p.WorkGuid == workGuid).ToList().Count();
                if (sameGuidCount == 1)
                {
                    theoryReportQty = 0m;
                    TheoryFinishArea = 0m;
                }
            }
            newReportDetail.TheoryReportQty = theoryReportQty;
            newReportDetail.TheoryFinishArea = TheoryFinishArea;
            workReport.LawnWorkReportDetailList.Add(newReportDetail);
            // The report totals are recomputed over all lines, including the one just added, so
            // earlier lines are counted again rather than being incremented.
            workReport.BoxQty = workReport.LawnWorkReportDetailList.Sum((LawnWorkReportDetail p) => p.BoxQty);
            workReport.ReportQty = workReport.LawnWorkReportDetailList.Sum((LawnWorkReportDetail p) => p.ReportQty);
            workReport.FailQty = workReport.LawnWorkReportDetailList.Sum((LawnWorkReportDetail p) => p.FailQty);
            workReport.ActualReportArea = workReport.LawnWorkReportDetailList.Sum((LawnWorkReportDetail p) => p.Area);
            decimal workQty = reportingWorkData.EndBoxNum - reportingWorkData.StartBoxNum + 1m;
            using SingleTransactionScope singleTransactionScope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified);
            RepositoryFactory.Save((Entity)workReport);
            // After the save, Area is raised in SQL by this line's theoretical area. It is an
            // increment, not a recomputed sum, so each call adds its own share once.
            DB.Update<LawnWorkReport>().Where((LawnWorkReport p) => p.Id == workReport.Id)
                .Set((LawnWorkReport p) => p.Area, (LawnWorkReport p) => p.Area + TheoryFinishArea)
                .Execute();
            LawnProdNoteController lawnProdNoteController = AppRuntime.Service.Resolve<LawnProdNoteController>();
            double productionVolumeId = productNoteVolume.ProductionVolumeId.Value;
            // The work-order details of the production volume supply AreaRate, which splits the
            // reported area between orders. A segment without any details is rejected.
            EntityList<ProductionWorkOrderDtl> volumeDetailList = lawnProdNoteController.GetVolumeDetailList(productionVolumeId);
            if (volumeDetailList.Count == 0)
            {
                throw new ValidationException("生产通知单[{0}]的[卷号段][{1}]没有找到工单信息".L10nFormat(productionNote.No, productNoteVolume.VolumeNo));
            }
            List<WoReportDetailEvent> reportEvents = new List<WoReportDetailEvent>();
            try
            {
                var workGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;
                // These rows are the work-hour records of the current inventory org, the user's
                // work group, this note number and the shift date derived above.
                EntityList<CrWorkHour> crWorkHours = Query<CrWorkHour>().Where(p => p.InvId == AppRuntime.InvOrg.Value && p.WorkGroupId == Convert.ToDouble(workGroupId) && p.No == productionNote.No && p.ShifitDate == recordTime.Date).ToList();
                decimal sumQty = 0m;
                sumQty += crWorkHours.Sum((CrWorkHour p) => p.SumQty);
                foreach (CrWorkHour woHour in crWorkHours)
                {
                    // Each row's share is its SumQty over the total, rounded to 4 places. For
                    // example, 30 and 70 give 0.3 and 0.7. A zero total makes the decimal division
                    // throw, and the catch below turns that into a ValidationException.
                    decimal hourShare = Math.Round(woHour.SumQty / sumQty, 4);
                    decimal theoryFinishArea = TheoryFinishArea;
                    decimal reportingQty = 0m;
                    ProductionWorkOrderDtl productionWorkOrderDtl = volumeDetailList.Where((ProductionWorkOrderDtl p) => p.WorkOrderId == woHour.WorkOrderId).FirstOrDefault();
                    if (productionWorkOrderDtl != null)
                    {
                        decimal areaRate = productionWorkOrderDtl.AreaRate;
                        // The order's quantity is its AreaRate times the full theoretical area,
                        // rounded to 3 places, and it is not scaled by hourShare. For example, a
                        // rate of 0.25 on 100 gives 25. An order missing from the volume details
                        // gets 0.
                        reportingQty = Math.Round(areaRate * theoryFinishArea, 3);
                    }
                    // The hours are split by share. For example, a share of 0.3 on 7.5 machine
                    // hours gives 2.25, and on 0.5 excess rest gives 0.15.
                    reportEvents.Add(new WoReportDetailEvent
                    {
                        ProductionNoteId = productionNote.Id,
                        WorkOrderId = woHour.WorkOrderId,
                        ProcessId = productionNote.ProcessId.Value,
                        ReportingQty = reportingQty,
                        WipResourceId = reportingWorkData.CurrMachineId.Value,
                        LawnWorkReportDetailId = newReportDetail.Id,
                        InspectionResult = InspectionResult.Pass,
                        RestingTime = Math.Round(excessRestingTime * hourShare, 3),
                        WorkingHours = Math.Round(personHours * hourShare, 3),
                        MachineHours = Math.Round(machHour * hourShare, 3),
                        PersonQty = (int)newReportDetail.PerSum,
                        Electricity = Math.Round(newReportDetail.EleConsumption * hourShare, 3),
                        RecordTime = recordTime
                    });
                }
            }
            catch (Exception ex)
            {
                throw new ValidationException("获取数据失败:{0}".L10nFormat(ex.Message));
            }
            // When no work-hour rows exist for the group and shift, no events are built and
            // reporting stops here.
            if (reportEvents == null || reportEvents.Count == 0)
            {
                throw new ValidationException("获取当前报工班组已报工记录失败！".L10N());
            }
            AppRuntime.Service.Resolve<IReportingDetail>().SaveReportingDetails(reportEvents);
            decimal meters = default(decimal);
            decimal noteTheoryFinishArea = default(decimal);
            decimal finishBoxQty = default(decimal);
            // Note-wide sums over every detail line feed the note's finish quantities. In this
            // code, meters holds the summed actual area.
            EntityList<LawnWorkReportDetail> noteReportDetails = AppRuntime.Service.Resolve<TuftingProdNoteController>().GetLawnWorkReportDetails(productionNote.Id);
            if (noteReportDetails.Count > 0)
            {
                meters = noteReportDetails.Sum((LawnWorkReportDetail p) => p.Area);
                noteTheoryFinishArea = noteReportDetails.Sum((LawnWorkReportDetail p) => p.TheoryFinishArea);
            }
            decimal totalTheoryMeter = default(decimal);
            decimal totalTheoryArea = default(decimal);
            decimal totalActualArea = default(decimal);
            decimal passQty = default(decimal);
            decimal ngQty = default(decimal);
            // The segment totals are recomputed from this segment's lines. Pass and fail
            // quantities sum theoretical area by inspection result, and lines with no result count
            // toward neither.
            EntityList<LawnWorkReportDetail> volumeReportDetails = GetLawnWorkReportDetails(productionNote.Id, productNoteVolume.Id);
            if (volumeReportDetails.Count > 0)
            {
                totalTheoryMeter = volumeReportDetails.Sum((LawnWorkReportDetail p) => p.TheoryReportQty);
                totalTheoryArea = volumeReportDetails.Sum((LawnWorkReportDetail p) => p.TheoryFinishArea);
                totalActualArea = volumeReportDetails.Sum((LawnWorkReportDetail p) => p.Area);
                List<LawnWorkReportDetail> passDetails = volumeReportDetails.Where((LawnWorkReportDetail p) => p.InspectionResult.HasValue && p.InspectionResult == InspectionResult.Pass).ToList();
                if (passDetails.Count > 0)
                {
                    passQty = passDetails.Sum((LawnWorkReportDetail p) => p.TheoryFinishArea);
                }
                List<LawnWorkReportDetail> failDetails = volumeReportDetails.Where((LawnWorkReportDetail p) => p.InspectionResult.HasValue && p.InspectionResult == InspectionResult.Fail).ToList();
                if (failDetails.Count > 0)
                {
                    ngQty = failDetails.Sum((LawnWorkReportDetail p) => p.TheoryFinishArea);
                }
            }
            // TotalWorkMeter and WorkQty are incremented in SQL by this report. The other totals
            // are overwritten with the sums computed above.
            DB.Update<ProductNoteVolume>().Set((ProductNoteVolume p) => p.TotalWorkMeter, (ProductNoteVolume p) => p.TotalWorkMeter + reportingWorkData.Meters).Set((ProductNoteVolume p) => p.WorkQty, (ProductNoteVolume p) => p.WorkQty + workQty)
                .Set((ProductNoteVolume p) => p.TotalTheoryMeter, totalTheoryMeter)
                .Set((ProductNoteVolume p) => p.TotalTheoryArea, totalTheoryArea)
                .Set((ProductNoteVolume p) => p.TotalActualArea, totalActualArea)
                .Set((ProductNoteVolume p) => p.PassQty, passQty)
                .Set((ProductNoteVolume p) => p.NgQty, ngQty)
                .Where((ProductNoteVolume p) => p.Id == productNoteVolume.Id)
                .Execute();
            // The segment is re-read so the comparison sees the incremented WorkQty. It is marked
            // Finish once the reported rolls reach BoxQty.
            ProductNoteVolume reloadedNoteVolume = Query<ProductNoteVolume>().Where(p => p.Id == productNoteVolume.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (reloadedNoteVolume != null && reloadedNoteVolume.WorkQty >= reloadedNoteVolume.BoxQty)
            {
                DB.Update<ProductNoteVolume>().Set((ProductNoteVolume p) => p.State, ProdNoteVolumeState.Finish).Where((ProductNoteVolume p) => p.Id == productNoteVolume.Id).Execute();
            }
            // The finished box count of the note is the sum of WorkQty over all its segments, read
            // after this segment's update.
            EntityList<ProductNoteVolume> noteVolumes = Query<ProductNoteVolume>().Where((ProductNoteVolume p) => p.ProdNoteId == productionNote.Id).ToList();
            if (noteVolumes.Count > 0)
            {
                finishBoxQty = noteVolumes.Sum((ProductNoteVolume p) => p.WorkQty);
            }
            DB.Update<ProductionNote>().Set((ProductionNote p) => p.FinishQty, meters).Set((ProductionNote p) => p.TheoryFinishQty, noteTheoryFinishArea).Set((ProductionNote p) => p.FinishBoxQty, finishBoxQty)
                .Where((ProductionNote p) => p.Id == productionNote.Id)
                .Execute();
            // The note is re-read for the stored TheoryFinishQty. That value is copied to
            // TuftingFinishQty on every lawn workshop note with the same number.
            ProductionNote reloadedNote = RF.GetById<ProductionNote>(productionNote.Id);
            if (reloadedNote != null)
            {
                decimal theoryFinishQty = reloadedNote.TheoryFinishQty;
                DB.Update<ProductionNote>().Set((ProductionNote p) => p.TuftingFinishQty, theoryFinishQty).Where((ProductionNote p) => p.NoteType == ProdNoteType.LawnWorkShop && p.No == productionNote.No)
                    .Execute();
            }
            List<string> parentLabels = new List<string>();
            // These keys are the parent labels "note no/line no/prefix+roll". For example, prefix
            // "A" and roll 3 end in "A3". The start is cast to int, so any fractional part is
            // dropped.
            for (int i = (int)reportingWorkData.StartBoxNum; i <= reportingWorkData.EndBoxNum; i++)
            {
                parentLabels.Add("{0}/{1}/{2}{3}".FormatArgs(productionNote.No, productNoteVolume.LineNo, productNoteVolume.Prefix, i));
            }
            double? currMachineId = reportingWorkData.CurrMachineId;
            // Labels of the reported rolls get the whole report's meters and theoretical area, the
            // end roll and the machine. The update runs in batches of 1000 keys.
            parentLabels.SplitDataExecute(delegate (List<string> p)
            {
                DB.Update<ItemLabel>().Set((ItemLabel p) => p.ActualEndBoxNum, reportingWorkData.EndBoxNum).Set((ItemLabel p) => p.ActualVolumeLong, reportingWorkData.Meters)
                    .Set((ItemLabel p) => p.ActualTheoryVolumeLong, TheoryFinishArea)
                    .Set((ItemLabel p) => p.TotalVolumeLong, TheoryFinishArea)
                    .Set((ItemLabel p) => p.ActualPhysicalQty, reportingWorkData.Meters)
                    .Set((ItemLabel p) => p.TheoryVolumeLong, TheoryFinishArea)
                    .Set((ItemLabel p) => p.VolumeLong, TheoryFinishArea)
                    .Set((ItemLabel p) => p.ReportWipResourceId, currMachineId)
                    .Where((ItemLabel p) => p.ParentLabel != null && p.ParentLabel.IsIn(parentLabels))
                    .Execute();
            }, 1000);
            // The machine's equipment account is found through the enterprise linked to the WIP
            // resource with the same code, using the top-level account whose TreePId is null.
            // Nothing is updated when no account matches.
            EquipAccount machineAccount = Query<EquipAccount>().Join<Enterprise>((EquipAccount x, Enterprise y) => x.ResourceId == (double?)y.Id).Join<Enterprise, WipResource>((Enterprise y, WipResource y1) => y.Code == y1.Code && y.Id == (double?)currMachineId)
                .Where((EquipAccount p) => p.TreePId == null)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (machineAccount != null)
            {
                machineAccount.PersistenceStatus = PersistenceStatus.Modified;
                decimal? productSum = machineAccount.ProductSum;
                if (!productSum.HasValue)
                {
                    // A null product sum is first set to zero, so the addition below always yields
                    // a value.
                    machineAccount.ProductSum = 0m;
                }
                EquipAccount updatedMachineAccount = machineAccount;
                decimal? baseProductSum = machineAccount.ProductSum;
                // The added output is the theoretical area of the reported rolls. For example, 50
                // per roll times 4 rolls adds 200.
                decimal reportedRollArea = productNoteVolume.SingleRollArea * newReportDetail.ReportVolumeQty;
                updatedMachineAccount.ProductSum = ((!baseProductSum.HasValue) ? null : new decimal?(baseProductSum.GetValueOrDefault() + reportedRollArea));
                RepositoryFactory.Save(machineAccount);
            }
            EntityList<ItemLabel> reportedLabels = new EntityList<ItemLabel>();
            for (int j = (int)reportingWorkData.StartBoxNum; j <= reportingWorkData.EndBoxNum; j++)
            {
                string parentLabelNo = "{0}/{1}/{2}{3}".FormatArgs(productionNote.No, productNoteVolume.LineNo, productNoteVolume.Prefix, j);
                // Each roll's parent label must have at least one item label.
                EntityList<ItemLabel> rollLabels = Query<ItemLabel>().Where((ItemLabel p) => p.ParentLabel != null && p.ParentLabel == parentLabelNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                if (rollLabels == null || rollLabels.Count <= 0)
                {
                    throw new ValidationException("没有找到主标签是[{0}]的物料标签。".L10nFormat(parentLabelNo));
                }
                // Each item label needs a positive work order and process. The work order is read
                // with .Value when booking storage below.
                if (rollLabels.Any((ItemLabel p) => !p.WorkOrderId.HasValue || p.WorkOrderId <= 0.0))
                {
                    throw new ValidationException("主标签[{0}]的物料标签，有物料标签没关联工单。".L10nFormat(parentLabelNo));
                }
                if (rollLabels.Any((ItemLabel p) => !p.ProcessId.HasValue || p.ProcessId <= 0.0))
                {
                    throw new ValidationException("主标签[{0}]的物料标签，有物料标签工序为空。".L10nFormat(parentLabelNo));
                }
                if (rollLabels.Any((ItemLabel p) => p.ActualVolumeLong != null && p.ActualVolumeLong > 0m))
                {
                    throw new ValidationException("【卷号】:[{0}]到【卷号】：[{1}]:之间，存在已报工的卷号，无法重复报工。".L10nFormat(reportingWorkData.StartBoxNum, reportingWorkData.EndBoxNum));
                }
                reportedLabels.AddRange(rollLabels);
            }
            // Meters are spread evenly over the rolls and rounded to 2 places. For example, 100
            // meters over 3 rolls give 33.33 per label.
            decimal rollCount = reportingWorkData.EndBoxNum - reportingWorkData.StartBoxNum + 1m;
            decimal metersPerRoll = Math.Round(reportingWorkData.Meters / rollCount, 2);
            var employeeWorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;
            List<double> ids = reportedLabels.Select((ItemLabel p) => p.Id).Distinct().ToList();
            // For each batch of up to 1000 label ids, open reporting data is closed as passed with
            // the per-roll quantity and the current user. Rows already Closed are left untouched,
            // and the matching detail rows are soft-deleted.
            ids.SplitDataExecute(delegate (List<double> p)
            {
                DB.Update<ReportingWorkItemLabelData>().Where((ReportingWorkItemLabelData d) => p.Contains(d.ItemLabelId) && d.State != ReportingWorkItemLabelDataState.Closed).Set((ReportingWorkItemLabelData d) => d.State, ReportingWorkItemLabelDataState.Closed)
                    .Set((ReportingWorkItemLabelData d) => d.PhysicalQty, metersPerRoll)
                    .Set((ReportingWorkItemLabelData d) => d.GoodQty, metersPerRoll)
                    .Set((ReportingWorkItemLabelData d) => d.InspectionResult, InspectionResult.Pass)
                    .Set((ReportingWorkItemLabelData d) => d.InspectionUserId, AppRuntime.IdentityId)
                    .Set((ReportingWorkItemLabelData d) => d.EmployeeId, AppRuntime.IdentityId)
                    .Set((ReportingWorkItemLabelData d) => d.RecordUserId, AppRuntime.IdentityId)
                    .Set((ReportingWorkItemLabelData d) => d.WorkGroupId, employeeWorkGroupId)
                    .Set((ReportingWorkItemLabelData d) => d.RecordTime, AppRuntime.Now)
                    .Set((ReportingWorkItemLabelData d) => d.InspectionTime, reportingWorkData.RecordTime)
                    .Execute();
                DB.Update<ReportingWorkItemLabelDataDetail>().Where((ReportingWorkItemLabelDataDetail d) => p.Contains(d.ItemLabelId.Value)).Set((ReportingWorkItemLabelDataDetail d) => d.Is_Deleted, true)
                    .Execute();
            }, 1000);
            AdhesiveBackNoteController adhesiveBackNoteController = AppRuntime.Service.Resolve<AdhesiveBackNoteController>();
            // Each reported label is stored against its own work order, and a label appears once
            // per roll it was queried for.
            foreach (ItemLabel itemLabel in reportedLabels)
            {
                adhesiveBackNoteController.ProductStorage(itemLabel.WorkOrderId.Value, itemLabel);
            }
            GlueWarehouseController glueWarehouseController = AppRuntime.Service.Resolve<GlueWarehouseController>();
            double wipResourceId = currMachineId.Value;
            double processId = productionNote.ProcessId.Value;
            LinesideWarehouseController linesideWarehouseController = AppRuntime.Service.Resolve<LinesideWarehouseController>();
            // The lineside warehouse is chosen by machine, process, the Utilize business type and
            // the Pass result. It must have a positive warehouse and storage location, and the
            // error names the process and resource to check.
            LinesideWarehouse linesideEntityWarehouse = linesideWarehouseController.GetLinesideEntityWarehouse(wipResourceId, processId, BusinessType.Utilize, InspectionResult.Pass);
            if (linesideEntityWarehouse == null || linesideEntityWarehouse.WarehouseId <= 0.0 || !linesideEntityWarehouse.StorageLocationId.HasValue || linesideEntityWarehouse.StorageLocationId.Value <= 0.0)
            {
                WipResource wipResource = RF.GetById<WipResource>(wipResourceId);
                Process process = RF.GetById<Process>(processId);
                throw new ValidationException("没有找到产线线边仓数据,请检查以下配置：工序[{0}]、资源[{1}]、业务类型[{2}]、检验结果[{3}]".L10nFormat(process?.Name, wipResource?.Name, BusinessType.Utilize.ToLabel(), InspectionResult.Pass.ToLabel()));
            }
            // Only the warehouse, location and setting fields are copied into the object passed to
            // the allocation bill.
            LinesideWarehouse storageWarehouse = new LinesideWarehouse();
            storageWarehouse.AllocateWarehouseId = linesideEntityWarehouse.AllocateWarehouseId;
            storageWarehouse.AllocateWarehouse = linesideEntityWarehouse.AllocateWarehouse;
            storageWarehouse.WarehouseId = linesideEntityWarehouse.WarehouseId;
            storageWarehouse.Warehouse = linesideEntityWarehouse.Warehouse;
            storageWarehouse.StorageLocationId = linesideEntityWarehouse.StorageLocationId;
            storageWarehouse.StorageLocation = linesideEntityWarehouse.StorageLocation;
            storageWarehouse.InspectionResult = linesideEntityWarehouse.InspectionResult;
            storageWarehouse.ProcessMode = linesideEntityWarehouse.ProcessMode;
            storageWarehouse.BusinessType = linesideEntityWarehouse.BusinessType;
            MaterialBillController materialBillController = AppRuntime.Service.Resolve<MaterialBillController>();
            // Labels are grouped by parent label, so each roll gets one to-storage event and one
            // allocation bill for its distinct barcodes.
            IEnumerable<IGrouping<string, ItemLabel>> labelsByParent = from p in reportedLabels
                                                                   group p by p.ParentLabel;
            foreach (IGrouping<string, ItemLabel> parentLabelGroup in labelsByParent)
            {
                List<string> barcodes = new List<string>();
                string key = parentLabelGroup.Key;
                List<ItemLabel> groupLabels = parentLabelGroup.ToList();
                foreach (ItemLabel label in groupLabels)
                {
                    barcodes.Add(label.Label);
                }
                barcodes = barcodes.Distinct().ToList();
                ToStorageBarcodeInfoEvent toStorageBarcodeInfoEvent = new ToStorageBarcodeInfoEvent();
                toStorageBarcodeInfoEvent.ProductionNoteNo = productionNote.No;
                toStorageBarcodeInfoEvent.ParentLabel = key;
                toStorageBarcodeInfoEvent.BarcodeList = new List<string>();
                toStorageBarcodeInfoEvent.BarcodeList.AddRange(barcodes);
                // The event asks for an ASN to be created and collected automatically, into the
                // lineside warehouse location as passed stock.
                toStorageBarcodeInfoEvent.IsCreateAsn = true;
                toStorageBarcodeInfoEvent.AutotCollectAsn = true;
                toStorageBarcodeInfoEvent.WarehouseId = storageWarehouse.WarehouseId;
                toStorageBarcodeInfoEvent.StorageLocationId = storageWarehouse.StorageLocationId;
                toStorageBarcodeInfoEvent.InspectionResult = InspectionResult.Pass;
                toStorageBarcodeInfoEvent.HandleScheme = null;
                toStorageBarcodeInfoEvent.GrassVolumeType = 1;
                AppRuntime.Service.Resolve<IToStorageBarcode>().ToStorageByBarcodes(toStorageBarcodeInfoEvent);
                OnhandMoveType onhandMoveType = OnhandMoveType.GuaranteeInOrderBack;
                // The allocation bill is created from the same barcodes and parent label into the
                // chosen lineside warehouse.
                materialBillController.CreatetFinInAllocateByBarcodes(productionNote.Id, barcodes, key, storageWarehouse, onhandMoveType);
            }
            // Completing the scope commits every write made since it was opened. An exception
            // thrown before this line leaves the transaction uncommitted.
            singleTransactionScope.Complete();
        }
    }
}
