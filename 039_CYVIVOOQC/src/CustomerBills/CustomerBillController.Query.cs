/*
 * Builds the customer bill search from a criteria object, adding each filter only when its
 * criterion has a value, and returns one page ordered by creation date.
 */
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;

namespace CYVIVO.OQC.CustomerBills
{
    public partial class CustomerBillController
    {
        /// <summary>
        /// 客户单查询：各条件有值时才过滤，文本模糊匹配；合同号、客户取自销售订单
        /// </summary>
        public virtual EntityList<CustomerBill> QueryData(CustomerBillCriteria criteria)
        {
            // WhereIf skips a filter when its condition is false, so empty criteria match all
            // bills. Contract number and customer are matched through the linked SaleOrder. The
            // date bounds are inclusive and can be used alone. The null check on CreateDate keeps
            // an absent range from being read.
            var query = this.Query<CustomerBill>()
                .WhereIf(!criteria.No.IsNullOrEmpty(), p => p.No.Contains(criteria.No.ToFuzzyQuery()))
                .WhereIf(!criteria.ContractNumber.IsNullOrEmpty(), p => p.SaleOrder.Code.Contains(criteria.ContractNumber.ToFuzzyQuery()))
                .WhereIf(criteria.CustomerId.HasValue, p => p.SaleOrder.CustomerId == criteria.CustomerId.Value)
                .WhereIf(!criteria.ModelNo.IsNullOrEmpty(), p => p.ModelNo.Contains(criteria.ModelNo.ToFuzzyQuery()))
                .WhereIf(!criteria.SilkName.IsNullOrEmpty(), p => p.SilkModel.Contains(criteria.SilkName.ToFuzzyQuery()))
                .WhereIf(criteria.ProductionNoteId.HasValue, p => p.ProductionNoteId == criteria.ProductionNoteId)
                .WhereIf(criteria.InspectorId.HasValue, p => p.InspectorId == criteria.InspectorId)
                .WhereIf(criteria.InspectionResult.HasValue, p => p.InspectionResult == criteria.InspectionResult)
                .WhereIf(criteria.InspectionStatus.HasValue, p => p.InspectionStatus == criteria.InspectionStatus)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue, p => p.CreateDate >= criteria.CreateDate.BeginValue)
                .WhereIf(criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue, p => p.CreateDate <= criteria.CreateDate.EndValue);
            // Newest first. PagingInfo selects the page, and view properties are eager-loaded with
            // the results.
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
