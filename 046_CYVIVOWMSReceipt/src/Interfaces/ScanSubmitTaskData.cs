using System.Collections.Generic;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 扫描提交上架任务数据
    /// </summary>
    public class ScanSubmitTaskData : SubmitTaskData
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 实际目标LPN
        /// </summary>
        public string ActualToLpn { get; set; }

        /// <summary>
        /// 扫描的标签
        /// </summary>
        public List<string> ScanLabels { get; set; } = new List<string>();

        /// <summary>
        /// 最顶层标签与最底层序列号的关系
        /// </summary>
        public List<ScanSnRelationData> SnRelation { get; set; } = new List<ScanSnRelationData>();
    }

    /// <summary>
    /// 最顶层标签及其最底层序列号
    /// </summary>
    public class ScanSnRelationData
    {
        /// <summary>
        /// 最顶层标签
        /// </summary>
        public string TopSn { get; set; }

        /// <summary>
        /// 最底层序列号
        /// </summary>
        public List<string> RIDs { get; set; } = new List<string>();
    }
}
