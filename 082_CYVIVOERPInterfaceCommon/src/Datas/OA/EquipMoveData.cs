using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Approval result for an equipment transfer, keyed by OAID.
    /// </summary>
    [Serializable]
    public class EquipMoveData
    {
        /// <summary>
        /// 状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// OA流程编号
        /// </summary>
        public string OAID { get; set; }
    }
}
