using System;
using System.Collections.Generic;
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 质检单明细Api模型
    /// </summary>
    [Serializable]
    public class InspBillDetailInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 检验项目名称
        /// </summary>
        public string InspectItemName { get; set; }

        /// <summary>
        /// 技术要求
        /// </summary>
        public string TechnicalRequirements { get; set; }

        /// <summary>
        /// 抽样数量
        /// </summary>
        public decimal SamplingQty { get; set; }

        /// <summary>
        /// 实际抽样数量
        /// </summary>
        public decimal RecordedSamplQty { get; set; }

        /// <summary>
        /// 不良品数量
        /// </summary>
        public decimal? DefectQty { get; set; }

        /// <summary>
        /// 抽样水平
        /// </summary>
        public string Stringency { get; set; }

        /// <summary>
        /// AQL
        /// </summary>
        public decimal? Aql { get; set; }

        /// <summary>
        /// Ac
        /// </summary>
        public decimal? Ac { get; set; }

        /// <summary>
        /// Re
        /// </summary>
        public decimal? Re { get; set; }

        /// <summary>
        /// 比较类型(限下限)
        /// </summary>
        public string LimitLowCompare { get; set; }

        /// <summary>
        /// 下限值
        /// </summary>
        public decimal? LimitLow { get; set; }

        /// <summary>
        /// 比较类型(限上限)
        /// </summary>
        public string LimitMaxCompare { get; set; }

        /// <summary>
        /// 上限值
        /// </summary>
        public decimal? LimitMax { get; set; }

        /// <summary>
        /// 检验分类
        /// </summary>
        public CheckTag CheckTag { get; set; }

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult { get; set; }

        /// <summary>
        /// 不良项id列表
        /// </summary>
        public List<double> DefectIdList { get; set; }

        /// <summary>
        /// 不良地点编码列表
        /// </summary>
        public List<string> DefectCodeList { get; set; }

        /// <summary>
        /// 不良地点描述列表
        /// </summary>
        public List<string> DefectCodeDescriptionList { get; set; }
        
        /// <summary>
        /// 检验值
        /// </summary>
        public List<CheckValueInfo> ValueList { get; set; }

        /// <summary>
        /// 检验依据
        /// </summary>
        public string InspectionBasis { get; set; }

        /// <summary>
        /// 工艺id
        /// </summary>
        public double? ProcessId { get; set; }

        /// <summary>
        /// 工艺名称
        /// </summary>
        public string ProcessName { get; set; }
    }
}
