/*
 * Pairs an integer state with an OA process number, the same shape as EquipChangeData.
 */
using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{

    [Serializable]
    public class FixedAssetsApplyData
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
