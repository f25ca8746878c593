using System;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// 确认提交标签生成数据：物料、包装规则、生成数量与库存信息
    /// </summary>
    [Serializable]
    public class SubmitLabelGenerateData
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 包装规则Id
        /// </summary>
        public double ItemPkgRuleId { get; set; }

        /// <summary>
        /// 包装规则明细Id
        /// </summary>
        public double ItemPkgRuleDtlId { get; set; }

        /// <summary>
        /// 生成标签张数
        /// </summary>
        public int GenerateQty { get; set; }

        /// <summary>
        /// 生成总数量
        /// </summary>
        public decimal GenerateTotalQty { get; set; }

        /// <summary>
        /// 每包数量
        /// </summary>
        public decimal PackQty { get; set; }

        /// <summary>
        /// 是否手工输入数量
        /// </summary>
        public bool IsManual { get; set; }

        /// <summary>
        /// 是否强制顺序号
        /// </summary>
        public bool IsSequence { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double? LocId { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }
    }
}
