/*
 * Fills display-only fields on tufting production notes and fetches the report details, feed
 * details, open/complete records and special contracts tied to one note. SetValueAttachedField
 * first batch-loads the linked work-order notes, note volumes, factory notes and volume rows for
 * the whole list. It then fills each note from those in-memory sets, adding a per-note query for
 * dry-blank IPNs and, when detail is requested, for open records. The paged report-detail getter
 * also flags double-roll and low-area rows. Feed details take quality codes from item labels first
 * and packing labels second, and deletion is passed to a runtime-resolved IReportingDetail.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    public partial class TuftingProdNoteController : DomainController
    {
        /// <summary>
        /// Sets the attached fields on the given notes in place and returns that same list
        /// instance; criteria only decides whether open/complete records are loaded.
        /// </summary>
        private EntityList<TuftingProdNote> SetValueAttachedField(EntityList<TuftingProdNote> notes, TuftingProdNoteCriteria criteria, IEntityQueryer<TuftingProdNote> query)
        {
            // Distinct ids and numbers drive the batched lookups below, each run through
            // SplitContains with a Contains query, instead of one query per note.
            var noteIds = notes.Select(p => p.Id).Distinct().ToList();
            var noteNos = notes.Select(p => p.No).Distinct().ToList();

            var lawnWOProdNotes = noteIds.SplitContains(ids => this.Query<LawnWOProdNote>().Where(l => ids.Contains(l.ProductionNoteId)).ToList());
            var productNoteVolumes = noteIds.SplitContains(ids => this.Query<ProductNoteVolume>().Where(p => ids.Contains(p.ProdNoteId)).ToList());
            // Factory notes are matched on No rather than Id and are used only to derive
            // UpdateDate.
            var lawnProdNoteCreateByNames = noteNos.SplitContains(nos => this.Query<LawnFacProdNote>().Where(l => nos.Contains(l.No)).ToList());

            // VolumeNoSortie rows are matched by their own Id against each note volume's
            // ProductionVolumeId.
            var volumeNoSortieIds = productNoteVolumes.Select(p => p.ProductionVolumeId).ToList();
            var volumeNoSorties = volumeNoSortieIds.SplitContains(ids => this.Query<VolumeNoSortie>().Where(p => ids.Contains(p.Id)).ToList());

            var productNoteVs = noteIds.SplitContains(ids => this.Query<ProductNoteVolume>().Where(p => ids.Contains(p.ProdNoteId)).ToList());

            // Inside the loop most data comes from the batched sets filtered in memory; only the
            // dry-blank IPN join and the open records still query per note.
            notes.ForEach(note =>
            {
                //干坯工单
                var dryBlankIpns = lawnWOProdNotes.Where(l => l.ProductionNoteId == note.Id).SelectMany(p => p.BlankWOIpns).Select(p => p.IpnNo).Distinct().ToList();
                // Joins tufting notes with their IPN rows, keeping rows whose IPN number is among
                // this note's dry-blank work-order IPNs.
                var dryProdNoteIpns = this.Query<TuftingProdNote, TuftingProdNoteIpn>().SplitContains(dryBlankIpns, q => q.Where((l, n) => l.Id == n.TuftingProdNoteId && dryBlankIpns.Contains(n.IpnNo)));
                if (dryProdNoteIpns.IsNotEmpty())
                {
                    // Each entry is the note id followed directly by its HpNo with no separator,
                    // distinct and comma-joined; when no IPN row matches, DryProdNo keeps its
                    // loaded value.
                    note.DryProdNo = string.Join(",", dryProdNoteIpns.Where(p => p.TuftingProdNoteId.IsNotNull()).Select(p => p.TuftingProdNoteId + p.TuftingProdNote.HpNo).Distinct().ToList());
                }

                //开台记录
                if (criteria.ShowDetail)
                {
                    // Loaded only when criteria.ShowDetail is set, since it is one extra query per
                    // note.
                    var lawnOpenRecord = this.Query<LawnOpenCompleteRecord>().Where(p => p.ProductionNoteId == note.Id).ToList();
                    if (lawnOpenRecord.IsNotEmpty())
                        note.LawnOpenCompleteRecords.AddRange(lawnOpenRecord);
                }

                //更新时间
                var lawnProdNotes = lawnProdNoteCreateByNames.Where(p => p.No == note.No).OrderByDescending(p => p.CreateDate).ToList();
                // UpdateDate becomes the newest CreateDate among factory notes with the same No;
                // with none, the default value overwrites whatever UpdateDate held.
                var lawnProdNoteMaxCreateDate = lawnProdNotes.IsNotEmpty() ? lawnProdNotes[0].CreateDate : default;
                note.UpdateDate = lawnProdNoteMaxCreateDate;

                // PkTubeCount counts this note's volume rows whose GoodsStatus is not OverSortie,
                // and is left unchanged when the note has no volume rows.
                var productNoteVolumeIds = productNoteVolumes.Where(p => p.ProdNoteId == note.Id).Select(p => p.ProductionVolumeId).ToList();
                // DispTubeCount counts this note's volumes with PackOrNot true; the
                // non-short-circuit & evaluates all three tests but gives the same result as &&.
                var volumeNoSortiesLst = volumeNoSorties.Where(p => productNoteVolumeIds.Contains(p.Id)).ToList();

                //加工单存储筒子数条数
                if (volumeNoSortiesLst.IsNotEmpty())
                    note.PkTubeCount = volumeNoSortiesLst.Where(p => p.GoodsStatus != ProductGoodsStatus.OverSortie).Count();

                //加工单已扫描筒子数条数
                if (productNoteVs.IsNotEmpty())
                    note.DispTubeCount = productNoteVs.Where(p => p.ProdNoteId == note.Id & productNoteVolumeIds.Contains(p.ProductionVolumeId) & p.PackOrNot == true).Count();
            });

            return notes;
        }

        #region 簇绒工作报工
        /// <summary>
        /// (有分页)获取簇绒工作报工明细
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <param name="currMachineId"></param>
        /// <param name="IsAll"></param>
        /// <returns></returns>
        public virtual EntityList<LawnWorkReportDetail> GetLawnWorkReportDetails(double noteId, PagingInfo pagingInfo, List<OrderInfo> sortInfo, double? currMachineId = null, string IsAll = "")
        {
            // Added to the box difference so both end boxes are counted: start 3 and end 7 give 7
            // - 3 + 1 = 5 cells.
            int TestSequnceId = 1;
            var lawnWorkReportDetails = new EntityList<LawnWorkReportDetail>();
            var lawnWorkReport = this.Query<LawnWorkReport>().Where(p => p.ProductionNoteId == noteId).ToList();
            if (lawnWorkReport.Count > 0)
            {
                var lawnWorkReportIdList = lawnWorkReport.Select(p => p.Id).Distinct().ToList();
                EntityList<LawnWorkReportDetail> lawnWorkReporDetail;
                // The machine filter applies only when currMachineId is above zero and IsAll is
                // neither empty nor "0"; in every other case, details from all machines are
                // returned.
                if (currMachineId == null || currMachineId <= 0 || IsAll == "" || IsAll == "0")
                {
                    // Reads a fixed first page of up to 50000 rows, newest CreateDate first.
                    lawnWorkReporDetail = this.Query<LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId) ).OrderByDescending(p => p.CreateDate).ToList(new PagingInfo(1,50000), new EagerLoadOptions().LoadWithViewProperty());
                }
                else
                {
                    lawnWorkReporDetail = this.Query<LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId) && x.WipResourceId == currMachineId).OrderByDescending(p => p.CreateDate).ToList(new PagingInfo(1, 50000), new EagerLoadOptions().LoadWithViewProperty());
                }

                if (lawnWorkReporDetail != null)
                {
                    lawnWorkReportDetails.AddRange(lawnWorkReporDetail);
                    lawnWorkReportDetails.MarkSaved();
                }
            }
            foreach (LawnWorkReportDetail detail in lawnWorkReportDetails)
            {
                //当卷数大于1为双卷
                var lawnWorkReportNoList = lawnWorkReportDetails.Where(x => x.StartBoxNum == detail.StartBoxNum && x.EndBoxNum == detail.EndBoxNum && x.VolumeNo == detail.VolumeNo).ToList();
                // The detail itself is always in this group, so a count above 1 means another
                // detail shares the same box range and volume number; such rows are flagged as
                // double roll and never as low area.
                if (lawnWorkReportNoList.Count > 1)
                {
                    detail.BoxNumDouble = 1.ToString();//双卷1否0无
                    detail.LowArea = 0.ToString();
                }
                else
                {
                    detail.BoxNumDouble = 0.ToString();
                    try
                    {
                        // Expected area is the cell count times the first volume's SingleRollArea:
                        // boxes 3 to 7 with SingleRollArea 2.5 give 12.5, so a TheoryFinishArea of
                        // 10 sets LowArea to "1".
                        var productVolumeNodeStartEndBoxNo = GetVolumesByVo(noteId, detail.VolumeNo).FirstOrDefault();
                        decimal? step = detail.EndBoxNum - detail.StartBoxNum;
                        var allCell = Convert.ToDecimal(step + TestSequnceId);
                        decimal lowArea = allCell * productVolumeNodeStartEndBoxNo.ProductionVolume.SingleRollArea;
                        //判断实际面积比当前标准少的 标记
                        if (detail.TheoryFinishArea < lowArea)
                        {
                            detail.LowArea = 1.ToString();//标记出无面积的
                        }
                        else
                        {
                            detail.LowArea = 0.ToString();//标记出有面积的
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in the lookup or calculation, including a null dereference
                        // when no volume is found, leaves the row unflagged.
                        detail.LowArea = 0.ToString();
                    }

                }
            }
            return lawnWorkReportDetails;
        }
        /// <summary>
        /// (无分页)获取簇绒工作报工明细
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public virtual EntityList<LawnWorkReportDetail> GetLawnWorkReportDetails(double noteId)
        {
            var lawnWorkReportDetails = new EntityList<LawnWorkReportDetail>();
            var lawnWorkReport = this.Query<LawnWorkReport>().Where(p => p.ProductionNoteId == noteId).ToList();
            if (lawnWorkReport.Count > 0)
            {
                var lawnWorkReportIdList = lawnWorkReport.Select(p => p.Id).Distinct().ToList();
                // Unlike the paged overload, this one applies no machine filter, ordering or flag
                // calculation and returns every detail of every report for the note.
                var lawnWorkReporDetail = this.Query<LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId)).ToList(eager: new EagerLoadOptions().LoadWithViewProperty());

                if (lawnWorkReporDetail != null)
                {
                    lawnWorkReportDetails.AddRange(lawnWorkReporDetail);
                }
            }
            return lawnWorkReportDetails;
        }
        
        /// <summary>
        /// 获取簇绒工作报工明细
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="prodVolumeId"></param>
        /// <returns></returns>
        public virtual EntityList<LawnWorkReportDetail> GetLawnWorkReportDetails(double productionNoteId, double prodVolumeId)
        {
            EntityList<LawnWorkReportDetail> lawnWorkReportDetails = new EntityList<LawnWorkReportDetail>();
            // Only the first report matching both note and volume is used; when there is none, an
            // empty list is returned.
            var lawnWorkReport = Query<LawnWorkReport>()
                .Where(p => p.ProductionNoteId == productionNoteId && p.ProductNoteVolumeId == prodVolumeId).FirstOrDefault();

            if (lawnWorkReport != null)
            {
                lawnWorkReportDetails = Query<LawnWorkReportDetail>()
                    .Where(x => x.LawnWorkReportId == lawnWorkReport.Id)
                    .ToList(eager: new EagerLoadOptions().LoadWithViewProperty()
                    );
            }

            return lawnWorkReportDetails;
        }
        #endregion

        #region  簇绒工作领料扫描
        /// <summary>
        /// Returns one page of feed-scan details for a note, each enriched with a quality state,
        /// and sets the total count for paging.
        /// </summary>
        public virtual EntityList<FeedRecordDetail> GetFeedRecordDetails(double noteId, PagingInfo pagingInfo, List<OrderInfo> sortInfo)
        {
            var feedRecordDetails = new EntityList<FeedRecordDetail>();
            var productFeedRecordDetailTotalCount = 0;
            var productionNote = Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault();
            if (productionNote != null)
            {
                var productFeedRecordIds = this.Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == productionNote.Id).ToList().Select(p => p.Id).Distinct().ToList();
                if (productFeedRecordIds.Count > 0)
                {
                    // The page uses the caller's sort and paging, while the total on the next line
                    // is found by loading every matching detail and counting them in memory.
                    var productFeedRecordDetail = Query<FeedRecordDetail>().Where(x => productFeedRecordIds.Contains(x.ProductFeedRecordId)).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                    productFeedRecordDetailTotalCount = Query<FeedRecordDetail>().Where(x => productFeedRecordIds.Contains(x.ProductFeedRecordId)).ToList().Count();
                    if (productFeedRecordDetail != null)
                    {
                        feedRecordDetails.AddRange(productFeedRecordDetail);
                        feedRecordDetails.MarkSaved();
                    }
                }
            }


            // Labels are collected from the current page only, so the label queries stay limited
            // to the rows being returned.
            var labelNos = feedRecordDetails.Select(p => p.LabelNo).Distinct().ToList();//标签号
            var productLabels = new EntityList<ItemLabel>();//包装标签
            var PackLabels = new EntityList<PackingLabelEx>();//货品码标签
            if (labelNos.Count > 0)
            {
                productLabels = this.Query<ItemLabel>().Where(p => labelNos.Contains(p.Label)).ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
                PackLabels = this.Query<PackingLabelEx>().Where(p => labelNos.Contains(p.No)).ToList(eager: new EagerLoadOptions().LoadWithViewProperty());

            }
            foreach (var item in feedRecordDetails)
            {
                //品质标识
                var productQuality = productLabels.Where(p => p.Label == item.LabelNo).FirstOrDefault();
                // The item label's scheme is used when it has a code; otherwise the packing
                // label's view scheme is used, and with neither, the quality fields keep their
                // loaded values.
                if (productQuality != null && productQuality.ProductionSchemeCode.IsNotEmpty())
                {
                    item.QualityStateCode = productQuality.ProductionSchemeCode;
                    item.QualityState = productQuality.ProductionScheme;
                }
                else
                {
                    var packQuality = PackLabels.Where(p => p.No == item.LabelNo).FirstOrDefault();
                    if (packQuality != null && packQuality.ProductionSchemeCodeView.IsNotEmpty())
                    {
                        item.QualityStateCode = packQuality.ProductionSchemeCodeView;
                        item.QualityState = packQuality.ProductionSchemeView;
                    }
                }

            }
            // The total goes to both pagingInfo and the list; it stays 0 when the note does not
            // exist or has no feed records.
            pagingInfo.TotalCount = productFeedRecordDetailTotalCount;
            feedRecordDetails.SetTotalCount(productFeedRecordDetailTotalCount);
            return feedRecordDetails;
        }
        #endregion

        #region 开始完成记录
        /// <summary>
        /// (有分页)获取开始完成记录
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<OpenCompleteRecord> GetOpenCompleteRecords(double noteId, PagingInfo pagingInfo, List<OrderInfo> sortInfo)
        {
            var openCompleteRecord = new EntityList<OpenCompleteRecord>();
            // The caller's sort and paging are applied directly in the query, so the list holds
            // one page of records.
            var openCompleteRecords = this.Query<OpenCompleteRecord>().Where(x => x.ProductionNoteId == noteId).OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            if (openCompleteRecords != null)
            {
                openCompleteRecord.AddRange(openCompleteRecords);
                openCompleteRecord.MarkSaved();
            }
            return openCompleteRecord;
        }
        #endregion
        #region  获取有效的特殊合同号
        /// <summary>
        /// 根据合同号获取有效的特殊合同号
        /// </summary>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public virtual SpecialContract GetSpecialContractByContractId(string contractId)
        {
            // Returns the first SpecialContract whose ContractId equals contractId, or null when
            // none matches.
            var specialContractValid = Query<SpecialContract>()
                .Where(p => p.ContractId == contractId)
                .FirstOrDefault();
            return specialContractValid;
        }
        /// <summary>
        /// 根据加工单号获取特殊合同号
        /// </summary>
        /// <param name="productionNoteNo"></param>
        /// <returns></returns>
        public virtual SpecialContract GetSpecialContractId(string productionNoteNo)
        {
            // Compares the passed production note number with ContractId, the same query shape as
            // the lookup above, returning the first match or null.
            SpecialContract specialContract = Query<SpecialContract>()
                .Where(p => p.ContractId == productionNoteNo)
                .FirstOrDefault();
            return specialContract;
        }

        #endregion

        #region 扫描领料界面-删除簇绒工作报工明细
        /// <summary>
        /// 删除簇绒工作报工明细
        /// </summary>
        /// <param name="LawnWorkReportDetailId"></param>
        public virtual void DeleteReportingDetail(double LawnWorkReportDetailId)
        {
            // The service is resolved on every call, and the deletion rules live in that
            // implementation.
            var LawnWorkReportDetailControler = AppRuntime.Service.Resolve<IReportingDetail>();
            LawnWorkReportDetailControler.DeleteReportingDetail(LawnWorkReportDetailId);
        }
        #endregion
    }
}
