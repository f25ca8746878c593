/*
 * Serializable data holders for chart output. ParetoChartViewModel carries five separate series
 * lists: four of ParetoField rows, named for S, O, D and failures, plus one of ApGridField rows. A
 * ParetoField row pairs a name with a count, a cumulative number, a right-axis value and a
 * percentage kept as a string. An ApGridField row pairs a name with high, medium and low counts.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Standards.ApStandards;
using System;
using System.Collections.Generic;

namespace CYVIVO.FMEA.RiskAnalysis
{
    [Serializable]
    public  class ParetoChartViewModel
    {
        /// <summary>
        /// Every list starts empty rather than null, so callers can Add to a series or send an
        /// unused one without a null check. Assigning null through a setter still clears it.
        /// </summary>
        public ParetoChartViewModel()
        {
            SChartData = new List<ParetoField>();
            OChartData = new List<ParetoField>();
            DChartData=new List<ParetoField>();
            FailureChartData = new List<ParetoField>();
            ApGridData=new List<ApGridField>();
        }
        public List<ParetoField> SChartData { get; set; }
        public List<ParetoField> OChartData { get; set; }
        public List<ParetoField> DChartData { get; set; }
        public List<ParetoField> FailureChartData { get; set; }
        public List<ApGridField> ApGridData { get; set; }
    }
    [Serializable]
    public class ParetoField
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// 累计数量
        /// </summary>
        public double cumnumber { get; set; }
        /// <summary>
        /// 右坐标轴
        /// </summary>
        public double rightField { get; set; }
        /// <summary>
        /// 比例
        /// </summary>
        public string cumpercent { get; set; }
    }
    /// <summary>
    /// The three counts are nullable, so a grid cell can carry no value at all, which is distinct
    /// from a count of zero.
    /// </summary>
    [Serializable]
    public class ApGridField
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 高
        /// </summary>
        public int?  hnum { get; set; }
        /// <summary>
        /// 中
        /// </summary>
        public int? mnum { get; set; }
        /// <summary>
        ///低
        /// </summary>
        public int?  lnum { get; set; }
    }

}
