/*
 * Builds a paged query for adhesive report sequences. It adds one Where condition for each
 * criteria field that has a value, then applies the caller's ordering, paging and eager-load
 * options. A criteria object with no field set adds no conditions.
 */
namespace CYVIVO.MES.AdhesiveReportSeqs
{
    using Domain;

    public partial class AdhesiveReportSeqController
    {
        /// <summary>
        /// 按查询条件分页查询背胶报工序列
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<AdhesiveReportSeq> GetAdhesiveReportSeqs(AdhesiveReportSeqCriteria criteria)
        {
            var query = Query<AdhesiveReportSeq>();
            if (criteria.ProductionNoteId.HasValue)
            {
                query.Where(p => p.ProductionNoteId == criteria.ProductionNoteId.Value);
            }
            // The volume number and contract number filters match substrings through Contains,
            // while the ids and the state must match exactly.
            if (criteria.ReportVolumeNo.IsNotEmpty())
            {
                query.Where(p => p.ReportVolumeNo.Contains(criteria.ReportVolumeNo));
            }
            if (criteria.ReportState.HasValue)
            {
                query.Where(p => p.ReportState == criteria.ReportState.Value);
            }
            if (criteria.ContractNo.IsNotEmpty())
            {
                // Contract number is not stored on the sequence itself; it is reached through the
                // ProductionNote reference.
                query.Where(p => p.ProductionNote.ContractNo.Contains(criteria.ContractNo));
            }
            if (criteria.MachineId.HasValue)
            {
                query.Where(p => p.MachineId == criteria.MachineId.Value);
            }
            // Both date ranges include their ends and may be open on one side. A range with
            // neither value adds nothing.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            if (criteria.UpdateDate != null)
            {
                if (criteria.UpdateDate.BeginValue.HasValue) query.Where(p => p.UpdateDate >= criteria.UpdateDate.BeginValue);
                if (criteria.UpdateDate.EndValue.HasValue) query.Where(p => p.UpdateDate <= criteria.UpdateDate.EndValue);
            }
            // Ordering is applied before paging, so each page follows criteria.OrderInfoList.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
