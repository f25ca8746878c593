/*
 * Answers the download-exception report by building one query over the view model from a criteria
 * object. Each criteria field that holds a value adds a condition to the same queryer, so set
 * fields narrow the result together and blank or null ones are skipped. The query is then sorted
 * and read back as one page.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.ViewModels;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 接口查询控制器
    /// </summary>
    public class InterfaceAbnormalController : DomainController
    {
        /// <summary>
        /// 获取下载接口异常数据
        /// </summary>
        public virtual EntityList<DownloadAbnormalViewModel> GetDownloadAbnormalViewModel(DownloadAbnormalViewModelCriteria criteria)
        {
            IEntityQueryer<DownloadAbnormalViewModel> entityQueryer = this.Query<DownloadAbnormalViewModel>();

            // Enum filters cast both sides to int? so the test is a plain nullable integer match.
            if (criteria.InterfaceType.HasValue)
                entityQueryer.Where(p => (int?)p.InterfaceType == (int?)criteria.InterfaceType);

            if (criteria.InterfaceState.HasValue)
                entityQueryer.Where(p => (int?)p.InterfaceState == (int?)criteria.InterfaceState);

            if (!string.IsNullOrEmpty(criteria.InterfaceCode))
                entityQueryer.Where(p => p.InterfaceCode.Contains(criteria.InterfaceCode));

            if (!string.IsNullOrEmpty(criteria.ErpNo))
                entityQueryer.Where(p => p.ErpNo.Contains(criteria.ErpNo));

            if (!string.IsNullOrEmpty(criteria.ItemCode))
                entityQueryer.Where(p => p.ItemCode.Contains(criteria.ItemCode) || p.ItemName.Contains(criteria.ItemCode));

            if (!string.IsNullOrEmpty(criteria.ItemManagerName))
                entityQueryer.Where(p => p.ItemManagerName.Contains(criteria.ItemManagerName));

            // The null check is on the chosen reference, while the match uses its id.
            if (criteria.Warehouse != null)
                entityQueryer.Where(p => p.WarehouseId == criteria.WarehouseId);

            if (criteria.ErpWarehouse != null)
                entityQueryer.Where(p => p.ErpWarehouseId == criteria.ErpWarehouseId);

            if (criteria.OrderType.HasValue)
                entityQueryer.Where(p => (int?)p.OrderType == (int?)criteria.OrderType);

            if (criteria.Transaction != null)
                entityQueryer.Where(p => p.TransactionId == criteria.TransactionId);

            // Both ends of the date range are inclusive and each is optional; with only a begin
            // value set, rows have no upper limit.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue)
                    entityQueryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            }
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.EndValue.HasValue)
                    entityQueryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            }

            // A sort order chosen by the caller wins; with an empty list the most recently updated
            // rows come first.
            if (criteria.OrderInfoList.Count > 0)
                entityQueryer.OrderBy(criteria.OrderInfoList);
            else
                entityQueryer.OrderByDescending(p => p.UpdateDate);

            // Paging info limits the rows fetched, and view properties are loaded along with them.
            return entityQueryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
