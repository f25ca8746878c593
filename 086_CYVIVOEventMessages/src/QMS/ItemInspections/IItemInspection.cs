using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.ItemInspections
{
    /// <summary>
    /// 物料检验标准接口
    /// </summary>
    [Service(FallbackType = typeof(DefaultItemInspection))]
    public interface IItemInspection
    {
        /// <summary>
        /// 获取物料检验标准详情
        /// </summary>
        /// <param name="itemInspectionEvent">基础物料检验标准事件消息</param>
        /// <returns></returns>
        List<InspectionStandardDetailInfo> GetItemInspections(ItemInspectionEvent itemInspectionEvent);

        /// <summary>
        /// 获取单个物料检验标准详情
        /// </summary>
        /// <param name="itemInspectionEvent">基础物料检验标准事件消息</param>
        /// <returns></returns>
        InspectionStandardDetailInfo GetItemInspection(ItemInspectionEvent itemInspectionEvent);
    }
}
