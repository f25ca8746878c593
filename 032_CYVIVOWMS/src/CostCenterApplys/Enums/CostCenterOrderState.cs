using System.ComponentModel.DataAnnotations.Schema;
using System.ServiceModel;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System.Runtime.Serialization.Json;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;
using Microsoft.Extensions.Logging;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CYVIVO.Resources;



namespace CYVIVO.WMS.CostCenterApplys.Enums
{
    /// <summary>
    /// 成本中心订单状态
    /// </summary>
    public enum CostCenterOrderState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Created = 10,

        /// <summary>
        /// 审核
        /// </summary>
        [Label("审核")]
        Aduited = 20,

        /// <summary>
        /// 部分分配
        /// </summary>
        [Label("部分分配")]
        PartAllot = 30,

        /// <summary>
        /// 分配
        /// </summary>
        [Label("分配")]
        Allot = 40,

        /// <summary>
        /// 部分拣货
        /// </summary>
        [Label("部分拣货")]
        PartPicking = 50,

        /// <summary>
        /// 拣货
        /// </summary>
        [Label("拣货")]
        Picking = 60,

        /// <summary>
        /// 部分发货
        /// </summary>
        [Label("部分发货")]
        PartDelivery = 70,

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        Finished = 80,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 90,
        Status1 = Created
    }
}
