using System;
using CYVIVO.Domain;
using System.Xml.Serialization;

namespace CYVIVO.QMS.QualityExceptions.Lawns.Datas
{
    /// <summary>
    /// zennotia zennotia 质量异常清单 导出 数据
    /// </summary>
    [Serializable]
    [RootEntity]
    public class LawnDetailExportData:DataEntity
    {
        #region 清单信息
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 日报批次号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string NoticeNo { get; set; }
        /// <summary>
        /// 明细日报来源
        /// </summary>
        public string LawmSource { get; set; }
        /// <summary>
        /// 工艺路线名称
        /// </summary>
        public string ProcessName { get; set; }
        /// <summary>
        /// 工艺设备
        /// </summary>
        public string MachineName { get; set; }
        /// <summary>
        /// 后涂胶机
        /// </summary>
        public string BackGlueMachineName { get; set; }
        /// <summary>
        /// 物料类型
        /// </summary>
        public string GrassVolumeType { get; set; }
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 物料描述
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 绒色
        /// </summary>
        public string ColorAll { get; set; }
        /// <summary>
        /// 订单数量kg-日报制程工单数量
        /// </summary>
        public decimal? OrderNum { get; set; }
        /// <summary>
        /// 针位-日报 drr 针位
        /// </summary>
        public string StitchRateAll { get; set; }
        /// <summary>
        /// 针距-日报 drr 针距
        /// </summary>
        public string GaugeAll { get; set; }
        /// <summary>
        /// 绒泡出纱批次
        /// </summary>
        public string VolumeNoSortie { get; set; }
        /// <summary>
        /// 绒泡出纱重量
        /// </summary>
        public decimal? VolumeQty { get; set; }
        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription { get; set; }
        /// <summary>
        /// 缺陷代码
        /// </summary>
        public string JoinDefectCodes { get; set; }
        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        public string JoinDefectCodeDescriptions { get; set; }
        /// <summary>
        /// 缺陷分类
        /// </summary>
        public string JoinCategoryDesc { get; set; }
        /// <summary>
        /// 处理方式
        /// </summary>
        public string SolutionType { get; set; }
        /// <summary>
        /// 返工指令
        /// </summary>
        public string SpecificPlanDes { get; set; }
        /// <summary>
        /// 责任人
        /// </summary>
        public string JoinResponsible { get; set; }
        /// <summary>
        /// 处理时间
        /// </summary>
        public DateTime? ProcessingDate { get; set; }
        /// <summary>
        /// 返工后复判
        /// </summary>
        public string ReInspectionResult { get; set; }
        /// <summary>
        /// 返工后复判人
        /// </summary>
        public string ReInspectionName { get; set; }
  
        /// <summary>
        /// 创建人
        /// </summary>
        public string DetailCreateByName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? DetailCreateDate { get; set; }
        /// <summary>
        /// 更新人
        /// </summary>
        public string DetailUpdateByName { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? DetailUpdateDate { get; set; }
        /// <summary>
        /// Remark of the detail row. Like the other Detail-prefixed fields, it holds data from the
        /// detail, not from the parent list.
        /// </summary>
        public string DetailRemark { get; set; }
        #endregion 清单信息
        /// <summary>
        /// 是否放卷
        /// </summary>
        public bool IsUnwind { get; set; }
        /// <summary>
        /// 工厂
        /// </summary>
        public string FactoryName { get; set; }
        /// <summary>
        ///组合版床号集合
        /// </summary>
        public string SilkModelAll { get; set; }
    }
}
