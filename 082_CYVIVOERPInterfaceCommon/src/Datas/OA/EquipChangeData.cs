/*
 * Pairs an integer state with an OA process number for an equipment-change record.
 */
using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    [Serializable]
    public class EquipChangeData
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
