using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.EMS.Repairs.Norms.ViewModels
{
    /// <summary>
    /// 维修技术评分以及评分期间发生的辅料费用结算创建参数
    /// </summary>
    [Serializable]
    public class FixScoreCommandInput
    {
        /// <summary>
        /// 评分单
        /// </summary>
        public FixScoreViewModel FixScoreViewModel { get; set; }
        /// <summary>
        /// 维修规范明细
        /// </summary>
        public EntityList<RepairNormScore> RepairActionScoreList { get; set; }
    }
}
