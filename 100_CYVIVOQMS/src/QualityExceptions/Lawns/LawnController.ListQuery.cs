/*
 * Serves the paged and export lists of lawn quality exceptions, both for the current context and,
 * in the All variants, inside an InvOrgs.WithAll() scope. Each public method first builds a
 * filtered, newest-first header query, narrowing it by lawn ids found from detail-level conditions
 * when any are given. It then fills summary columns from the matching detail rows and their items,
 * so the fill step must run on the list the query returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.InvOrg;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    public partial class LawnController
    {
        /// <summary>
        /// 质量异常清单-草坪查询（分页，带汇总列）
        /// </summary>
        public virtual EntityList<Lawn> QueryData(LawnCriteria criteria)
        {
            // Summaries are built only for the lawns on the returned page, because FillLawnSummary
            // takes its ids from this list.
            var list = QueryLawns(criteria, criteria.PagingInfo);
            FillLawnSummary(list);
            return list;
        }

        /// <summary>
        /// 质量异常清单-草坪导出主表数据（不分页，带汇总列）
        /// </summary>
        public virtual EntityList<Lawn> QueryExportMainData(LawnCriteria criteria)
        {
            // Passing null instead of the criteria's paging info is the only difference from
            // QueryData. The summary fill then covers the whole result.
            var list = QueryLawns(criteria, null);
            FillLawnSummary(list);
            return list;
        }

        /// <summary>
        /// 质量异常清单-草坪查询（全部库存组织，分页，带汇总列）
        /// </summary>
        public virtual EntityList<LawnAll> QueryDataAll(LawnAllCriteria criteria)
        {
            // The WithAll scope is disposed only when this block exits. Both the header query and
            // the detail and item queries inside FillLawnAllSummary therefore run under it, and
            // moving the fill outside the using would change that.
            using (InvOrgs.WithAll())
            {
                var list = QueryLawnAlls(criteria, criteria.PagingInfo);
                FillLawnAllSummary(list);
                return list;
            }
        }

        /// <summary>
        /// 质量异常清单-草坪导出主表数据（全部库存组织，不分页，带汇总列）
        /// </summary>
        public virtual EntityList<LawnAll> QueryExportMainDataAll(LawnAllCriteria criteria)
        {
            using (InvOrgs.WithAll())
            {
                var list = QueryLawnAlls(criteria, null);
                FillLawnAllSummary(list);
                return list;
            }
        }

        /// <summary>
        /// Each text filter applies only when its field is non-empty, and each range bound only
        /// when it is set, so a blank criteria lists all lawns. Bounds are inclusive and
        /// independent: a ReworkStart range with only BeginValue set becomes ReworkStart &gt;=
        /// begin with no upper limit.
        /// </summary>
        private EntityList<Lawn> QueryLawns(LawnCriteria c, PagingInfo pagingInfo)
        {
            var query = Query<Lawn>()
                .WhereIf(!c.NoticeNo.IsNullOrEmpty(), p => p.ProductionNote.No.Contains(c.NoticeNo.ToFuzzyQuery()))
                .WhereIf(!c.ContractNo.IsNullOrEmpty(), p => p.ProductionNote.ContractNo.Contains(c.ContractNo.ToFuzzyQuery()))
                .WhereIf(!c.CustomerName.IsNullOrEmpty(), p => p.ProductionNote.CustShortName.Contains(c.CustomerName.ToFuzzyQuery()))
                .WhereIf(!c.JoinDefectCodeDescriptions.IsNullOrEmpty(), p => p.JoinDefectCodeDescriptions.Contains(c.JoinDefectCodeDescriptions.ToFuzzyQuery()))
                .WhereIf(!c.JoinCategoryDesc.IsNullOrEmpty(), p => p.JoinCategoryDesc.Contains(c.JoinCategoryDesc.ToFuzzyQuery()))
                .WhereIf(c.SolutionType.HasValue, p => p.SolutionType == c.SolutionType)
                .WhereIf(c.LawmSource.HasValue, p => p.LawmSource == c.LawmSource)
                .WhereIf(c.ResourceId.HasValue, p => p.ProductionNote.MachineId == c.ResourceId)
                .WhereIf(c.ReworkStart != null && c.ReworkStart.BeginValue.HasValue, p => p.ReworkStart >= c.ReworkStart.BeginValue)
                .WhereIf(c.ReworkStart != null && c.ReworkStart.EndValue.HasValue, p => p.ReworkStart <= c.ReworkStart.EndValue)
                .WhereIf(c.ReworkEnd != null && c.ReworkEnd.BeginValue.HasValue, p => p.ReworkEnd >= c.ReworkEnd.BeginValue)
                .WhereIf(c.ReworkEnd != null && c.ReworkEnd.EndValue.HasValue, p => p.ReworkEnd <= c.ReworkEnd.EndValue)
                .WhereIf(c.CreateDate != null && c.CreateDate.BeginValue.HasValue, p => p.CreateDate >= c.CreateDate.BeginValue)
                .WhereIf(c.CreateDate != null && c.CreateDate.EndValue.HasValue, p => p.CreateDate <= c.CreateDate.EndValue)
                .WhereIf(c.UpdateDate != null && c.UpdateDate.BeginValue.HasValue, p => p.UpdateDate >= c.UpdateDate.BeginValue)
                .WhereIf(c.UpdateDate != null && c.UpdateDate.EndValue.HasValue, p => p.UpdateDate <= c.UpdateDate.EndValue);
            // Null from GetLawnIdsByDetail means no detail condition was given, so the id step is
            // skipped. An empty list means the conditions matched nothing, so an empty list is
            // returned without running the header query.
            var lawnIds = GetLawnIdsByDetail(c);
            if (lawnIds != null)
            {
                if (lawnIds.Count == 0) return new EntityList<Lawn>();
                query.Where(p => lawnIds.Contains(p.Id));
            }
            // Rows are ordered by CreateDate descending, newest first, and the paging info is
            // handed to the same ToList call.
            return query.OrderByDescending(p => p.CreateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Mirrors QueryLawns filter for filter but reads LawnAll. A filter added to one method has
        /// to be added to the other, or the two lists will disagree.
        /// </summary>
        private EntityList<LawnAll> QueryLawnAlls(LawnCriteria c, PagingInfo pagingInfo)
        {
            var query = Query<LawnAll>()
                .WhereIf(!c.NoticeNo.IsNullOrEmpty(), p => p.ProductionNote.No.Contains(c.NoticeNo.ToFuzzyQuery()))
                .WhereIf(!c.ContractNo.IsNullOrEmpty(), p => p.ProductionNote.ContractNo.Contains(c.ContractNo.ToFuzzyQuery()))
                .WhereIf(!c.CustomerName.IsNullOrEmpty(), p => p.ProductionNote.CustShortName.Contains(c.CustomerName.ToFuzzyQuery()))
                .WhereIf(!c.JoinDefectCodeDescriptions.IsNullOrEmpty(), p => p.JoinDefectCodeDescriptions.Contains(c.JoinDefectCodeDescriptions.ToFuzzyQuery()))
                .WhereIf(!c.JoinCategoryDesc.IsNullOrEmpty(), p => p.JoinCategoryDesc.Contains(c.JoinCategoryDesc.ToFuzzyQuery()))
                .WhereIf(c.SolutionType.HasValue, p => p.SolutionType == c.SolutionType)
                .WhereIf(c.LawmSource.HasValue, p => p.LawmSource == c.LawmSource)
                .WhereIf(c.ResourceId.HasValue, p => p.ProductionNote.MachineId == c.ResourceId)
                .WhereIf(c.ReworkStart != null && c.ReworkStart.BeginValue.HasValue, p => p.ReworkStart >= c.ReworkStart.BeginValue)
                .WhereIf(c.ReworkStart != null && c.ReworkStart.EndValue.HasValue, p => p.ReworkStart <= c.ReworkStart.EndValue)
                .WhereIf(c.ReworkEnd != null && c.ReworkEnd.BeginValue.HasValue, p => p.ReworkEnd >= c.ReworkEnd.BeginValue)
                .WhereIf(c.ReworkEnd != null && c.ReworkEnd.EndValue.HasValue, p => p.ReworkEnd <= c.ReworkEnd.EndValue)
                .WhereIf(c.CreateDate != null && c.CreateDate.BeginValue.HasValue, p => p.CreateDate >= c.CreateDate.BeginValue)
                .WhereIf(c.CreateDate != null && c.CreateDate.EndValue.HasValue, p => p.CreateDate <= c.CreateDate.EndValue)
                .WhereIf(c.UpdateDate != null && c.UpdateDate.BeginValue.HasValue, p => p.UpdateDate >= c.UpdateDate.BeginValue)
                .WhereIf(c.UpdateDate != null && c.UpdateDate.EndValue.HasValue, p => p.UpdateDate <= c.UpdateDate.EndValue);
            var lawnIds = GetLawnIdsByDetail(c);
            if (lawnIds != null)
            {
                if (lawnIds.Count == 0) return new EntityList<LawnAll>();
                query.Where(p => lawnIds.Contains(p.Id));
            }
            return query.OrderByDescending(p => p.CreateDate).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按明细条件（产品名称、草丝名称、非零待处理数、非零待复判数）取草坪异常Id；无明细条件时返回 null
        /// </summary>
        private List<double> GetLawnIdsByDetail(LawnCriteria c)
        {
            // NoProcessing and NoReviewing act as switches: only YesNo.Yes turns on the matching
            // status condition.
            var processing = c.NoProcessing == YesNo.Yes;
            var reviewing = c.NoReviewing == YesNo.Yes;
            if (c.ItemName.IsNullOrEmpty() && c.SilkName.IsNullOrEmpty() && !processing && !reviewing)
                return null;
            // result stays null until some condition sets it, so through the steps below null
            // keeps meaning no restriction.
            List<double> result = null;
            if (!c.ItemName.IsNullOrEmpty() || !c.SilkName.IsNullOrEmpty())
            {
                // Item name and silk name are tested on the same detail row, so a lawn qualifies
                // only if at least one of its details meets both text conditions.
                result = Query<LawnDetail>()
                    .WhereIf(!c.ItemName.IsNullOrEmpty(), p => p.Item.Name.Contains(c.ItemName.ToFuzzyQuery()))
                    .WhereIf(!c.SilkName.IsNullOrEmpty(), p => p.SilkName.Contains(c.SilkName.ToFuzzyQuery()))
                    .Select(p => p.LawnId).Distinct().ToList<double>().ToList();
            }
            // Status conditions come from separate queries and are intersected, so they may be met
            // by different detail rows of the same lawn. Example: names give ids [1, 2] and
            // Processing gives [2, 3], so the result is [2]. With no name filter, this step
            // returns [2, 3] unchanged.
            if (processing)
                result = Intersect(result, GetLawnIdsByDetailStatus(LawnDetailStatus.Processing));
            if (reviewing)
                result = Intersect(result, GetLawnIdsByDetailStatus(LawnDetailStatus.Reviewing));
            return result;
        }

        private List<double> GetLawnIdsByDetailStatus(LawnDetailStatus status)
        {
            return Query<LawnDetail>().Where(p => p.LawnDetailStatus == status)
                .Select(p => p.LawnId).Distinct().ToList<double>().ToList();
        }

        /// <summary>
        /// A null first list means no earlier constraint, so the second list is returned as it is;
        /// otherwise only ids found in both lists remain. The second list always comes from
        /// GetLawnIdsByDetailStatus, which builds it with ToList.
        /// </summary>
        private static List<double> Intersect(List<double> a, List<double> b)
        {
            return a == null ? b : a.Intersect(b).ToList();
        }

        /// <summary>
        /// 草坪异常汇总列：待处理数、待复判数、订单总数量、织距、行距、草丝颜色、机台、产品名称、草丝型号
        /// </summary>
        private class LawnSummaryData
        {
            /// <summary>
            /// The number of the lawn's detail rows whose status is Processing, followed by the
            /// number whose status is Reviewing.
            /// </summary>
            public int ProcessingNum;
            public int ReviewingNum;
            /// <summary>
            /// Each *All string holds the distinct non-empty values from the lawn's details or
            /// their items, joined with commas.
            /// </summary>
            public string StitchRateAll;
            public string GaugeAll;
            public string ColorAll;
            public string MachineNameAll;
            public string ItemNameAll;
            public string SilkModelAll;
        }

        /// <summary>
        /// Loads all details of the given lawns, then the items those details reference, then
        /// groups the details by LawnId to build one summary per lawn. A lawn with no detail row
        /// gets no dictionary entry.
        /// </summary>
        private Dictionary<double, LawnSummaryData> GetLawnSummaries(List<double> lawnIds)
        {
            var result = new Dictionary<double, LawnSummaryData>();
            // An empty id list returns an empty dictionary before any query runs.
            if (lawnIds.Count == 0) return result;
            var details = lawnIds.SplitContains(ids =>
                Query<LawnDetail>().Where(p => ids.Contains(p.LawnId)).ToList(new EagerLoadOptions().LoadWithViewProperty()));
            // Details without an ItemId are skipped, and duplicate item ids are removed before the
            // item lookup.
            var itemIds = details.Where(p => p.ItemId.HasValue).Select(p => p.ItemId.Value).Distinct().ToList();
            var items = itemIds.SplitContains(ids => Query<CYVIVO.Items.Item>().Where(p => ids.Contains(p.Id)).ToList())
                .ToDictionary(p => p.Id);
            // Drops null and empty strings, removes duplicates and joins the rest with commas. For
            // example, A, null, B, A gives "A,B", and input with no non-empty values gives an
            // empty string.
            Func<IEnumerable<string>, string> join = v => string.Join(",", v.Where(s => !string.IsNullOrEmpty(s)).Distinct());
            foreach (var g in details.GroupBy(p => p.LawnId))
            {
                // Only details whose item was found contribute stitch rate, gauge and color.
                // Machine, item name and silk model are read from the detail rows themselves, so
                // they also cover details with no item.
                var dtlItems = g.Where(p => p.ItemId.HasValue && items.ContainsKey(p.ItemId.Value)).Select(p => items[p.ItemId.Value]).ToList();
                result[g.Key] = new LawnSummaryData
                {
                    ProcessingNum = g.Count(p => p.LawnDetailStatus == LawnDetailStatus.Processing),
                    ReviewingNum = g.Count(p => p.LawnDetailStatus == LawnDetailStatus.Reviewing),
                    StitchRateAll = join(dtlItems.Select(p => p.StitchRate)),
                    GaugeAll = join(dtlItems.Select(p => p.Gauge)),
                    ColorAll = join(dtlItems.Select(p => p.Color)),
                    MachineNameAll = join(g.Select(p => p.MachineName)),
                    ItemNameAll = join(g.Select(p => p.ItemName)),
                    SilkModelAll = join(g.Select(p => p.SilkModel)),
                };
            }
            return result;
        }

        private void FillLawnSummary(EntityList<Lawn> list)
        {
            var summaries = GetLawnSummaries(list.Select(p => p.Id).ToList());
            foreach (var lawn in list)
            {
                // OrderNum is set before the summary lookup, so lawns without details still get
                // it. It is null when the lawn has no ProductionNote.
                lawn.OrderNum = lawn.ProductionNote?.Qty;
                // Lawns missing from the summaries keep whatever values their summary properties
                // already had.
                if (!summaries.TryGetValue(lawn.Id, out var s)) continue;
                lawn.ProcessingNum = s.ProcessingNum;
                lawn.ReviewingNum = s.ReviewingNum;
                lawn.StitchRateAll = s.StitchRateAll;
                lawn.GaugeAll = s.GaugeAll;
                lawn.ColorAll = s.ColorAll;
                lawn.MachineNameAll = s.MachineNameAll;
                lawn.ItemNameAll = s.ItemNameAll;
                lawn.SilkModelAll = s.SilkModelAll;
            }
        }

        private void FillLawnAllSummary(EntityList<LawnAll> list)
        {
            // The same fill as FillLawnSummary, written again for LawnAll because the two entity
            // types are handled separately.
            var summaries = GetLawnSummaries(list.Select(p => p.Id).ToList());
            foreach (var lawn in list)
            {
                lawn.OrderNum = lawn.ProductionNote?.Qty;
                if (!summaries.TryGetValue(lawn.Id, out var s)) continue;
                lawn.ProcessingNum = s.ProcessingNum;
                lawn.ReviewingNum = s.ReviewingNum;
                lawn.StitchRateAll = s.StitchRateAll;
                lawn.GaugeAll = s.GaugeAll;
                lawn.ColorAll = s.ColorAll;
                lawn.MachineNameAll = s.MachineNameAll;
                lawn.ItemNameAll = s.ItemNameAll;
                lawn.SilkModelAll = s.SilkModelAll;
            }
        }
    }
}
