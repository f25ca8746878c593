/*
 * Plain serializable copies of a quota and its dated rows, holding ids instead of entity
 * references and no view names.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.ProcessTechs
{
    [Serializable()]
    public class ProcessTechSamInfo
    {
        public double Id { get; set; }
        public int Priority { get; set; }
        public decimal Sam { get; set; }
        public decimal TransferTime { get; set; }
        public double ProcessTechId { get; set; }
        public double? ItemId { get; set; }
        public string ItemExtProp { get; set; }
        public double? WipResourceId { get; set; }
        public string ResourceType { get; set; }
        public bool FixDuration { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add details without a null check.
        /// </summary>
        public List<ProcessTechSamInfoDetail> Details { get; set; } = new List<ProcessTechSamInfoDetail>();
        public string TechParamCategory { get; set; }
    }

    [Serializable()]
    public class ProcessTechSamInfoDetail
    {
        public double ProcessTechSamId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public decimal Sam { get; set; }
    }
}
