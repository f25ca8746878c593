/*
 * Records one tufting output report for a roll-number range of a production note's volume segment,
 * and carries its effects into report, work order, segment, note and equipment records. It first
 * checks the segment and box range. It then finds or creates the single LawnWorkReport for the
 * note and segment, rejects overlapping ranges, and builds a new detail whose theoretical meters,
 * area and roll count depend on any earlier detail with the same start box. Inside one MES
 * transaction it saves the report and splits the credited area and hours across work orders by the
 * work group's hour shares. It then rewrites running totals on the segment, the note and notes
 * sharing its number, and adds to the machine's equipment output sum.
 */
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.Datas;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    /// <summary>
    /// 起绒工区生产通知单上报 -- 控制器类
    /// </summary>
    public partial class TuftingProdNoteController : DomainController
    {

        /// <summary>
        /// 起绒工区生产通知单上报-保存
        /// </summary>
        /// <param name="reportingWorkData"></param>
        /// <param name="productionNote"></param>
        /// <param name="MergeGuid">合并上报时传，其他不传</param>
        public virtual void StandardTuftingReportWork(ReportingWorkData reportingWorkData, ProductionNote productionNote,string MergeGuid)
        {
            #region 更新生产通知单卷号卷验证                                  
            // Nullable .Value throws when ProductVolumeId has no value, so callers must always
            // supply the segment id.
            double productVolumeId = reportingWorkData.ProductVolumeId.Value;
            ProductNoteVolume productNoteVolume = Query<ProductNoteVolume>().Where(p => p.Id == productVolumeId).FirstOrDefaultWithDetails();
            if (productNoteVolume == null)
                throw new ValidationException("没有找到Id[{0}]的卷号段".L10nFormat(productVolumeId));
            if (!productNoteVolume.ProductionVolumeId.HasValue)
                throw new ValidationException("生产通知单[{0}]没有找到卷号段信息".L10nFormat(productionNote.No));
            // The reported range must lie inside the segment's box range; a segment of boxes 1..20
            // accepts 5..7 but rejects 18..22.
            if (reportingWorkData.StartBoxNum < productNoteVolume.StartBoxNum || reportingWorkData.EndBoxNum > productNoteVolume.EndBoxNum)
                throw new ValidationException("开始卷号/结束卷号不在卷号段范围内".L10N());
            #endregion

            #region 生成报工记录
            // One header is looked up per note and segment pair, and each report on that segment
            // adds a detail to it.
            LawnWorkReport workReport = Query<LawnWorkReport>().Where(p => p.ProductionNoteId == productionNote.Id && p.ProductNoteVolumeId == productVolumeId).FirstOrDefaultWithDetails();
            if (workReport == null)
            {
                // First report for this segment: the header copies the segment's process values
                // and starts in Producing state.
                workReport = new LawnWorkReport();
                workReport.ProductionNoteId = productionNote.Id;
                workReport.ProductNoteVolumeId = productVolumeId;
                workReport.ProcessId = productionNote.ProcessId;
                workReport.State = StateEnum.Producing;
                //工艺
                workReport.Color = productNoteVolume.Color;
                workReport.VolumeLong = productNoteVolume.VolumeLong;
                workReport.Width = productNoteVolume.Width;
                workReport.PreDiameter = productNoteVolume.PreDiameter;
                workReport.SingleCost = productNoteVolume.SingleExtraCost;
                workReport.FreeSampleSize = productNoteVolume.FreeSampleSize;
                decimal freeSampleVolumeLong = 0;
                // FreeSampleVolumeLong is a string on the segment; a blank or unparseable value
                // leaves the header field unset instead of failing.
                if (!productNoteVolume.FreeSampleVolumeLong.IsNullOrEmpty() && decimal.TryParse(productNoteVolume.FreeSampleVolumeLong, out freeSampleVolumeLong))
                {
                    workReport.FreeSampleVolumeLong = freeSampleVolumeLong;
                }
                workReport.LawnModel = productNoteVolume.LawnModel;
                workReport.Remark = productNoteVolume.Remark;
                // The loaded segment is marked Finish here only when the range reaches the
                // segment's last box and the meters reach ProductionVolumeLong times BoxTotalQty.
                // The transaction below can also set Finish by roll count.
                if (productNoteVolume.EndBoxNum == reportingWorkData.EndBoxNum)
                {
                    if (reportingWorkData.Meters >= (productNoteVolume.ProductionVolumeLong * productNoteVolume.BoxTotalQty))
                    {
                        productNoteVolume.State = ProdNoteVolumeState.Finish;
                    }
                }
            }
            else
            {
                if (workReport.LawnWorkReportDetailList != null && workReport.LawnWorkReportDetailList.Count > 0)
                {
                    foreach (var item in workReport.LawnWorkReportDetailList)
                    {
                        // Looks for an earlier detail whose range overlaps the new range in any
                        // way. A range that overlaps only partly is rejected at once.
                        if (item.StartBoxNum <= reportingWorkData.EndBoxNum && item.EndBoxNum >= reportingWorkData.StartBoxNum)
                        {
                            //开始箱数量和结束箱数量等于历史
                            if (item.StartBoxNum == reportingWorkData.StartBoxNum && item.EndBoxNum == reportingWorkData.EndBoxNum)
                            {
                                // An identical range is accepted once more. With one earlier
                                // detail on exactly this range the count is 1 and the report
                                // passes; a second repeat makes it 2 and is refused.
                                int alertCount = workReport.LawnWorkReportDetailList.Where(p => p.StartBoxNum == reportingWorkData.StartBoxNum && p.EndBoxNum == reportingWorkData.EndBoxNum).ToList().Count();

                                if (alertCount >= 2)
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
            }
            #endregion


            // The id is generated now so the work order events built later can point at this
            // detail through LawnWorkReportDetailId.
            LawnWorkReportDetail workReportDetail = new LawnWorkReportDetail();
            workReportDetail.GenerateId();
            workReportDetail.Shift = reportingWorkData.Shift;
            // The work group comes from the logged-in employee; if no employee matches, the
            // null-conditional leaves it null.
            workReportDetail.WorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;
            if (!reportingWorkData.CurrMachineId.HasValue)
                throw new ValidationException("生产通知单[{0}]的当前机台号为空".L10nFormat(productionNote.No));

            // This is the rest time reported by the operator; only a positive value is checked
            // against planned stops.
            decimal jiuHuaTime = reportingWorkData.RestingTime;
            //计算时间如果有计划停机扣除时间
            if (jiuHuaTime > 0)
            {
                decimal time = GetJHTJTime(productionNote.Id, reportingWorkData.CurrMachineId.Value);
                // The reported rest must cover at least the planned stop time of the current shift
                // on this machine, otherwise the report is refused.
                if (jiuHuaTime < time)
                {
                    throw new ValidationException("休息时间不可以小于当前班次时间段的计划停机时间！".L10N());
                }
                // After this line the rest time excludes planned stops, and machine hours become
                // MachineHours minus the planned stop. For example, 8 machine hours, 1.5 rest and
                // 0.5 planned give rest 1.0 and machine hours 8 - 1.5 + 1.0 = 7.5; with 3 persons
                // the work hours are 22.5. These adjusted values feed only the work order split.
                jiuHuaTime = jiuHuaTime - (decimal)(time);
            }


            //机时
            decimal machHour = reportingWorkData.MachineHours - reportingWorkData.RestingTime + jiuHuaTime;
            //工时
            decimal workHour = reportingWorkData.PersonQty * machHour;

            // The shift day starts at 07:00, so a record at 03:00 on the 12th is logged as 03:00
            // on the 11th. That date also selects the work hour records below.
            DateTime recordTime = reportingWorkData.RecordTime;
            //当上班时间比生产日期7点更早，则是前一天上班
            if (recordTime < new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, 7, 0, 0)) recordTime = recordTime.AddDays(-1);
            // The same machine id is stored as both the WIP resource and the tufting machine.
            workReportDetail.WipResourceId = reportingWorkData.CurrMachineId.Value;
            workReportDetail.TuftingMachineId = reportingWorkData.CurrMachineId.Value;
            workReportDetail.LogTime = recordTime;//记录时间
            workReportDetail.VolumeNo = productNoteVolume.VolumeNo;//卷号
            workReportDetail.StartBoxNum = reportingWorkData.StartBoxNum;//开始卷号
            workReportDetail.EndBoxNum = reportingWorkData.EndBoxNum;//结束卷号
            workReportDetail.Specs = productNoteVolume.LawnModel;//草坪型号
            workReportDetail.UnitName = "㎡";//单位=m2
            // ReportQty holds the reported meters; these are summed into the header and compared
            // with TotalVol below.
            workReportDetail.ReportQty = reportingWorkData.Meters;//箱数量
            workReportDetail.PerSum = reportingWorkData.PersonQty;//人数
            // The detail keeps the working and machine hours exactly as reported; the
            // plan-adjusted figures are used only when splitting across work orders.
            workReportDetail.WorkHour = reportingWorkData.WorkingHours;//工时
            workReportDetail.MachHour = reportingWorkData.MachineHours;//机时
            workReportDetail.EleConsumption = 0;//耗电量
            workReportDetail.RestHour = reportingWorkData.RestingTime;//休息时间
            workReportDetail.Remark = reportingWorkData.Remark;//备注
            workReportDetail.InspectionResult = InspectionResult.Pass;//检验结果
            // Each detail gets its own GUID, formatted as 32 hex digits without hyphens.
            string workGUid = Guid.NewGuid().ToString("N");
            workReportDetail.WorkGuid = workGUid;
            workReportDetail.ScadarMeters = reportingWorkData.ScadarMeters;//scada设备记录数
            workReportDetail.EaltimeMeters = reportingWorkData.EaltimeMeters;//实时设备记录数
            //合并guid
            workReportDetail.MergeGuid = MergeGuid;
            // Actual area is meters times segment width; 250 m on a 4 m width gives 1000 ㎡.
            workReportDetail.Area = reportingWorkData.Meters * productNoteVolume.Width;
            //本次实际报的理论米数
            decimal actualBoxQty = reportingWorkData.EndBoxNum - reportingWorkData.StartBoxNum + 1;
            // These are the full theoretical length and area of the reported range. Boxes 5..7
            // give 3 rolls, so with 25 m and 100 ㎡ per roll the range is worth 75 m and 300 ㎡.
            decimal singleRollLen = actualBoxQty * productNoteVolume.SingleRollLen;
            decimal singleRollArea = actualBoxQty * productNoteVolume.SingleRollArea;

            // These defaults assume the whole range was produced in full; the branches below
            // replace them for repeats or short reports.
            decimal remainBoxNum = reportingWorkData.EndBoxNum - reportingWorkData.StartBoxNum + 1;
            decimal remainMeters = remainBoxNum * productNoteVolume.SingleRollLen;
            decimal TheoryFinishArea = remainBoxNum * productNoteVolume.SingleRollArea;
            // TotalVol is the smallest of production length, volume length and single roll length,
            // times the roll count. A report below it counts as short.
            var totalVol1 = Convert.ToDecimal(productNoteVolume.ProductionVolumeLong) * remainBoxNum;
            var totalVol2 = Convert.ToDecimal(productNoteVolume.VolumeLong) * remainBoxNum;
            var totalVol3 = Convert.ToDecimal(productNoteVolume.SingleRollLen) * remainBoxNum;
            var TotalVol = totalVol1;
            if (TotalVol > totalVol2)
            {
                TotalVol = totalVol2;
            }
            if (TotalVol > totalVol3)
            {
                TotalVol = totalVol3;
            }
            if (workReport.LawnWorkReportDetailList != null && workReport.LawnWorkReportDetailList.Count > 0)
            {
                // Partial overlaps were refused above, so an earlier detail with the same start
                // box has the same range, and at most one such detail can reach this point.
                var WorkReports = workReport.LawnWorkReportDetailList.Where(p => p.StartBoxNum == reportingWorkData.StartBoxNum).ToList();

                // One earlier detail on this range: this report tops it up to the full theoretical
                // values, crediting only what that detail left.
                if (WorkReports != null && WorkReports.Count() == 1)
                {
                    var WorkReport = WorkReports.FirstOrDefault();
                    // For example, 300 ㎡ theoretical with 180 ㎡ already credited leaves 120 ㎡, and
                    // 3 - 1.8 = 1.2 rolls.
                    remainMeters = singleRollLen - WorkReport.TheoryReportQty;
                    TheoryFinishArea = singleRollArea - WorkReport.TheoryFinishArea;
                    remainBoxNum = actualBoxQty - WorkReport.ReportVolumeQty;

                    // An over-credited range is clamped to zero meters or area, and its roll count
                    // drops to zero with it.
                    if (remainMeters < 0)
                    {
                        remainMeters = 0;
                        remainBoxNum = 0;
                    }

                    if (TheoryFinishArea < 0)
                    {
                        TheoryFinishArea = 0;
                        remainBoxNum = 0;
                    }
                }
                else
                {
                    // No earlier detail shares this start box: a report shorter than TotalVol is
                    // credited by its actual figures, otherwise the full defaults stand.
                    if (workReportDetail.ReportQty < TotalVol)
                    {
                        remainMeters = workReportDetail.ReportQty;
                        TheoryFinishArea = workReportDetail.Area;
                        // For a short report the roll count is the actual share of the theoretical
                        // area; 150 ㎡ of 300 ㎡ over 3 rolls gives 1.50.
                        remainBoxNum = Math.Round(TheoryFinishArea / singleRollArea * actualBoxQty, 2);
                        // A short area that rounds up to the full roll count is pulled back by
                        // 0.01, so a short report never counts as complete. For example, 299.9 of
                        // 300 ㎡ over 3 rolls rounds to 3.00 and becomes 2.99.
                        if (TheoryFinishArea < singleRollArea && remainBoxNum == actualBoxQty)
                        {
                            remainBoxNum = actualBoxQty - Convert.ToDecimal(0.01);
                        }
                    }
                }
            }
            else
            {
                // First detail on this header: same short-report handling as above, with the full
                // theoretical defaults kept when ReportQty reaches TotalVol.
                if (workReportDetail.ReportQty < TotalVol)
                {
                    remainMeters = workReportDetail.ReportQty;
                    TheoryFinishArea = workReportDetail.Area;
                    remainBoxNum = Math.Round(TheoryFinishArea / singleRollArea * actualBoxQty, 2);
                    if (TheoryFinishArea < singleRollArea && remainBoxNum == actualBoxQty)
                    {
                        remainBoxNum = actualBoxQty - Convert.ToDecimal(0.01);
                    }
                }
            }

            // These three values are the theoretical meters, area and roll count credited by this
            // report, and every total below uses them.
            workReportDetail.TheoryReportQty = remainMeters;
            workReportDetail.TheoryFinishArea = TheoryFinishArea;
            workReportDetail.ReportVolumeQty = remainBoxNum;//实际卷数

            // A report must credit some theoretical area or carry reported working hours. A repeat
            // on a fully credited range with zero hours is refused.
            if (workReportDetail.TheoryFinishArea == 0 && workReportDetail.WorkHour == 0)
            {
                throw new ValidationException("理论报工面积和报工工时不可全部为0".L10N());
            }

            workReportDetail.BoxQty = remainBoxNum;
            //机台退回长度
            decimal extraCost = productNoteVolume.SingleExtraCost;
            // The per-roll difference between extra and theoretical cost is multiplied by the
            // credited rolls; 2.5 - 2.0 over 1.5 rolls gives 0.75. Negative results are floored at
            // zero.
            workReportDetail.FailQty = (extraCost - productNoteVolume.SingleTheoryCost) * workReportDetail.BoxQty;
            if (workReportDetail.FailQty <= 0)
            {
                workReportDetail.FailQty = 0;
            }


            //添加报工明细
            workReport.LawnWorkReportDetailList.Add(workReportDetail);
            //更新报工主表
            workReport.BoxQty = workReport.LawnWorkReportDetailList.Sum(p => p.BoxQty);
            // Header totals are recomputed over all details, including the new one, so they match
            // the detail list.
            workReport.ReportQty = workReport.LawnWorkReportDetailList.Sum(p => p.ReportQty);
            workReport.FailQty = workReport.LawnWorkReportDetailList.Sum(p => p.FailQty);
            workReport.ActualReportArea = workReport.LawnWorkReportDetailList.Sum(p => p.Area);

            // The credited roll count is kept to increment the segment's WorkQty below.
            decimal workQty = remainBoxNum;
            #region 产量上报（更新生产通知单、卷号段和工单）
            // Every write from here to Complete belongs to one MES transaction; an exception
            // anywhere leaves the scope uncompleted.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The header and its new detail are saved before the totals below are queried
                // back. The Area increment is then written straight to the table.
                RF.Save(workReport);
                //更新卷号段
                DB.Update<LawnWorkReport>().Where(p => p.Id == workReport.Id).Set(p => p.Area, p => p.Area + TheoryFinishArea).Execute();//本次理论面积
                #region 工单卷号数量统计
                // These are the work orders linked to the segment's production volume; their
                // AreaRate shares divide the credited area. A segment with none is refused.
                var volumeDtlList = Resolve<LawnProdNoteController>().GetVolumeDetailList(productNoteVolume.ProductionVolumeId.Value);
                if (volumeDtlList.Count == 0)
                    throw new ValidationException("生产通知单[{0}]的[卷号段][{1}]没有找到工单信息".L10nFormat(productionNote.No, productNoteVolume.VolumeNo));
                //获取绒头机数据
                List<WoReportDetailEvent> woReportDtlList = new List<WoReportDetailEvent>();
                try
                {
                    //绒头机

                    var WorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;
                    // Reads the hour records of the current inventory org and work group for this
                    // note number, on the shift date derived from recordTime.
                    EntityList<CrWorkHour> woHourList = Query<CrWorkHour>().Where(p => p.InvId == AppRuntime.InvOrg.Value && p.WorkGroupId == Convert.ToDouble(WorkGroupId) && p.No == productionNote.No && p.ShifitDate == recordTime.Date).ToList();
                    decimal woHourSum = woHourList.Sum(p => p.SumQty);
                    foreach (CrWorkHour woHour in woHourList)
                    {
                        // Each work order gets its share of the group's hours; records of 6 and 2
                        // hours give 0.75 and 0.25. A zero sum raises an exception, which the
                        // catch below rewraps.
                        decimal workingHoursRate = Math.Round(woHour.SumQty / woHourSum, 4);
                        decimal reportQty = workReportDetail.TheoryFinishArea;
                        decimal finishArea = 0;
                        // A work order that has hours but is absent from the volume details still
                        // gets an event, with zero reported quantity and its share of time.
                        var vol = volumeDtlList.Where(p => p.WorkOrderId == woHour.WorkOrderId).FirstOrDefault();
                        if (vol != null)
                        {
                            decimal areaRate = vol.AreaRate;
                            finishArea = Math.Round(areaRate * reportQty, 3);
                        }

                        // Rest, work hours, machine hours and electricity are scaled by the hour
                        // share and rounded to 3 places. With shares 0.75 and 0.25 and 7.5 machine
                        // hours, the events get 5.625 and 1.875.
                        WoReportDetailEvent detail = new WoReportDetailEvent()
                        {
                            ProductionNoteId = productionNote.Id,
                            WorkOrderId = woHour.WorkOrderId,//工单id
                            ProcessId = productionNote.ProcessId.Value,//工序id
                            ReportingQty = finishArea,//上报数量
                            WipResourceId = reportingWorkData.CurrMachineId.Value,//资源Id
                            LawnWorkReportDetailId = workReportDetail.Id,//工单报工明细Id
                            InspectionResult = workReportDetail.InspectionResult,//检验结果
                            //时间按比例拆分计算
                            RestingTime = Math.Round(jiuHuaTime * workingHoursRate, 3),//休息时间
                            WorkingHours = Math.Round(workHour * workingHoursRate, 3),//工时
                            MachineHours = Math.Round(machHour * workingHoursRate, 3),//机时
                            PersonQty = (int)(workReportDetail.PerSum),//人数
                            Electricity = Math.Round(workReportDetail.EleConsumption * workingHoursRate, 3),//获取耗电量默认为0
                            RecordTime = recordTime//报工时间
                        };
                        woReportDtlList.Add(detail);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading hours or building events surfaces as a validation
                    // error carrying the original message.
                    throw new ValidationException("获取数据失败:{0}".L10nFormat(ex.Message));
                }
                #endregion
                // With no hour records for the group on that day nothing can be distributed, so
                // the report is refused before work order details are saved.
                if (woReportDtlList == null || woReportDtlList.Count == 0)
                {
                    throw new ValidationException("获取当前报工班组已报工记录失败！".L10N());
                }
                //保存工单报工明细
                Resolve<IReportingDetail>().SaveReportingDetails(woReportDtlList);

                decimal finishArea_All = 0M;
                decimal theoryFinishArea_All = 0M;
                //生产通知单更新
                var lawnWorkReportDtls = Resolve<TuftingProdNoteController>().GetLawnWorkReportDetails(productionNote.Id);
                // Note-level actual and theoretical areas are totals over all of the note's report
                // details, not increments.
                if (lawnWorkReportDtls.Count > 0)
                {
                    finishArea_All = lawnWorkReportDtls.Sum(p => p.Area);//生产通知单报工实际面积=实际面积之和
                    theoryFinishArea_All = lawnWorkReportDtls.Sum(p => p.TheoryFinishArea);//生产通知单报工理论面积=理论面积之和
                }
                //卷号段更新总量
                decimal totalWorkMeter_sum = 0;
                // For the segment, TotalWorkMeter and WorkQty are incremented by this report only.
                // Theoretical meters, areas and pass/fail quantities are overwritten with sums
                // over the segment's details.
                decimal totalTheoryMeter_sum = 0;
                decimal totalTheoryArea_sum = 0;
                decimal totalActualArea_sum = 0;
                decimal passQty = 0;
                decimal ngQty = 0;
                // Fetches the details of this note, restricted to this segment.
                var lawnWorkReportDtllists = GetLawnWorkReportDetails(productionNote.Id, productNoteVolume.Id);
                if (lawnWorkReportDtllists.Count > 0)
                {
                    totalTheoryMeter_sum = lawnWorkReportDtllists.Sum(p => p.TheoryReportQty);
                    totalTheoryArea_sum = lawnWorkReportDtllists.Sum(p => p.TheoryFinishArea);
                    totalActualArea_sum = lawnWorkReportDtllists.Sum(p => p.Area);

                    // Pass and fail sums use theoretical area; details without an inspection
                    // result count in neither.
                    var passList = lawnWorkReportDtllists.Where(p => p.InspectionResult.HasValue && p.InspectionResult == InspectionResult.Pass).ToList();
                    if (passList.Count > 0)
                    {
                        passQty = passList.Sum(p => p.TheoryFinishArea);
                    }
                    var ngList = lawnWorkReportDtllists.Where(p => p.InspectionResult.HasValue && p.InspectionResult == InspectionResult.Fail).ToList();
                    if (ngList.Count > 0)
                    {
                        ngQty = ngList.Sum(p => p.TheoryFinishArea);
                    }
                }
                // Only this report's meters are added to the stored TotalWorkMeter.
                totalWorkMeter_sum = reportingWorkData.Meters;
                DB.Update<ProductNoteVolume>()
                    .Set(p => p.TotalWorkMeter, p => p.TotalWorkMeter + totalWorkMeter_sum)//实际完成米数
                    .Set(p => p.WorkQty, p => p.WorkQty + workQty)//报工卷数
                    .Set(p => p.TotalTheoryMeter, totalTheoryMeter_sum)//理论米数
                    .Set(p => p.TotalTheoryArea, totalTheoryArea_sum)//理论面积 
                    .Set(p => p.TotalActualArea, totalActualArea_sum)//实际面积
                    .Set(p => p.PassQty, passQty)//合格数量
                    .Set(p => p.NgQty, ngQty)//不合格数量
                    .Where(p => p.Id == productNoteVolume.Id).Execute();

                // The segment is re-read after the update so the completion check uses the stored
                // roll count. A segment whose credited rolls reach its BoxQty is closed.
                var VolumeState = Query<ProductNoteVolume>().Where(p => p.Id == productNoteVolume.Id).FirstOrDefaultWithDetails();
                if (VolumeState != null && VolumeState.WorkQty >= VolumeState.BoxQty)
                {
                    DB.Update<ProductNoteVolume>().Set(p => p.State, ProdNoteVolumeState.Finish)
                        .Where(p => p.Id == productNoteVolume.Id).Execute();
                }


                #region 更新卷号段表 算成品卷数
                //成品完成卷数
                decimal finishBoxQty = 0;
                // The note's finished roll count is the WorkQty sum over all its segments, read
                // after this segment was updated.
                var productNoteVolumelist = Query<ProductNoteVolume>().Where(p => p.ProdNoteId == productionNote.Id).ToList();
                if (productNoteVolumelist.Count > 0)
                {
                    finishBoxQty = productNoteVolumelist.Sum(p => p.WorkQty);
                }
                #endregion

                // The note totals are overwritten, not incremented, with the sums gathered above.
                DB.Update<ProductionNote>().Set(p => p.FinishQty, finishArea_All)
                    .Set(p => p.TheoryFinishQty, theoryFinishArea_All)
                    .Set(p => p.FinishBoxQty, finishBoxQty)
                    .Where(p => p.Id == productionNote.Id).Execute();


               // The note is re-read after the update so TuftingFinishQty gets the theoretical
               // area just written.
               var productionNote1 = RepositoryFactory.GetById<ProductionNote>(productionNote.Id);
              
               if(productionNote1!=null)
                {
                    var TuftFinishQty = productionNote1.TheoryFinishQty;
                    // Copies the tufting theoretical total onto each lawn workshop note with the
                    // same number; the notes are matched by number alone.
                    DB.Update<ProductionNote>().Set(p=>p.TuftingFinishQty, TuftFinishQty).Where(p => p.NoteType== ProdNoteType.LawnWorkShop&&p.No==productionNote.No).Execute();
                }
                // Roll numbers are the segment prefix joined with each box number; prefix A with
                // boxes 5..7 gives A5, A6 and A7.
                var result = new List<string>();
                for (int i = (int)reportingWorkData.StartBoxNum; i <= reportingWorkData.EndBoxNum; i++)
                {
                    result.Add(productNoteVolume.Prefix + i);
                }
                double? currMachineId = reportingWorkData.CurrMachineId;
                // The roll list is processed in batches of 1000. The callback does not read its
                // batch, and each call adds this report's credited area to the machine's equipment
                // account.
                result.SplitDataExecute(p =>
                {
                    //roll档产量计算（此处改为绒头机资源）
                    var resourceIds = Query<EquipAccount>().Join<Enterprise>((x, y) => x.ResourceId == y.Id).
                        Join<Enterprise, WipResource>((y, y1) => y.Code == y1.Code && y.Id == currMachineId).Where(x => x.TreePId == null).FirstOrDefaultWithDetails();

                    // The account is the top-level one (null TreePId) whose enterprise resource
                    // has the current machine's id and a code matching a WIP resource. If none is
                    // found, nothing is updated.
                    if (resourceIds != null)
                    {
                        // Marked Modified so the save writes an update for the loaded account.
                        resourceIds.PersistenceStatus = PersistenceStatus.Modified;
                        // A missing product sum starts from zero so the addition does not stay
                        // null.
                        if (!resourceIds.ProductSum.HasValue)
                        {
                            resourceIds.ProductSum = 0;
                        }

                        resourceIds.ProductSum = resourceIds.ProductSum + TheoryFinishArea;
                        RF.Save(resourceIds);
                    }
                }, 1000);

                // Reached only when every step succeeded; completing the scope commits all the
                // writes made inside it.
                scope.Complete();
            }
            #endregion
        }
    }
}
