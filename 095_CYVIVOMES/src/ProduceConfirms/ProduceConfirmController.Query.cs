/*
 * Runs the production confirmation queries. One path applies a full criteria object with ordering
 * and paging. The other is a keyword-based list with a matching count. GetProduceConfirms with a
 * keyword and GetProduceConfirmsTotall both build their filter through QueryProduceConfirms, so
 * the paged list and its total use the same conditions. Each filter is added only when its
 * criteria value is set, and unset values leave the query unrestricted.
 */
using CYVIVO.Domain;
using CYVIVO.MES.ProduceConfirms.Enum;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.MES.ProduceConfirms
{
    public partial class ProduceConfirmController
    {
        /// <summary>
        /// 按查询条件分页查询生产确认清单
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<ProduceConfirm> GetProduceConfirms(ProduceConfirmCriteria criteria)
        {
            var query = Query<ProduceConfirm>();
            // Text filters match substrings through the linked ProductionNote, not whole values.
            if (criteria.ProductionNoteNo.IsNotEmpty()) query.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (criteria.ContractNo.IsNotEmpty()) query.Where(p => p.ProductionNote.ContractNo.Contains(criteria.ContractNo));
            if (criteria.ProductBatch.IsNotEmpty()) query.Where(p => p.ProductionNote.ProductBatch.Contains(criteria.ProductBatch));
            if (criteria.ConfirmEnterprise.HasValue) query.Where(p => p.ConfirmEnterprise == criteria.ConfirmEnterprise.Value);
            if (criteria.ConfirmState.HasValue) query.Where(p => p.ConfirmState == criteria.ConfirmState.Value);
            if (criteria.ComfirmById.HasValue) query.Where(p => p.ComfirmById == criteria.ComfirmById.Value);
            // A null date range skips date filtering. Each bound applies alone and inclusively, so
            // a range with only a begin value returns everything from that point on.
            if (criteria.ComfirmDate != null)
            {
                if (criteria.ComfirmDate.BeginValue.HasValue) query.Where(p => p.ComfirmDate >= criteria.ComfirmDate.BeginValue);
                if (criteria.ComfirmDate.EndValue.HasValue) query.Where(p => p.ComfirmDate <= criteria.ComfirmDate.EndValue);
            }
            if (criteria.ProcessId.HasValue) query.Where(p => p.ProcessId == criteria.ProcessId.Value);
            if (criteria.MachineId.HasValue) query.Where(p => p.MachineId == criteria.MachineId.Value);
            if (criteria.CustShortName.IsNotEmpty()) query.Where(p => p.ProductionNote.CustShortName.Contains(criteria.CustShortName));
            if (criteria.WorkOrderId.HasValue) query.Where(p => p.WorkOrderId == criteria.WorkOrderId.Value);
            if (criteria.CutTypeCategory.HasValue) query.Where(p => p.CutTypeCategory == criteria.CutTypeCategory.Value);
            // The sort order comes from the criteria and is applied before paging, so pages follow
            // that order.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
            /// <summary>
        /// 首件三方确认列表：关键字匹配单号、通知单号、合同号、机台；按状态、确认部门过滤，按创建时间倒序分页
        /// </summary>
        public virtual EntityList<ProduceConfirm> GetProduceConfirms(PagingInfo paging, string keyword, int? confirmState, int? confirmEnterprise)
        {
            // Sorted newest first by creation date and paged. View properties load with each row.
            return QueryProduceConfirms(keyword, confirmState, confirmEnterprise)
                .OrderByDescending(p => p.CreateDate)
                .ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 首件三方确认列表的总数（条件同 GetProduceConfirms，不分页）
        /// </summary>
        public virtual int GetProduceConfirmsTotall(string keyword, int? confirmState, int? confirmEnterprise)
        {
            // Counts the same unpaged query, so the total matches what paging walks through.
            return QueryProduceConfirms(keyword, confirmState, confirmEnterprise).Count();
        }

        /// <summary>
        /// Returns the query without running it, so each caller adds its own ordering, paging or
        /// count.
        /// </summary>
        private IEntityQueryer<ProduceConfirm> QueryProduceConfirms(string keyword, int? confirmState, int? confirmEnterprise)
        {
            var query = Query<ProduceConfirm>();
            // One keyword is matched as a substring against the confirmation number, note number,
            // contract number, machine code or machine name, and any one match is enough.
            if (keyword.IsNotEmpty())
                query.Where(p => p.No.Contains(keyword) || p.ProductionNote.No.Contains(keyword)
                    || p.ProductionNote.ContractNo.Contains(keyword) || p.Machine.Code.Contains(keyword) || p.Machine.Name.Contains(keyword));
            if (confirmState.HasValue)
            {
                // The int is cast to the enum as is, with no check that it is a defined state.
                var state = (ProConfirmState)confirmState.Value;
                query.Where(p => p.ConfirmState == state);
            }
            if (confirmEnterprise.HasValue)
            {
                // Same plain cast for the confirming enterprise value.
                var enterprise = (ConfirmEnterpriseEnum)confirmEnterprise.Value;
                query.Where(p => p.ConfirmEnterprise == enterprise);
            }
            return query;
        }
    }
}
