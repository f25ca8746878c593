using CYVIVO;
using CYVIVO.MSA.Algorithms;
using CYVIVO.MSA.Algorithms.Linear;
using System;

namespace CYVIVO.MSA.LinearAnalysis.Models
{
    /// <summary>
    /// 图表展示模型
    /// </summary>
    [Serializable]
    public class LinearViewChartModel
    {
        /// <summary>
        /// 观测值
        /// </summary>
        public string ValueData { get; set; }    
        
        /// <summary>
        /// 线性计算
        /// </summary> 
        public DataLinear DataLinear { get; set; }



    }

}
