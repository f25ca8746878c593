using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 提交手工拣货数据
    /// </summary>
    public class SubmitMunualPickData
    {
        /// <summary>
        /// 单据ID
        /// </summary>
        public double BillId { get; set; }
        /// <summary>
        /// 需求请求ID
        /// </summary>
        public double RequirementId { get; set; }
        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickingQty { get; set; }
        /// <summary>
        /// 库存
        /// </summary>
        public List<SubmitOnhandData> Onhands { get; set; } = new List<SubmitOnhandData>();
        /// <summary>
        /// SN
        /// </summary>
        public List<SubmitScanLabelData> Sns { get; set; } = new List<SubmitScanLabelData>();
    }

    /// <summary>
    /// 提交库存拣货数据
    /// </summary>
    public class SubmitOnhandData
    {
        /// <summary>
        /// 库存ID
        /// </summary>
        public double OnhandId { get; set; }
        /// <summary>
        /// 需求请求ID
        /// </summary>
        public double RequirementId { get; set; }
        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickingQty { get; set; }
        /// <summary>
        /// 源储位编码
        /// </summary>
        public string SourceLocCode { get; set; }
        /// <summary>
        /// 源Lpn 
        /// </summary>
        public string SourceLpn { get; set; }
        /// <summary>
        /// 目标储位编码
        /// </summary>
        public string TargetLocCode { get; set; }
        /// <summary>
        /// 目标Lpn
        /// </summary>
        public string TargetLpn { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }
    }

    /// <summary>
    /// 提交手工拣货SN数据
    /// </summary>
    public class SubmitScanLabelData
    {
        /// <summary>
        /// 需求请求ID
        /// </summary>
        public double RequirementId { get; set; }
        /// <summary>
        /// 条码扫描单号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 扫描条码
        /// </summary>
        public string ScanNo { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
