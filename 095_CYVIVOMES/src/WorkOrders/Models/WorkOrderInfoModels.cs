using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.WorkOrders.Models
{
    /// <summary>
    /// 工单信息DTO
    /// </summary>
    [Serializable]
    public class WorkOrderInfoDto
    {
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal PlanQty { get; set; }

        /// <summary>
        /// 完成数量
        /// </summary>
        public decimal FinishQty { get; set; }

        /// <summary>
        /// 计划开始日期
        /// </summary>
        public DateTime PlanBeginDate { get; set; }

        /// <summary>
        /// 计划结束日期
        /// </summary>
        public DateTime PlanEndDate { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 资源编码
        /// </summary>
        public string ResourceCode { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// 发布日期
        /// </summary>
        public DateTime? ReleaseDate { get; set; }

        /// <summary>
        /// 制造日期
        /// </summary>
        public string ManufactureDate { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 电器型号
        /// </summary>
        public string UdiModel { get; set; }

        /// <summary>
        /// 产品族名称
        /// </summary>
        public string ProductFamilyName { get; set; }
    }

    /// <summary>
    /// 工单信息PageResult
    /// </summary>
    [Serializable]
    public class WorkOrderInfoPageResult
    {
        /// <summary>
        /// 总条数
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// 分页大小
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 实体集合
        /// </summary>
        public List<WorkOrderInfoDto> Data { get; set; }

        /// <summary>
        /// 工单信息PageResult 构造函数
        /// </summary>
        public WorkOrderInfoPageResult()
        {
            // Data starts as an empty list, so a result with zero rows serializes as an empty
            // collection and callers can add items without a null check.
            Data = new List<WorkOrderInfoDto>() { };
        }
    }
}
