using System;
using System.Collections.Generic;

namespace CYVIVO.LES.Interfaces.Datas
{
    /// <summary>
    /// 工单挪料数据
    /// </summary>
    [Serializable]
    public class MoveSnData
    {
        /// <summary>
        /// 目标工单Id
        /// </summary>
        public double TargetWoId { get; set; }
        /// <summary>
        /// 挪料标签
        /// </summary>
        public List<ReturnSnData> ReturnSnDatas { get; set; } = new List<ReturnSnData>();
    }
}
