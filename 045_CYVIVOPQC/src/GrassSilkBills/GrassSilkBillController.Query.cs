/*
 * Searches grass silk inbound patrol inspection bills from a criteria object, as part of
 * GrassSilkBillController.
 */
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;

namespace CYVIVO.PQC.GrassSilkBills
{
    public partial class GrassSilkBillController
    {
        /// <summary>
        /// 草丝入库巡检查询：各条件有值时才过滤，文本模糊匹配
        /// </summary>
        public virtual EntityList<GrassSilkBill> QueryData(GrassSilkBillCriteria criteria)
        {
            // Each WhereIf applies only when its criteria field has a value. Text fields are fuzzy
            // substring matches, and ids and enums match exactly. Either creation date bound can
            // be set alone, and both are inclusive.
            var data = this.Query<GrassSilkBill>()
                .WhereIf(!criteria.Label.IsNullOrEmpty(), p => p.Label.Contains(criteria.Label.ToFuzzyQuery()))
                .WhereIf(!criteria.ContractNo.IsNullOrEmpty(), p => p.ContractNo.Contains(criteria.ContractNo.ToFuzzyQuery()))
                .WhereIf(!criteria.ProductionNoteNo.IsNullOrEmpty(), p => p.ProductionNoteNo.Contains(criteria.ProductionNoteNo.ToFuzzyQuery()))
                .WhereIf(criteria.WipResourceId.HasValue, p => p.WipResourceId == criteria.WipResourceId)
                .WhereIf(criteria.ItemId.HasValue, p => p.ItemId == criteria.ItemId)
                .WhereIf(criteria.InspectionResult.HasValue, p => p.InspectionResult == criteria.InspectionResult)
                .WhereIf(criteria.InspectionId.HasValue, p => p.InspectionId == criteria.InspectionId)
                .WhereIf(criteria.BusinessType.HasValue, p => p.BusinessType == criteria.BusinessType)
                .WhereIf(criteria.InspectionStatus.HasValue, p => p.InspectionStatus == criteria.InspectionStatus)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue, p => p.CreateDate >= criteria.CreateDate.BeginValue)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue, p => p.CreateDate <= criteria.CreateDate.EndValue)
                .WhereIf(!criteria.SilkColor.IsNullOrEmpty(), p => p.SilkColor.Contains(criteria.SilkColor.ToFuzzyQuery()))
                .WhereIf(!criteria.ItemName.IsNullOrEmpty(), p => p.ItemName.Contains(criteria.ItemName.ToFuzzyQuery()))
                .WhereIf(criteria.ProcessId.HasValue, p => p.ProcessId == criteria.ProcessId)
                .WhereIf(!criteria.BatchNo.IsNullOrEmpty(), p => p.BatchNo.Contains(criteria.BatchNo.ToFuzzyQuery()));
            // Results come newest first, paged by the criteria's PagingInfo, with view properties
            // loaded eagerly.
            return data.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
