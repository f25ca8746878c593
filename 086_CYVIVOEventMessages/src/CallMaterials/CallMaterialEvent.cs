using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.CallMaterials
{
    /// <summary>
    /// 叫料事件：叫料单取消（Operation 0）或设置优先级（Operation 10）时发布，WMS据此更新对应发运单
    /// </summary>
    [Serializable]
    public class CallMaterialEvent
    {
        /// <summary>叫料单号（发运单的来源单号）</summary>
        public string BillNo { get; set; }

        /// <summary>操作：0 取消叫料，10 设置优先级</summary>
        public int Operation { get; set; }

        /// <summary>优先级</summary>
        public int Priority { get; set; }
    }

    /// <summary>
    /// 装箱扫描取得的领料标签：所属叫料单号及标签Id
    /// </summary>
    [Serializable]
    public class PacingLabelEvent
    {
        /// <summary>叫料单号</summary>
        public string BillNo { get; set; }

        /// <summary>包装标签Id</summary>
        public List<double> SnIdList { get; set; } = new List<double>();
    }

    /// <summary>
    /// 叫料服务：按包装标签取领料信息
    /// </summary>
    public interface ICallMaterial
    {
        /// <summary>
        /// 按包装标签号取叫料单号及标签Id；标签无序列号或无对应发运单时为空
        /// </summary>
        PacingLabelEvent GetPackingLabel(string labelNo);
    }
}
