using System;

namespace CYVIVO.EMS.Fittings.ApiModels
{
    /// <summary>
    /// 配件调换信息(单个物料更换)
    /// </summary>
    [Serializable]
    public class FittingChangeInfo : FittingDismantleInfo
    {
        /// <summary>
        /// 拆下的配件
        /// </summary>
        public FittingRecordInfo OrgFitting { get; set; }
        /// <summary>
        /// 调换后的配件
        /// </summary>
        public FittingRecordInfo NewFitting { get; set; }
    }
}
