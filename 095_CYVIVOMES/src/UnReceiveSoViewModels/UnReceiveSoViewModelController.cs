/*
 * Builds the unreceived material-issue report from the UnReceiveSoViewModel view. It calls Where
 * for each criteria field that holds a value, then orders and pages the result.
 */
using CYVIVO.Domain;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.Util;
using System;
using System.Linq;

namespace CYVIVO.MES.UnReceiveSoViewModels
{
    /// <summary>生产领料未接收报表</summary>
    public class UnReceiveSoViewModelController : DomainController
    {
        /// <summary>获取生产领料未接收报表</summary>
        public virtual EntityList<UnReceiveSoViewModel> GetUnReceiveSoViewModels(UnReceiveSoViewModelCriteria criteria)
        {
            var query = this.Query<UnReceiveSoViewModel>();

            // Text filters are substring matches, and each is skipped when its criteria text is
            // empty.
            if (criteria.Label.IsNotEmpty())
                query.Where(p => p.LabelNo.Contains(criteria.Label));
            if (criteria.WorkOrderNo.IsNotEmpty())
                query.Where(p => p.WorkOrderNo.Contains(criteria.WorkOrderNo));
            if (criteria.ErpWorkOrderNo.IsNotEmpty())
                query.Where(p => p.ErpOrderNo.Contains(criteria.ErpWorkOrderNo));
            // One ItemCode entry matches either the item's code or its name; ProductCode below
            // works the same way.
            if (criteria.ItemCode.IsNotEmpty())
                query.Where(p => p.ItemCode.Contains(criteria.ItemCode) || p.ItemName.Contains(criteria.ItemCode));
            if (criteria.SoNo.IsNotEmpty())
                query.Where(p => p.SoNo.Contains(criteria.SoNo));
            if (criteria.ProductCode.IsNotEmpty())
                query.Where(p => p.ProductCode.Contains(criteria.ProductCode) || p.ProductName.Contains(criteria.ProductCode));
            // Only a positive resource id filters; a null or 0 id leaves all departments in.
            if (criteria.WipResourceId > 0 & criteria.WipResourceId != null)
                query.Where(p => p.WipResourceId == criteria.WipResourceId);
            if (criteria.StockOrderNo.IsNotEmpty())
                query.Where(p => p.StockOrderNo.Contains(criteria.StockOrderNo));
            // Matches the employee in CreateBy, who is the serial row's last updater, by name or
            // by code.
            if (criteria.CreateByName.IsNotEmpty())
                query.Where(p => p.CreateBy.Name.Contains(criteria.CreateByName) || p.CreateBy.Code.Contains(criteria.CreateByName));
            // Both date bounds are inclusive and each applies on its own, so a range with only
            // BeginValue has an open end.
            if (criteria.CreateRange.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateRange.BeginValue);
            if (criteria.CreateRange.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateRange.EndValue);
            // Orders by the criteria's order list, then loads only the page given in PagingInfo,
            // eager-loading view properties.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


    }
}
