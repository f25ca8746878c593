/*
 * Serves the adhesive-back lawn work order screens by gathering records linked to a set of notes,
 * returning paged viscosity tests and start/finish records for one production note, and reporting
 * work on an adhesive report sequence. Reporting on a sequence whose roll belongs to a merged roll
 * also reports the matching pending sequence on each other roll in that merge. Those sibling
 * sequences use the same shift, time and quantities. Posting itself goes through
 * ReportingAdhesiveBackNoteWork, called once for the requested sequence and then once per matched
 * sibling.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.AdhesiveReportSeqs.Enum;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionNotes.ProductNoteShareMachines;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// 胶背草坪工单
    /// </summary>
    public partial class AdhesiveBackNoteController : DomainController
    {
        #region 数据关联字段处理
        /// <summary>
        /// Loads records linked to the given notes: their daily adhesive records, roll volumes,
        /// shared machine areas, tufting notes and lawn factory notes with the same No, volume sort
        /// rows, and scheduling rows for sample orders. The notes come back as passed in.
        /// </summary>
        private EntityList<AdhesiveBackNote> SetValueAttachedField(EntityList<AdhesiveBackNote> notes, AdhesiveBackNoteCriteria criteria, IEntityQueryer<AdhesiveBackNote> query)
        {
            //单头
            //查询编号集合
            List<double> noteIds = notes.Select(p => p.Id).ToList();
            //胶背日常
            var lawnWOProdNotes = noteIds.SplitContains(list => this.Query<LawnWOProdNote>()
                       .Where(x => list.Contains(x.ProductionNoteId)).ToList());
            //产品卷次
            var productNoteVolumes = noteIds.SplitContains(list => this.Query<ProductNoteVolume>()
                       .Where(x => list.Contains(x.ProdNoteId)).ToList());
            //生产区域
            var shareMachines = noteIds.SplitContains(list => this.Query<ProductNoteShareMachine>()
                       .Where(x => list.Contains(x.ProductionNoteId)).ToList());
            // Tufting notes and lawn factory notes are matched to these notes by document number
            // rather than by Id.
            List<string> noSrtings = notes.Select(p => p.No).ToList();
            var tuftingNotes = noSrtings.SplitContains(list => this.Query<TuftingProdNote>()
                       .Where(x => list.Contains(x.No)).ToList());
            // These volume ids come from the roll rows loaded above, so volume sort rows are found
            // one link further out; an id may be null.
            List<double?> productNodeVolumeIds = productNoteVolumes.Select(p => p.ProductionVolumeId).ToList();
            var volumeNoSorties = productNodeVolumeIds.SplitContains(list => this.Query<VolumeNoSortie>()
                       .Where(x => list.Contains(x.VolumeId)).ToList());
            var lawnProdNoteCreateByNames = noSrtings.SplitContains(list => this.Query<LawnFacProdNote>()
                       .Where(x => x.No != null && list.Contains(x.No)).ToList());
            var productNoteVs = noteIds.SplitContains(list => this.Query<ProductNoteVolume>()
                       .Where(x => list.Contains(x.ProdNoteId)).ToList());
            // Only notes flagged as new sample orders are matched against scheduling rows, by note
            // No equal to OrderNo.
            var Yschedus = notes.Where(p => p.IsSampleOrderNew == YesNo.Yes).Select(p => p.No).ToList().SplitContains(list => this.Query<SchedulingBase>()
                       .Where(x => x.OrderNo != null && list.Contains(x.OrderNo)).ToList());
            notes.ForEach(NO =>
            {
                
            });

            return notes;
        }
        #endregion

        #region 胶背母卷：GetViscosityTests
        /// <summary>
        /// 获取粘度测试
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ViscosityTest> GetViscosityTests(double noteId, PagingInfo pagingInfo, List<OrderInfo> sortInfo)
        {
            // The result is never null: it is empty when the query yields null, otherwise the
            // requested page sorted by sortInfo with view properties eager-loaded, marked as
            // saved.
            EntityList<ViscosityTest> viscosityTests = new EntityList<ViscosityTest>();
            EntityList<ViscosityTest> resultViscosityTests = this.Query<ViscosityTest>()
                .Where(x => x.ProductionNoteId == noteId)
                .OrderBy(sortInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            if (resultViscosityTests != null)
            {
                viscosityTests.AddRange(resultViscosityTests);
                viscosityTests.MarkSaved();
            }

            return viscosityTests;
        }
        #endregion

        #region  胶背母卷：GetOpenCompleteRecords
        /// <summary>
        /// 获取开工完工记录
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<OpenCompleteRecord> GetOpenCompleteRecords(double noteId, PagingInfo pagingInfo, List<OrderInfo> sortInfo)
        {
            // Same pattern as the viscosity tests: an empty list on a null query result, otherwise
            // the sorted, paged records marked as saved.
            EntityList<OpenCompleteRecord> OpenCompleteRecords = new EntityList<OpenCompleteRecord>();
            EntityList<OpenCompleteRecord> resultOpenCompleteRecords = this.Query<OpenCompleteRecord>()
                .Where(x => x.ProductionNoteId == noteId)
                .OrderBy(sortInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            if (resultOpenCompleteRecords != null)
            {
                OpenCompleteRecords.AddRange(resultOpenCompleteRecords);
                OpenCompleteRecords.MarkSaved();
            }

            return OpenCompleteRecords;
        }
        #endregion


        #region 胶背报工
        public virtual bool ReportingAdhesiveBackNoteWork_New(double productionNoteId, WorkShift? shift, DateTime recordTime, double? adhesiveReportSeqId,
            decimal meters, decimal personQty, decimal machineHours, string remark, double? currMachineId = null, string ReportType = "")
        {
            // For automatic reports the caller's recordTime is replaced with the database server
            // time, and every record posted in this call, merged siblings included, carries that
            // time.
            if (ReportType == "自动")
            {
                recordTime = RepositoryFactory.Find<LawnWorkReportDetail>().GetDbTime();
            }
            // The requested sequence is posted first; merged-roll siblings are handled below.
            ReportingAdhesiveBackNoteWork(productionNoteId, shift, recordTime, adhesiveReportSeqId, meters, personQty, machineHours, remark, currMachineId, ReportType);

            //处理复合  卷次
            AdhesiveReportSeq adhesiveReportSeq = RF.GetById<AdhesiveReportSeq>(adhesiveReportSeqId);
            // Throws if the sequence has no roll volume, since Value is read from a null id.
            double tuftProdVolumeId = adhesiveReportSeq.ProductNoteVolumeId.Value;
            ProductNoteVolume reportedNoteVolume = this.Query<ProductNoteVolume>().Where(p => p.Id== tuftProdVolumeId).ToList(new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            // Merged-roll handling is skipped when the merge number is null or the empty string.
            if (!string.IsNullOrEmpty(reportedNoteVolume.MergeVolumeNo))
            {
                // Letters are stripped and the rest is parsed as a number, so "A12" gives 12; a
                // value that leaves no number makes Convert.ToDecimal throw.
                decimal ReportVolumeNo = Convert.ToDecimal(Regex.Replace(adhesiveReportSeq.ReportVolumeNo, "[a-zA-Z]", ""));
                decimal StartBoxNum = reportedNoteVolume.StartBoxNum;

                List<double> ReportedReportSeqIds = new List<double>();
                //查询合卷信息
                var productionVolumes = this.Query<ProductNoteVolume>()
                    .Where(n => (n.ProdNoteId == reportedNoteVolume.ProdNoteId) && (n.ProductionVolume.MergeVolumeNo == reportedNoteVolume.MergeVolumeNo)).ToList(new EagerLoadOptions().LoadWithViewProperty());

                // The merge group includes the reported roll itself; its own sequence is kept out
                // by the Id check in the query below.
                foreach (ProductNoteVolume productNoteVolume in productionVolumes)
                {
                    //计算报工记录生产条码后缀                    
                    string ReportVolumeNoNew = productNoteVolume.Prefix + Convert.ToInt32((ReportVolumeNo - StartBoxNum + productNoteVolume.StartBoxNum)).ToString();
                    // Only a sequence on the same production note that is still in the ToBeReport
                    // state matches, so siblings already reported are left alone.
                    AdhesiveReportSeq siblingReportSeq = this.Query<AdhesiveReportSeq>()
                        .Where(p => p.Id != adhesiveReportSeq.Id && p.ProductionNoteId == adhesiveReportSeq.ProductionNoteId && p.ProductNoteVolumeId == productNoteVolume.Id && p.ReportVolumeNo == ReportVolumeNoNew && p.ReportState== ReportState.ToBeReport).FirstOrDefault();
                    //报工
                    if (siblingReportSeq != null)
                    {
                        ReportedReportSeqIds.Add(siblingReportSeq.Id);
                    }
                }

                // All ids are gathered before any further reporting, so every lookup above runs
                // before this loop posts anything. Each sibling gets the same meters, person
                // count, machine hours and shift as the requested sequence.
                foreach(double reportId in ReportedReportSeqIds)
                {
                    ReportingAdhesiveBackNoteWork(productionNoteId, shift, recordTime, reportId, meters, personQty, machineHours, remark, currMachineId, ReportType);
                }
            }

            // Returns true whenever no exception is thrown.
            return true;
        }
        #endregion

    }
}
