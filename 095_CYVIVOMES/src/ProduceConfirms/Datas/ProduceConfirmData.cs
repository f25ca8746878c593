using System;
using System.Collections.Generic;

namespace CYVIVO.MES.ProduceConfirms.Datas
{
    /// <summary>
    /// 生产确认检索查询出来的数据
    /// </summary>
    [Serializable()]
    public class ProduceConfirmData
    {
        /// <summary>
        /// All paging fields are nullable, so a result can come back without paging information.
        /// </summary>
        public int? PageNumber { get; set; }
         public int? PageSize { get; set; }
        public int? TotalCount { get; set; }
        /// <summary>
        /// The list is get-only and starts empty, so it is never null. Callers add items to it
        /// rather than replacing it.
        /// </summary>
        public List<ProduceConfirmItem> DataInfos { get; } = new List<ProduceConfirmItem> { };
    }
    /// <summary>
    /// One confirmation record in the result, with display-ready strings next to the raw ids and
    /// dates.
    /// </summary>
    [Serializable()]
    public class ProduceConfirmItem
    {
        /// <summary>
        /// 生产确认id
        /// </summary>
        public double ID { get; set; }
        /// <summary>
        /// 生产确认单号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProductionNoteNo { get; set; }
        /// <summary>
        /// 工序
        /// </summary>
        public double ProcessId { get; set; }
        /// <summary>
        /// Display name matching ProcessId. ProcessId is non-nullable here even though the criteria
        /// allow a null process.
        /// </summary>
        public string ProcessName { get; set; }
        /// <summary>
        /// 机台号
        /// </summary>
        public double? MachineId { get; set; }
        /// <summary>
        /// MachineId may be null, and then these display fields may be empty.
        /// </summary>
        public string MachineCode { get; set; }
        public string MachineName { get; set; }
        /// <summary>
        /// 确认数量
        /// </summary>
        public string Qty { get; set; }
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public string CustShortName { get; set; }
        /// <summary>
        /// 确认主体
        /// </summary>
        public string ConfirmEnterprise { get; set; }
        /// <summary>
        /// 确认人
        /// </summary>
        public string ComfirmBy { get; set; }
        /// <summary>
        /// 确认日期
        /// </summary>
        public DateTime? ComfirmDate { get; set; }
        /// <summary>
        /// 确认日期
        /// </summary>
        public string ComfirmDateStr { get; set; }
        /// <summary>
        /// 确认状态
        /// </summary>
        public string ConfirmState { get; set; }
        /// <summary>
        /// 胶水型号
        /// </summary>
        public string GlueModel { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch { get; set; }
        /// <summary>
        /// 彩色母粒
        /// </summary>
        public string ColorMasterBatch { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDateStr { get; set; }
        /// <summary>
        /// 生产确认参数明细集合
        /// </summary>
        public List<ProduceConfirmDtlData> DetailInfos { get; } = new List<ProduceConfirmDtlData> { };
    }

    /// <summary>
    /// 生产确认明细
    /// </summary>
    [Serializable()]
    public class ProduceConfirmDtlData
    {
        /// <summary>
        /// 汇总ID
        /// </summary>
        public double DtlId { set; get; }
        /// <summary>
        /// 总汇id
        /// </summary>
        public double ProduceConfirmId { set; get; }
        /// <summary>
        /// 确认项目
        /// </summary>
        public string ConfirmProject { set; get; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Standard { set; get; }
        /// <summary>
        /// 确认类型
        /// </summary>
        public int ConfirmType { set; get; }
        /// <summary>
        /// 确认类型
        /// </summary>
        public string ConfirmTypeStr { set; get; }
        /// <summary>
        /// 确认结果
        /// </summary>
        public string ConfirmResult { set; get; }
        /// <summary>
        /// 确认数值
        /// </summary>
        public decimal? ConfirmValue { set; get; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public int? Whether { set; get; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public string WhetherStr { set; get; }

        /// <summary>
        /// 日期选择
        /// </summary>
        public string DateStr { set; get; }

        /// <summary>
        /// 意见输入
        /// </summary>
        public string Text { set; get; }

        /// <summary>
        /// 无异常
        /// </summary>
        public int? HaveNot { set; get; }

        /// <summary>
        /// 无异常
        /// </summary>
        public string HaveNotStr { set; get; }


        /// <summary>
        /// 温度选择改成式存值存量
        /// </summary>
        public int TemplatureChoice { set; get; }

        /// <summary>
        /// 温度选择改成式存值存量
        /// </summary>
        public string TemplatureChoiceStr { set; get; }

    }
}
