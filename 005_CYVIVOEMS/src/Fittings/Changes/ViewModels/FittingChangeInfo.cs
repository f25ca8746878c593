/*
 * Pairs a FittingChange result in data with a text error message in errMsg.
 */
using System;

namespace CYVIVO.EMS.Fittings.Changes.ViewModels
{
    /// <summary>
    /// 配件调换信息(原位更换)
    /// </summary>
    [Serializable]
    public class FittingChangeInfo
    {
        public FittingChange data { get; set; }
        public String errMsg { get; set; }
    }
}
