/*
 * Serializable pair of string values, LabelNo and SuggLoc, with no logic.
 */
using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 外发入WMS-传感任务实体
    /// </summary>
    [Serializable]
    public class StandardCollectSuggLoc
    {
        public string LabelNo { get; set; }

        public string SuggLoc { get; set; }
    }
}
