/*
 * Returns which of the given serial numbers already appear as UseSn on a serial-managed
 * ProductionTrace, each listed once; null or empty input returns an empty list without a query.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrderController
    {
        /// <summary>
        /// 取已被其他产品使用的赠送包装体序列号：在生产追溯中已作为序列号管理的用料序列号记下的那些
        /// </summary>
        public virtual List<string> GetUsedGiftPackChildSns(List<string> sns)
        {
            if (sns == null || sns.Count == 0) return new List<string>();
            return Query<ProductionTrace>().Where(p => p.IsSnManage && sns.Contains(p.UseSn)).ToList()
                .Select(p => p.UseSn).Distinct().ToList();
        }
    }
}
