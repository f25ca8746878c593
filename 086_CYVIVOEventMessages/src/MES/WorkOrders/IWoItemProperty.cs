using System;
using System.Collections.Generic;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.MES.WorkOrders
{
    /// <summary>
    /// 工单物料扩展属性查询
    /// </summary>
    [Service(FallbackType = typeof(CYVIVO.MES.WorkOrders.WoItemPropertyController))]
    public interface IWoItemProperty
    {
        /// <summary>
        /// 按工单号获取工单的物料扩展属性
        /// </summary>
        /// <param name="woNos">工单号</param>
        List<WoItemPropertyData> GetWoItemPropertyDatas(List<string> woNos);
    }

    /// <summary>
    /// 工单的物料扩展属性
    /// </summary>
    [Serializable]
    public class WoItemPropertyData
    {
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public List<ItemPropertyData> ItemPropertyDatas { get; set; } = new List<ItemPropertyData>();
    }
}
