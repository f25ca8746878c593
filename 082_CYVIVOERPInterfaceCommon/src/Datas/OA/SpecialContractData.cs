using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Special contract review form. Each review stage has its own opinion, approver and nullable
    /// date, so a null date means that stage has not yet signed off.
    /// </summary>
    [Serializable]
    public class SpecialContractData
    {
        /// <summary>
        /// 审批单号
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
        /// 业务经理
        /// </summary>
        public string BusinessManager { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 业务员
        /// </summary>
        public string BusinessEmp { get; set; }

        /// <summary>
        /// 联络方式
        /// </summary>
        public string ContactMode { get; set; }

        /// <summary>
        /// 产品型号
        /// </summary>
        public string ProductModel { get; set; }
        /// <summary>
        /// 尺寸
        /// </summary>
        public string Size { get; set; }

        /// <summary>
        /// 直条寿颜色
        /// </summary>
        public string StraightColor { get; set; }


        /// <summary>
        /// 直条属情况
        /// </summary>
        public string StraightShape { get; set; }
        /// <summary>
        /// 曲条高度
        /// </summary>
        public string CurvedHeight { get; set; }
        /// <summary>
        /// 底背颜色
        /// </summary>
        public string BottomBack { get; set; }
        /// <summary>
        /// 底厚
        /// </summary>
        public string BottomThickness { get; set; }

        /// <summary>
        /// 手感
        /// </summary>
        public string Feel { get; set; }

        /// <summary>
        /// 其他
        /// </summary>
        public string Other { get; set; }

        /// <summary>
        /// 评审主题
        /// </summary>
        public string ReviewTheme { get; set; }

        /// <summary>
        /// 要求
        /// </summary>
        public string Requirement { get; set; }

        /// <summary>
        /// 计划备注
        /// </summary>
        public string PlanComments { get; set; }

        /// <summary>
        /// 计划审核人
        /// </summary>
        public string PlanApprover { get; set; }

        /// <summary>
        /// 计划审核日期
        /// </summary>
        public DateTime? PlanApproverDate { get; set; }

        /// <summary>
        /// 越南意见
        /// </summary>
        public string VietnameseOpinion { get; set; }

        /// <summary>
        /// 越南审核人
        /// </summary>
        public string VietnameseApprover { get; set; }

        /// <summary>
        /// 越南审核日期
        /// </summary>
        public DateTime? VietnameseDate { get; set; }

        /// <summary>
        /// 质量反馈
        /// </summary>
        public string QualityFeedback { get; set; }

        /// <summary>
        /// 草丝意见
        /// </summary>
        public string QuaFeedbackLawn { get; set; }

        /// <summary>
        /// 质量审批人
        /// </summary>
        public string QualityApprover { get; set; }

        /// <summary>
        /// 质量审批日期
        /// </summary>
        public DateTime? QualityDate { get; set; }

        /// <summary>
        /// 工艺意见
        /// </summary>
        public string ProcessOpinions { get; set; }
        /// <summary>
        /// 草丝意见
        /// </summary>
        public string ProcessOpinLawn { get; set; }
        /// <summary>
        /// 工艺审批人
        /// </summary>
        public string ProcessApprover { get; set; }

        /// <summary>
        /// 工艺审批日期
        /// </summary>
        public DateTime? ProcessDate { get; set; }

        /// <summary>
        /// 研发反馈 
        /// </summary>
        public string RdFeedback { get; set; }

        /// <summary>
        /// 研发审批人
        /// </summary>
        public string RdApprover { get; set; }

        /// <summary>
        /// 研发审批日期
        /// </summary>
        public DateTime? RdDate { get; set; }

        /// <summary>
        /// 总监反馈
        /// </summary>
        public string LeaderFeedback { get; set; }
        /// <summary>
        /// 总监审批人
        /// </summary>
        public string Leader { get; set; }

        /// <summary>
        /// 总监审批日期
        /// </summary>
        public DateTime? LeaderDate { get; set; }

        /// <summary>
        /// 国内销售意见
        /// </summary>
        public string DomesticFeedback { get; set; }
        /// <summary>
        /// 国内销售审批人
        /// </summary>
        public string Domestic { get; set; }

        /// <summary>
        /// 国内销售审批日期
        /// </summary>
        public DateTime? DomesticDate { get; set; }

        /// <summary>
        /// 生产调度
        /// </summary>
        public string ProductionFeedback { get; set; }
        /// <summary>
        /// 生产调度人
        /// </summary>
        public string Production { get; set; }

        /// <summary>
        /// 生产调度日期
        /// </summary>
        public DateTime? ProductionDate { get; set; }
        /// <summary>
        /// 否采用
        /// </summary>
        public bool IsAdopt { get; set; }

        /// <summary>
        /// Nullable flag. Null means the sender did not state a value, which is distinct from
        /// false.
        /// </summary>
        public bool? IsForever { get; set; }
    }
}
