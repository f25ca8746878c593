/*
 * Bundles one repair score record with a loosely typed action list, so any object can be placed in
 * ActionList for display.
 */
using System;


namespace CYVIVO.EMS.Repairs.Norms.ViewModels
{
    [Serializable]
    [RootEntity]
    public class ShowScoreInfo
    {
        /// <summary>
        /// 评分关注列表
        /// </summary>
        public object ActionList { get; set; }
        /// <summary>
        /// 维修评分记录
        /// </summary>
        public RepairScore Score { get; set; }
    }
}
