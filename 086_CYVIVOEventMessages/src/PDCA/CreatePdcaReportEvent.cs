using System;
using System.Collections.Generic;
using CYVIVO.Core.Inspections;

namespace CYVIVO.EventMessages.PDCA
{
    /// <summary>
    /// 生成PDCA改善报告的事件数据（检验不合格时由检验单据发出）
    /// </summary>
    [Serializable]
    public class CreatePdcaReportEvent
    {
        /// <summary>
        /// 检验单据Id
        /// </summary>
        public double? BillId { get; set; }

        /// <summary>
        /// 检验单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 检验类型（为空表示非检验来源）
        /// </summary>
        public InspectionType? InspectionType { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo { get; set; }

        /// <summary>
        /// 批次数量
        /// </summary>
        public decimal? BatchQty { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// 质量分类Id
        /// </summary>
        public double? QualityCategoryId { get; set; }

        /// <summary>
        /// 缺陷Id（等级最高的缺陷）
        /// </summary>
        public double? DefectId { get; set; }

        /// <summary>
        /// 缺陷等级
        /// </summary>
        public string DefectLevel { get; set; }

        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        public double? SupplierId { get; set; }

        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 车间Id
        /// </summary>
        public double? WorkShopId { get; set; }

        /// <summary>
        /// 产线Id
        /// </summary>
        public double? LineId { get; set; }

        /// <summary>
        /// 班组Id
        /// </summary>
        public double? WorkGroupId { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 厂区Id
        /// </summary>
        public double? FactoryId { get; set; }

        /// <summary>
        /// 缺陷列表
        /// </summary>
        public List<DefectInfo> DefectInfoList { get; set; }
    }

    /// <summary>
    /// PDCA改善报告中的一个缺陷
    /// </summary>
    [Serializable]
    public class DefectInfo
    {
        /// <summary>
        /// 缺陷Id
        /// </summary>
        public double DefectId { get; set; }

        /// <summary>
        /// 缺陷等级
        /// </summary>
        public string DefectLevel { get; set; }

        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription { get; set; }

        /// <summary>
        /// 质量类型
        /// </summary>
        public string QualityType { get; set; }
    }

    /// <summary>
    /// 生成PDCA改善报告的服务（由PDCA模块实现并登记）
    /// </summary>
    public interface ICreatePdcaReportEvent
    {
        /// <summary>
        /// 按事件数据生成改善报告
        /// </summary>
        void GeneratePdcaReport(CreatePdcaReportEvent reportEvent);
    }
}
