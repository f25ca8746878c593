/*
 * Queries, checks and saves abnormal records attached to production notes. The criteria class at
 * the bottom passes its filter values to the paged search through Fetch. A second GetList lists
 * one note's records and, for lawn-workshop notes, marks each record that has no matching report
 * detail in its 07:00-to-07:01-next-day window. CheckAbnRecs runs that same window check on
 * records about to be saved and only returns a flag. SaveAbnRecCommand rejects crossing time spans
 * on one machine before saving, and GetRestingTime sums abnormal time inside the current 12-hour
 * shift window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.AbnormalRecords
{

	/// <summary>
	/// CYVIVO.MES.AbnormalRecords.ProdNoteAbnormalRecord控制器
	/// </summary>
	public class ProdNoteAbnRecController : DomainController
	{
        /// <summary>
        /// 4>异常记录在线记录用
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ProdNoteAbnormalRecord> GetList(ProdNoteAbnRecCriteria criteria)
        {
            // Each criteria value that is set adds one condition, so all set filters must match
            // together.
            var query = Query<ProdNoteAbnormalRecord>();

            if (criteria.ProdNoteNo.IsNotEmpty())
            {
                // An empty note number adds no condition; otherwise the note number must contain
                // the pattern built from the input.
                query.Where(p => p.ProductionNote.No.Contains(criteria.ProdNoteNo.AddLike()));
            }
            // Either date bound may be given alone; both bounds are inclusive.
            if (criteria.CreateDate.BeginValue.HasValue)
            {
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            }
            if (criteria.CreateDate.EndValue.HasValue)
            {
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            if (criteria.Machine.IsNotEmpty())
            {
                // One pattern is tested against both the machine code and name, so matching either
                // is enough.
                var machineLike = criteria.Machine.AddLike();
                query.Where(p => p.ProductionNote.Machine.Code.Contains(machineLike)||p.ProductionNote.Machine.Name.Contains(machineLike));
            }
            if (criteria.Process.IsNotEmpty())
            {
                var processLike = criteria.Process.AddLike();
                // Matches the note's process by code or by name.
                query.Where(p => p.ProductionNote.Process.Code.Contains(processLike) || p.ProductionNote.Process.Name.Contains(processLike));
            }
            if (criteria.WorkGroup.IsNotEmpty())
            {
                var workGroupLike = criteria.WorkGroup.AddLike();
                // Unlike machine and process, the work group is read from the record itself, not
                // from its production note.
                query.Where(p => p.WorkGroup.Code.Contains(workGroupLike) || p.WorkGroup.Name.Contains(workGroupLike));
            }
            // Paging comes from the criteria; view properties are eager-loaded with the records.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns one production note's records, ordered and paged by the caller, and for
        /// lawn-workshop notes sets NoReport to "1" on each record that has no report detail in its
        /// window. The flag is set only on the returned objects; nothing is saved here.
        /// </summary>
        public virtual EntityList<ProdNoteAbnormalRecord> GetList(double prodNoteId, PagingInfo pagingInfo, IList<OrderInfo> orderInfos)
		{
			var query = Query<ProdNoteAbnormalRecord>();
			query.Where( p => p.ProductionNoteId == prodNoteId);
			var list =  query.OrderBy(orderInfos).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            // 工单
            var prodNote = Query<ProductionNote>().Where(p => p.Id == prodNoteId).FirstOrDefault();

            // Only lawn-workshop notes get the report check; other note types return the list
            // unchanged.
            if (prodNote.NoteType==ProdNoteType.LawnWorkShop)
            {
                foreach (ProdNoteAbnormalRecord record in list)
                {
                    DateTime BeginTime = record.BeginTime;
                    DateTime CreateTimeB = DateTime.Now;
                    DateTime CreateTimeE = DateTime.Now;

                    // The two branches cover every hour, so the DateTime.Now starting values are
                    // always replaced. A BeginTime of 03:30 on day D gives a window from D-1 07:00
                    // to D 07:01, and 08:00 on D gives D 07:00 to D+1 07:01. The date goes through
                    // a short date string and back, both in the current culture.
                    if (BeginTime.Hour<7)
                    {
                        CreateTimeB = Convert.ToDateTime(BeginTime.AddDays(-1).ToShortDateString() + " 07:00:00");
                        CreateTimeE = Convert.ToDateTime(BeginTime.ToShortDateString() + " 07:01:00");
                    }
                    if (BeginTime.Hour >= 7)
                    {
                        CreateTimeB = Convert.ToDateTime(BeginTime.ToShortDateString() + " 07:00:00");
                        CreateTimeE = Convert.ToDateTime(BeginTime.AddDays(1).ToShortDateString() + " 07:01:00");

                    }


                    //查询工单下时间段内确认单数据
                    var LawnWorkReportList = Query<LawnWorkReports.LawnWorkReport>().Where(p => p.ProductionNoteId == record.ProductionNoteId).ToList();

                    // Details are looked up by the ids of every report of this note.
                    var lawnWorkReportIdList = LawnWorkReportList.Select(p => p.Id).Distinct().ToList();

                    // A detail matches on the record's machine and work group, with a creation
                    // time strictly inside the window.
                    var lawnWorkReportDetailList = Query<LawnWorkReports.LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId)
                    && x.WipResourceId == record.MachineId
                    && x.WorkGroupId == record.WorkGroupId
                    && x.CreateDate > CreateTimeB
                    && x.CreateDate < CreateTimeE
                    ).ToList();

                    if (lawnWorkReportDetailList == null || lawnWorkReportDetailList.Count == 0)
                    {
                        record.NoReport = "1";
                    }
                }

            }


                return list;
		}

      


        /// <summary>
        /// Works out the production note from the first incoming record. If none remains, it looks
        /// up a stored copy of a deleted one. If no note id is found, nothing is saved.
        /// </summary>
        public virtual void SaveAbnRecCommand(EntityList<ProdNoteAbnormalRecord> entityList)
        {
            double ProductionNoteId = 0;
            var firstRecord = entityList.FirstOrDefault();
            if (firstRecord != null)
            {
                ProductionNoteId = firstRecord.ProductionNoteId;
            }
            else
            {
                // Only deletions were sent, so the note is found from a stored copy of any deleted
                // record.
                var delIdList = entityList.DeletedList.Select(p => p.GetId()).ToList();
                var prodNoteAbnormalRecordTemp = Query<ProdNoteAbnormalRecord>()
                .Where(p => delIdList.Contains(p.Id)).FirstOrDefault();

                if (prodNoteAbnormalRecordTemp != null)
                {
                    ProductionNoteId = prodNoteAbnormalRecordTemp.ProductionNoteId;
                }
            }

            if (ProductionNoteId > 0)
            {
                // Every stored record of the note is loaded so the incoming changes can be checked
                // against the ones left unchanged.
                var query = Query<ProdNoteAbnormalRecord>().Where(p => p.ProductionNoteId == ProductionNoteId);
                EntityList<ProdNoteAbnormalRecord> list = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                var delIdList = entityList.DeletedList.Select(p => p.GetId()).ToList();
                var uiDtlIdList = entityList.Select(p => p.GetId()).ToList();
                // Keeps stored records that are neither being deleted nor replaced by an incoming
                // copy, then merges them with the incoming ones.
                List<ProdNoteAbnormalRecord> tempList = list.Where(p => !delIdList.Contains(p.Id) && !uiDtlIdList.Contains(p.Id)).ToList();
                var ccc = entityList;
                EntityList<ProdNoteAbnormalRecord> listsss = new EntityList<ProdNoteAbnormalRecord>();
                listsss.AddRange(tempList);
                listsss.AddRange(ccc);
                foreach (ProdNoteAbnormalRecord record in listsss)
                {
                    // Each span is shrunk by one minute at each end, and a crossing is found when
                    // either shrunk end falls strictly inside another span on the same machine.
                    // For example, 08:00-10:00 against 09:30-11:00 fails because 09:31 lies inside
                    // the first. Back-to-back 08:00-10:00 and 10:00-11:00 pass, because 10:01 is
                    // not before 10:00. A span that holds another is caught when the inner one is
                    // checked.
                    DateTime begtime = record.BeginTime.AddMinutes(1);
                    DateTime endtime = record.EndTime.AddMinutes(-1);
                    ProdNoteAbnormalRecord temp = listsss.Where(p => (p.BeginTime < begtime && begtime < p.EndTime || p.BeginTime < endtime && endtime < p.EndTime) && p.MachineId == record.MachineId && p.Id != record.Id).FirstOrDefault();
                    if (temp != null)
                    {
                        // Throwing here stops the save, so no part of the batch is written.
                        throw new ValidationException("同一机台号不可以存在交叉的异常时间段，请检查！".L10N());
                    }
                }

                // Only the incoming list, with its deletions, is saved; the unchanged stored
                // records served only for the check.
                RepositoryFactory.Save(entityList);
            }
        }


        //检查生产工单
        public virtual string CheckAbnRecs(EntityList<ProdNoteAbnormalRecord> entityList)
        {
            // Returns "1" when any lawn-workshop record lacks a matching report detail, else "0",
            // including for an empty list. The loop does not stop early.
            string flag = "0";

            foreach (ProdNoteAbnormalRecord record in entityList)
            {
                var prodNote = Query<ProductionNote>().Where(p => p.Id == record.ProductionNoteId).FirstOrDefault();

                if (prodNote.NoteType == ProdNoteType.LawnWorkShop)
                {
                    DateTime BeginTime = record.BeginTime;
                    DateTime CreateTimeB = DateTime.Now;
                    DateTime CreateTimeE = DateTime.Now;

                    // Uses the same 07:00-to-07:01-next-day window as GetList.
                    if (BeginTime.Hour < 7)
                    {
                        CreateTimeB = Convert.ToDateTime(BeginTime.AddDays(-1).ToShortDateString() + " 07:00:00");
                        CreateTimeE = Convert.ToDateTime(BeginTime.ToShortDateString() + " 07:01:00");
                    }
                    if (BeginTime.Hour >= 7)
                    {
                        CreateTimeB = Convert.ToDateTime(BeginTime.ToShortDateString() + " 07:00:00");
                        CreateTimeE = Convert.ToDateTime(BeginTime.AddDays(1).ToShortDateString() + " 07:01:00");

                    }


                    //查询工单下时间段内确认单数据
                    var LawnWorkReportList = Query<LawnWorkReports.LawnWorkReport>().Where(p => p.ProductionNoteId == record.ProductionNoteId).ToList();

                    var lawnWorkReportIdList = LawnWorkReportList.Select(p => p.Id).Distinct().ToList();

                    var lawnWorkReportDetailList = Query<LawnWorkReports.LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId)
                       && x.WipResourceId == record.MachineId
                       && x.WorkGroupId == record.WorkGroupId
                       && x.CreateDate > CreateTimeB
                       && x.CreateDate < CreateTimeE
                       ).ToList();

                    if (lawnWorkReportDetailList == null || lawnWorkReportDetailList.Count == 0)
                    {
                        flag = "1";
                    }

                }
            }



            return flag;
        }

        /// <summary>
        /// Sums AbnormalTime of the note's records that fall inside the 12-hour shift holding the
        /// current time.
        /// </summary>
        public virtual decimal GetRestingTime(double prodNoteId)
        {
            decimal restingTime = 0;
            var current =DateTime.Now;
            DateTime CreateTimeB = DateTime.Now;
            DateTime CreateTimeE = DateTime.Now;
            // At 03:00 the window is yesterday 19:00 to today 07:01, at 10:00 it is today 07:00 to
            // 19:01, and at 21:00 it is today 19:00 to tomorrow 07:01.
            if (current.Hour >= 0 && current.Hour < 7)
            {
                CreateTimeB = Convert.ToDateTime(current.AddDays(-1).ToShortDateString() + " 19:00:00");
                CreateTimeE = Convert.ToDateTime(current.ToShortDateString() + " 07:01:00");
            }
            if (current.Hour >= 7 && current.Hour < 19)
            {
                CreateTimeB = Convert.ToDateTime(current.ToShortDateString() + " 07:00:00");
                CreateTimeE = Convert.ToDateTime(current.ToShortDateString() + " 19:01:00");
            }

            if (current.Hour >= 19 )
            {
                CreateTimeB = Convert.ToDateTime(current.ToShortDateString() + " 19:00:00");
                CreateTimeE = Convert.ToDateTime(current.AddDays(1).ToShortDateString() + " 07:01:00");

            }
             

            // A record counts only if it starts at or after the window's start and ends strictly
            // before its end; records that cross a shift boundary are left out.
            var restingTimeList = Query<ProdNoteAbnormalRecord>().Where(p => p.ProductionNoteId == prodNoteId && p.BeginTime >= CreateTimeB && p.EndTime < CreateTimeE).ToList();
            if (restingTimeList != null && restingTimeList.Count > 0)
            {
                restingTime = restingTimeList.Sum(p => p.AbnormalTime);
            }
            // Formatting and parsing rounds to at most five decimals, so 1.234567 becomes 1.23457;
            // returns 0 when no record matches.
            return Convert.ToDecimal(restingTime.ToString("0.#####"));
        }



    }

    /// <summary>
    /// CYVIVO.MES.AbnormalRecords.ProdNoteAbnormalRecord Query Criteria
    /// </summary>
    [Serializable]
	[QueryEntityAttribute]
	public class ProdNoteAbnRecCriteria :Criteria
	{
        /// <summary>
        /// Note number text, matched by containment in GetList.
        /// </summary>
        [LabelAttribute("通知单号")]
        public static readonly Property<string> ProdNoteNoProperty = P<ProdNoteAbnRecCriteria>.Register(e=>e.ProdNoteNo);

        public string ProdNoteNo
        {
            get { return GetProperty(ProdNoteNoProperty); }
            set { SetProperty(ProdNoteNoProperty, value); }
        }

        /// <summary>
        /// Text matched against the machine's code or name.
        /// </summary>
        [LabelAttribute("机台号")]
        public static readonly Property<string> MachineProperty = P<ProdNoteAbnRecCriteria>.Register(e => e.Machine);

        public string Machine
        {
            get { return GetProperty(MachineProperty); }
            set { SetProperty(MachineProperty, value); }
        }

        /// <summary>
        /// Text matched against the process code or name.
        /// </summary>
        [LabelAttribute("工序")]
        public static readonly Property<string> ProcessProperty = P<ProdNoteAbnRecCriteria>.Register(e => e.Process);

        public string Process
        {
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        /// <summary>
        /// Text matched against the record's work group code or name.
        /// </summary>
        [LabelAttribute("班组")]
        public static readonly Property<string> WorkGroupProperty = P<ProdNoteAbnRecCriteria>.Register(e => e.WorkGroup);

        public string WorkGroup
        {
            get { return GetProperty(WorkGroupProperty); }
            set { SetProperty(WorkGroupProperty, value); }
        }

        /// <summary>
        /// Creation-date range whose set bounds are each applied inclusively.
        /// </summary>
        [LabelAttribute("查询时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ProdNoteAbnRecCriteria>.Register(e => e.CreateDate);

        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty,value); }
        }

        /// <summary>
        /// Runs the search by resolving the controller and passing this criteria object, paging
        /// included.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProdNoteAbnRecController>().GetList(this);
        }
    }
}
