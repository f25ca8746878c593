using System;

namespace CYVIVO.APS.SubResources.ViewModel
{
    /// <summary>
    /// 副源策略模型
    /// </summary>
    [Serializable]
    public class SubResRegulationModel
    {
        /// <summary>
        /// 工艺路线Id
        /// </summary>
        public double ProcessTechId { get; set; }
        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId { get; set; }
        /// <summary>
        /// 主资源Id 
        /// </summary>
        public double? WipResourceId { get; set; }
        /// <summary>
        /// 资源组Id
        /// </summary>
        public double? ResourceGroupId { get; set; }
        /// <summary>
        /// 资源类型编码
        /// </summary>
        public string ResourceType { get; set; }
        /// <summary>
        /// 副源策略Id
        /// </summary>
        public double SubResStrategyId { get; set; }

    }
}
