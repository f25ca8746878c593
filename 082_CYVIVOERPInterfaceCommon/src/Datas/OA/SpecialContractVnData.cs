using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Special contract form for the VN flow. It carries header fields plus requirement lines in
    /// DetailList. DeleteFlag is a string, not a bool.
    /// </summary>
    [Serializable]
    public class SpecialContractVnData
    {
        /// <summary>
        /// OA流程单号
        /// </summary>
        public string ContractId { get; set; }

        /// <summary>
        /// 制表人
        /// </summary>
        public string Tabulator { get; set; }

        /// <summary>
        /// 制表日期
        /// </summary>
        public DateTime OriginationDate { get; set; }
        /// <summary>
        /// 生产地点
        /// </summary>
        public string ProductionLocation { get; set; }
        /// <summary>
        /// 生产大区
        /// </summary>
        public string ProductionArea { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 客户大区
        /// </summary>
        public string CustomerArea { get; set; }
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }
        /// <summary>
        /// 业务员
        /// </summary>
        public string BusinessEmp { get; set; }
        /// <summary>
        /// 业务助理
        /// </summary>
        public string Assistant { get; set; }
        /// <summary>
        /// 产品种类
        /// </summary>
        public string ProductType { get; set; }
        /// <summary>
        /// 产品型号
        /// </summary>
        public string ProductModel { get; set; }
        /// <summary>
        /// 针总
        /// </summary>
        public string ZhenSum { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// 支架 1是 0否
        /// </summary>
        public bool IsStand { get; set; }
        /// <summary>
        /// 研发反馈
        /// </summary>
        public string RdFeedback { get; set; }
        /// <summary>
        /// 计划备注
        /// </summary>
        public string PlanComments { get; set; }

        /// <summary>
        /// 删除标识
        /// </summary>
        public string DeleteFlag { get; set; }

        /// <summary>
        /// Requirement lines. The list is initialised empty, so it is non-null by default.
        /// </summary>
        public List<SpContDetailData> DetailList { get; set; } = new List<SpContDetailData>();
    }

    /// <summary>
    /// One requirement line. XuHao gives the display order.
    /// </summary>
    [Serializable]
    public class SpContDetailData
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int XuHao { get; set; }
        /// <summary>
        /// 组别
        /// </summary>
        public string GroupType { get; set; }

        /// <summary>
        /// 区分
        /// </summary>
        public string QuFeng { get; set; }
        /// <summary>
        /// 项目
        /// </summary>
        public string XiangMu { get; set; }
        /// <summary>
        /// 要求
        /// </summary>
        public string YaoQiu { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
