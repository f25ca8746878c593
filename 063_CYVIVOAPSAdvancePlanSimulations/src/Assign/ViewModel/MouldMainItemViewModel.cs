using System;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;


namespace CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel
{
    public class MouldMainItemViewModel
    {
        /// <summary>
        /// 产品主件/板块Id
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 产品订单数量/大板数
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 标准工时
        /// </summary>
        public decimal Sam { get; set; }
        /// <summary>
        /// 先产后工装
        /// </summary>
        public bool IsSameMode { get; set; }
        /// <summary>
        /// 产品订单ItemId
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 工装Id
        /// </summary>
        public double MouldId { get; set; }
    }

    [Serializable]
    public class SimpleTechOrderViewModel
    {
        /// <summary>
        /// 所属产品需求/订单
        /// </summary>
        public double ProductOrderId { get; set; }
        /// <summary>
        /// 工艺工单 
        /// </summary>
        public double ProcessTechOrderId { get; set; }
        /// <summary>
        /// 工艺工单
        /// </summary>
        public string ProcessTechOrderCode { get; set; }
        /// <summary>
        /// 需求生成工艺工单的依据 父代/子代/平行
        /// </summary>
        public ProductRelation? ProductRelation { get; set; }
        /// <summary>
        /// 工艺
        /// </summary>
        public double ProcessTechId { get; set; }

    }


    public class SubResourceViewModel
    {
        public double Id { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 子资源类型
        /// </summary>
        public double SubResourceTypeId { get; set; }
        /// <summary>
        /// 工艺类型分类标记
        /// </summary>
        public CYVIVO.Resources.ProcessTechTypes.AlgorithmMarking AlgorithmMarking { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public State State { get; set; }
        /// <summary>
        /// 自动化类型 1品字2大板3框体
        /// </summary>
        public CYVIVO.Resources.WipResources.AutomationType? AutomationType { get; set; }

    }
}
