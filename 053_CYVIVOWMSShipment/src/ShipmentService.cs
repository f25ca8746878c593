/*
 * Forwards a list of label numbers to a packing-label service resolved at call time, returning its
 * entity list unchanged.
 */
using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运服务
    /// </summary>
    public class ShipmentService : DomainService
    {
        /// <summary>
        /// 按标签号获取包装标签
        /// </summary>
        public virtual EntityList<PackingLabelEx> GetPackingLabelEx(List<string> noList)
        {
            // The service is resolved on each call, not cached; noList passes through unchecked.
            return AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(noList);
        }
    }
}
