/*
 * Builds the header-and-details view of work hours on adhesive-backing production notes for one
 * machine, process, date and shift. Each method collects production note ids from two sources: the
 * shift's scheduled adhesive report sequences, and lawn work report details created on the machine
 * inside the shift's clock window. It then loads those notes and the saved header for the same
 * key. For each note it reuses the saved detail, or creates one unless the header is submitted,
 * and fills in area, gluing quantity, abnormal hours, finished quantity and work group. Only
 * details with a finished quantity above zero are kept, and header totals summed from them are
 * returned with them as a tuple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Lib;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.LogData;
using CYVIVO.MES.AbnormalRecords;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// 贴背类工单工时单Controller[贴背类用]
    /// </summary>
    public partial class AdhesiveBackNoteController : DomainController
	{
		/// <summary>
        /// 获取工单工时明细
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="shift">班次</param>
        /// <param name="machineId">机台号</param>
        /// <param name="processId">工序</param>
        /// <returns></returns>
        public virtual Tuple<AdhesiveWorkHour, EntityList<AdhesiveWorkHourDetail>> GetAdhesiveWorkHourDetails(DateTime date, WorkShift shift, double machineId, double processId)
        {
            // Only zero machine or process ids are rejected; date and shift themselves are not
            // checked.
            if (machineId == 0 || processId == 0)
                throw new ValidationException(StringExtension.L10N("工序、日期、班次、机台号不可为空"));

            // Ids from both sources go in here and may repeat until they are deduplicated before
            // loading.
            var tempProNoteIdList = new List<double>();

            // 贴背工序用工单的排程的生产单
            var glList = Query<AdhesiveReportSeq>().Where(p => p.WorkShiftDate == date && p.WorkShift == shift &&
                    p.MachineId == machineId && p.ProductionNote.ProcessId == processId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // A note scheduled in several sequence rows appears once here, while glList keeps
            // every row for the gluing sum later.
            var proNoteIdGl = glList.Select(p => p.ProductionNoteId).Distinct().ToList();
            tempProNoteIdList.AddRange(proNoteIdGl);

            // 白班取当班日7点到19点，夜班取当班日19点到次日7点
            DateTime shiftStartTime = date;
            // Both bounds start at the date itself, so a shift other than Day1 or Night1 leaves
            // start equal to end, an empty window, and the time-filtered queries match nothing.
            DateTime shiftEndTime = date;

            if (shift == WorkShift.Day1)
            {
                shiftStartTime = date.AddHours(7);
                shiftEndTime = date.AddHours(19);
            }
            else if (shift == WorkShift.Night1)
            {
                shiftStartTime = date.AddHours(19);
                // Adding 31 hours to a midnight date lands on 07:00 of the next day, so the night
                // window crosses midnight while still keyed by the shift date.
                shiftEndTime = date.AddHours(31);// 31 = 12+19
            }

            // The upper bound is exclusive, so a report created exactly at 19:00 counts for the
            // night shift, not the day shift; the process filter goes through the parent report.
            var lawnWorkRepDList = Query<LawnWorkReportDetail>().Where(p => p.CreateDate >= shiftStartTime && p.CreateDate < shiftEndTime && p.WipResourceId == machineId && p.LawnWorkReport.ProcessId == processId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var proNoteIdgapId = lawnWorkRepDList.Select(p => p.ProductionNoteIdView).Distinct().ToList();
            tempProNoteIdList.AddRange(proNoteIdgapId);

            // Deduplicating across both sources keeps a note found in the schedule and in reports
            // from being loaded and processed twice.
            tempProNoteIdList = tempProNoteIdList.Distinct().ToList();
            EntityList<ProductionNote> proNoteList = tempProNoteIdList.SplitContains(ids => this.Query<ProductionNote>().Where(p => ids.Contains(p.Id)).ToList());

            var adhesiveWHDetailsList = new EntityList<AdhesiveWorkHourDetail>();
            // Starts empty so the per-note lookup below still works when no saved header exists.
            var adhesiveWHDetailDBList = new EntityList<AdhesiveWorkHourDetail>();
            //已有记录
            var workHour = this.Query<AdhesiveWorkHour>().Where(p => p.Date == date && p.WorkShift == shift
               && p.MachineId == machineId && p.ProcessId == processId).FirstOrDefault();

            // The saved header is matched on date, shift, machine and process; when none exists a
            // new header stands in, so the returned tuple always carries one.
            if (workHour != null)
            {
                adhesiveWHDetailDBList = this.Query<AdhesiveWorkHourDetail>().Where(p => p.AdhesiveWorkHourId == workHour.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            }
            else
            {
                workHour = new AdhesiveWorkHour();
            }

            foreach (var proNote in proNoteList)
            {
                // Matching by production note id reuses the saved detail, so fields this loop
                // never sets, such as TotalHour, come from the database.
                var dbItem = adhesiveWHDetailDBList.FirstOrDefault(p => p.ProductionNoteId == proNote.Id);
                //新增计划
                if (dbItem == null)
                {
                    //已提交的则不再新增
                    if (workHour.State == AdhesiveWorkHourState.Submitted)
                        continue;

                    dbItem = new AdhesiveWorkHourDetail();
                    dbItem.ProductionNoteId = proNote.Id;
                    dbItem.ProductionNoteNo = proNote.No;
                    dbItem.CustShortName = proNote.CustShortName;
                }
                
                // These values are overwritten on reused details too, so each call refreshes them.
                // Gluing quantity sums SingleRollArea over every schedule row of this note for the
                // shift, e.g. rows of 120 and 80 give 200.
                dbItem.TotalArea = proNote.Qty;
                dbItem.GluingQty = glList.Where(p => p.ProductionNoteId == proNote.Id).Sum(p => p.SingleRollArea);

                //生产异常
                double prodAbnormalHour = 0;
                // A record must begin at or after shift start and end before one minute past shift
                // end, so one ending exactly at shift end counts but one ending a full minute
                // later does not.
                var prodNoteAbnormalRecordList = this.Query<ProdNoteAbnormalRecord>().Where(p => p.ProductionNoteId == proNote.Id && p.MachineId == machineId && p.BeginTime >= shiftStartTime
                    && p.EndTime < shiftEndTime.AddMinutes(1)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                if (prodNoteAbnormalRecordList.Count() > 0 )
                {
                    prodAbnormalHour = prodNoteAbnormalRecordList.Sum(p => p.AbnormalTime).ToDouble();
                }
                // Math.Round on decimal rounds halves to even, so 1.225 becomes 1.22 and 1.235
                // becomes 1.24.
                dbItem.FinishProAbnormal = Math.Round(Convert.ToDecimal(prodAbnormalHour),2);
                
                //完成产品产量
                var lawnWorkReportList = this.Query<LawnWorkReport>().Where(p => p.ProductionNoteId == proNote.Id).ToList();
                // The reports are taken for this note in any process; only their details are
                // narrowed to this machine and the shift window.
                if(lawnWorkReportList.Count > 0)
                {
                    var lawnWorkReportIdList = lawnWorkReportList.Select(p=>p.Id).Distinct().ToList();
                    var lawnWorkReportDetailList = this.Query<LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId))
                    .Where(x => x.WipResourceId == machineId).Where(x => x.CreateDate >= shiftStartTime && x.CreateDate < shiftEndTime).ToList();
                    if(lawnWorkReportDetailList != null)
                    {
                        // The sum over no matching details is zero, replacing any saved value;
                        // when the note has no reports at all, a reused detail keeps its saved
                        // finished quantity.
                        dbItem.FinishProQty = lawnWorkReportDetailList.Sum(p=>p.TheoryFinishArea);
                        // The work group comes from the first matching detail in query order;
                        // groups on the other details are ignored.
                        var workGroupItem = lawnWorkReportDetailList.FirstOrDefault();
                        if(workGroupItem != null) 
                        {
                            dbItem.WorkGroupId = workGroupItem.WorkGroupId;
                            dbItem.WorkGroupName = workGroupItem.WorkGroup?.Name;
                        }
                    }
                }

                // Details with no finished quantity in this window are dropped, reused saved ones
                // included, so they are absent from both the returned list and the header totals.
                if(dbItem.FinishProQty > 0)
                {
                    adhesiveWHDetailsList.Add(dbItem);
                }
               
            }

            //统计到Master表
            workHour.GluingQty = adhesiveWHDetailsList.Sum(p=>p.GluingQty);
            // Header totals cover only the kept details, not every saved detail.
            workHour.FinishProQty = adhesiveWHDetailsList.Sum(p=>p.FinishProQty);
            
            // Remaining hours assume a twelve-hour shift: kept details with TotalHour 5 and 4.5
            // leave 2.5, and the result goes negative when more than twelve hours are booked.
            workHour.ResidueHour = 12M - adhesiveWHDetailsList.Sum(p => p.TotalHour);
           
            // Item1 is the header, Item2 the kept details.
            var result =  new Tuple<AdhesiveWorkHour, EntityList<AdhesiveWorkHourDetail>>(workHour, adhesiveWHDetailsList);

            return result;
        }

        /// <summary>
        /// 获取工单工时明细(暂时用)在首件时
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="shift">班次</param>
        /// <param name="machineId">机台号</param>
        /// <param name="processId">工序</param>
        /// <returns></returns>
        public virtual Tuple<AdhesiveWorkHour, EntityList<AdhesiveWorkHourDetail>> GetAdhesiveWorkHourDetailsFrist(DateTime date, WorkShift shift, double machineId, double processId)
        {
            // Same validation, id gathering and shift window as GetAdhesiveWorkHourDetails; the
            // difference lies in how abnormal hours are filled in.
            if (machineId == 0 || processId == 0)
                throw new ValidationException(StringExtension.L10N("工序、日期、班次、机台号不可为空"));

            var tempProNoteIdList = new List<double>();

            // 贴背工序用工单的排程的生产单
            var glList = Query<AdhesiveReportSeq>().Where(p => p.WorkShiftDate == date && p.WorkShift == shift &&
                    p.MachineId == machineId && p.ProductionNote.ProcessId == processId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var proNoteIdGl = glList.Select(p => p.ProductionNoteId).Distinct().ToList();
            tempProNoteIdList.AddRange(proNoteIdGl);

            // 白班取当班日7点到19点，夜班取当班日19点到次日7点
            DateTime shiftStartTime = date;
            DateTime shiftEndTime = date;

            if (shift == WorkShift.Day1)
            {
                shiftStartTime = date.AddHours(7);
                shiftEndTime = date.AddHours(19);
            }
            else if (shift == WorkShift.Night1)
            {
                shiftStartTime = date.AddHours(19);
                // As above, a midnight date plus 31 hours ends the night window at 07:00 the next
                // day.
                shiftEndTime = date.AddHours(31);// 31 = 12+19
            }

            var lawnWorkRepDList = Query<LawnWorkReportDetail>().Where(p => p.CreateDate >= shiftStartTime && p.CreateDate < shiftEndTime && p.WipResourceId == machineId && p.LawnWorkReport.ProcessId == processId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var proNoteIdgapId = lawnWorkRepDList.Select(p => p.ProductionNoteIdView).Distinct().ToList();
            tempProNoteIdList.AddRange(proNoteIdgapId);

            tempProNoteIdList = tempProNoteIdList.Distinct().ToList();
            // Loads each collected production note once for the loop below.
            EntityList<ProductionNote> proNoteList = tempProNoteIdList.SplitContains(ids => this.Query<ProductionNote>().Where(p => ids.Contains(p.Id)).ToList());

            var adhesiveWHDetailsList = new EntityList<AdhesiveWorkHourDetail>();
            var adhesiveWHDetailDBList = new EntityList<AdhesiveWorkHourDetail>();
            //已有记录
            var workHour = this.Query<AdhesiveWorkHour>().Where(p => p.Date == date && p.WorkShift == shift
               && p.MachineId == machineId && p.ProcessId == processId).FirstOrDefault();

            if (workHour != null)
            {
                adhesiveWHDetailDBList = this.Query<AdhesiveWorkHourDetail>().Where(p => p.AdhesiveWorkHourId == workHour.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            }
            else
            {
                workHour = new AdhesiveWorkHour();
            }

            foreach (var proNote in proNoteList)
            {
                // A reused saved detail keeps its stored FinishProAbnormal here; abnormal hours
                // are computed only when the detail is newly created.
                var dbItem = adhesiveWHDetailDBList.FirstOrDefault(p => p.ProductionNoteId == proNote.Id);
                //新增计划
                if (dbItem == null)
                {
                    //已提交的则不再新增
                    if (workHour.State == AdhesiveWorkHourState.Submitted)
                        continue;

                    dbItem = new AdhesiveWorkHourDetail();
                    dbItem.ProductionNoteId = proNote.Id;
                    dbItem.ProductionNoteNo = proNote.No;
                    dbItem.CustShortName = proNote.CustShortName;

                    //生产异常
                    double prodAbnormalHour = 0;
                    // The end bound here is inclusive, so a record ending exactly one minute after
                    // shift end is also counted, unlike in GetAdhesiveWorkHourDetails.
                    var prodNoteAbnormalRecordList = this.Query<ProdNoteAbnormalRecord>().Where(p => p.ProductionNoteId == proNote.Id && p.MachineId == machineId && p.BeginTime >= shiftStartTime
                        && p.EndTime <= shiftEndTime.AddMinutes(1)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                    if (prodNoteAbnormalRecordList.Count() > 0)
                    {
                        prodAbnormalHour = prodNoteAbnormalRecordList.Sum(p => p.AbnormalTime).ToDouble();
                    }
                    // Rounds halves to even to two decimals, as in GetAdhesiveWorkHourDetails.
                    dbItem.FinishProAbnormal = Math.Round(Convert.ToDecimal(prodAbnormalHour), 2);
                }

                // Area and gluing quantity are refreshed on new and reused details alike.
                dbItem.TotalArea = proNote.Qty;
                dbItem.GluingQty = glList.Where(p => p.ProductionNoteId == proNote.Id).Sum(p => p.SingleRollArea);

                //完成产品产量
                var lawnWorkReportList = this.Query<LawnWorkReport>().Where(p => p.ProductionNoteId == proNote.Id).ToList();
                if (lawnWorkReportList.Count > 0)
                {
                    var lawnWorkReportIdList = lawnWorkReportList.Select(p => p.Id).Distinct().ToList();
                    var lawnWorkReportDetailList = this.Query<LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId))
                    .Where(x => x.WipResourceId == machineId).Where(x => x.CreateDate >= shiftStartTime && x.CreateDate < shiftEndTime).ToList();
                    if (lawnWorkReportDetailList != null)
                    {
                        // Zero when no details match; kept from the database when the note has no
                        // reports.
                        dbItem.FinishProQty = lawnWorkReportDetailList.Sum(p => p.TheoryFinishArea);
                        var workGroupItem = lawnWorkReportDetailList.FirstOrDefault();
                        if (workGroupItem != null)
                        {
                            dbItem.WorkGroupId = workGroupItem.WorkGroupId;
                            dbItem.WorkGroupName = workGroupItem.WorkGroup?.Name;
                        }
                    }
                }

                // Only details with finished quantity above zero reach the returned list and the
                // totals.
                if (dbItem.FinishProQty > 0)
                {
                    adhesiveWHDetailsList.Add(dbItem);
                }

            }

            //统计到Master表
            workHour.GluingQty = adhesiveWHDetailsList.Sum(p => p.GluingQty);
            workHour.FinishProQty = adhesiveWHDetailsList.Sum(p => p.FinishProQty);

            // Twelve minus the booked TotalHour of kept details, e.g. 8 booked leaves 4.
            workHour.ResidueHour = 12M - adhesiveWHDetailsList.Sum(p => p.TotalHour);

            var result = new Tuple<AdhesiveWorkHour, EntityList<AdhesiveWorkHourDetail>>(workHour, adhesiveWHDetailsList);

            return result;
        }
    }
}
