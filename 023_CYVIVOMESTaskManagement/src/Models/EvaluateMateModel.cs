/*
 * Serializable data holder pairing an optional default allowed rate with a list of rate strings.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.TaskManagement.Models
{
    /// <summary>
    /// 物料评价模型
    /// </summary>
    [Serializable]
    public class EvaluateMateModel
    {
        public decimal? DefaultAllowRate { get; set; }

        public List<string> PerRateList { get; set; }
    }
}
