/*
 * Answers two glue patrol inspection searches. GetList filters bill headers directly. When any
 * detail-level field is given, it first collects the ids of bills that own a matching detail and
 * narrows the header query to them. GetDtlVMs filters a flat view of inspected details. Both page
 * through criteria.PagingInfo, sort newest first and load view properties.
 */
using System.Linq;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;
using CYVIVO.PQC.PatrolInspBills.Glue.ViewModels;

namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    public partial class GluePatrolInspController
    {
        /// <summary>
        /// 背胶巡检单查询：单头条件直接过滤，明细条件（型号、产品、产线、检验员、草丝）先查出有匹配明细的单据
        /// </summary>
        public virtual EntityList<GluePatrolInsp> GetList(GluePatrolInspCriteria criteria)
        {
            // Header conditions are chained with WhereIf, so each condition is added only when its
            // test is true. A missing CreateDate range adds nothing.
            var query = this.Query<GluePatrolInsp>()
                .WhereIf(!criteria.No.IsNullOrEmpty(), p => p.No.Contains(criteria.No.ToFuzzyQuery()))
                .WhereIf(!criteria.ProductionNoteNo.IsNullOrEmpty(), p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo.ToFuzzyQuery()))
                .WhereIf(!criteria.ContractNo.IsNullOrEmpty(), p => p.ProductionNote.ContractNo.Contains(criteria.ContractNo.ToFuzzyQuery()))
                .WhereIf(!criteria.CustomerName.IsNullOrEmpty(), p => p.ProductionNote.CustShortName.Contains(criteria.CustomerName.ToFuzzyQuery()))
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue, p => p.CreateDate >= criteria.CreateDate.BeginValue)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue, p => p.CreateDate <= criteria.CreateDate.EndValue);

            // Any one of the five detail fields turns on the detail lookup. With none set, the
            // header query runs alone.
            bool byDetail = !criteria.Model.IsNullOrEmpty() || !criteria.ItemName.IsNullOrEmpty() || !criteria.SilkName.IsNullOrEmpty()
                || criteria.LineId.HasValue || criteria.InspectorId.HasValue;
            if (byDetail)
            {
                // The matching details are loaded without paging and reduced to distinct bill ids,
                // so a bill with three matching lines appears once.
                var billIds = this.Query<GluePatrolInspDetail>()
                    .WhereIf(!criteria.Model.IsNullOrEmpty(), p => p.Model.Contains(criteria.Model.ToFuzzyQuery()))
                    .WhereIf(!criteria.ItemName.IsNullOrEmpty(), p => p.Item.Name.Contains(criteria.ItemName.ToFuzzyQuery()))
                    .WhereIf(!criteria.SilkName.IsNullOrEmpty(), p => p.SilkName.Contains(criteria.SilkName.ToFuzzyQuery()))
                    .WhereIf(criteria.LineId.HasValue, p => p.LineId == criteria.LineId)
                    .WhereIf(criteria.InspectorId.HasValue, p => p.InspectorId == criteria.InspectorId)
                    .ToList().Select(p => p.GluePatrolInspId).Distinct().ToList();
                // No matching detail means no bill can qualify, so an empty list is returned
                // without running the header query.
                if (billIds.Count == 0) return new EntityList<GluePatrolInsp>();
                // The id list becomes a Contains filter, so header and detail conditions must both
                // hold for a bill to be returned.
                query.Where(p => billIds.Contains(p.Id));
            }
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 已检背胶巡检明细查询
        /// </summary>
        public virtual EntityList<GluePatrolInspDtlVM> GetDtlVMs(GluePatrolInspDtlVMCriteria criteria)
        {
            // A GluePatrolInspId of 0 or less adds no bill filter, so the search spans inspected
            // details of all bills.
            var query = this.Query<GluePatrolInspDtlVM>()
                .WhereIf(criteria.GluePatrolInspId > 0, p => p.GluePatrolInspId == criteria.GluePatrolInspId)
                .WhereIf(!criteria.ContractNo.IsNullOrEmpty(), p => p.ContractNo.Contains(criteria.ContractNo.ToFuzzyQuery()))
                .WhereIf(!criteria.ProductionNoteNo.IsNullOrEmpty(), p => p.ProductionNoteNo.Contains(criteria.ProductionNoteNo.ToFuzzyQuery()))
                .WhereIf(criteria.MachineId.HasValue, p => p.MachineId == criteria.MachineId.Value)
                .WhereIf(criteria.WorkShift.HasValue, p => p.WorkShift == criteria.WorkShift)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue, p => p.CreateDate >= criteria.CreateDate.BeginValue)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue, p => p.CreateDate <= criteria.CreateDate.EndValue)
                .WhereIf(!criteria.ProductModel.IsNullOrEmpty(), p => p.ProductModel.Contains(criteria.ProductModel.ToFuzzyQuery()))
                .WhereIf(!criteria.VolumeNoSortie.IsNullOrEmpty(), p => p.VolumeNoSortie.Contains(criteria.VolumeNoSortie.ToFuzzyQuery()));
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
