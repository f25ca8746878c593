using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.TargetProjects.Models
{
    /// <summary>
    /// 分值参数明细信息
    /// </summary>
    [Serializable]
    public class ScoreParamDetailInfo
    {        
        /// <summary>
        /// 设置项
        /// </summary>
        public string ScoreParamType { get; set; }
        
        /// <summary>
        /// 分值
        /// </summary>
        public decimal Score { get; set; }
        
        /// <summary>
        /// 加减
        /// </summary>
        public PlusMinus PlusMinus { get; set; }
        
        /// <summary>
        /// 枚举类型
        /// </summary>
        public string ScoreEnumType { get; set; }

        /// <summary>
        /// 枚举类型值
        /// </summary>
        public Int32 ScoreEnumValue { get; set; }

        /// <summary>
        /// 分值参数--逻辑外键
        /// </summary>
        public double ScoreParamId { get; set; }
    }

}
