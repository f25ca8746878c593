using System;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 自定义副资源规则表变更信息
    /// </summary>
    [Serializable]
    public class SubResRegulationInfo
    {
        /// <summary>
        /// 工艺id
        /// </summary>
        public double ProcessTechId
        {
            // Required; unlike the other ids this one cannot be null.
            get; set;
        }

        /// <summary>
        /// 物料id
        /// </summary>
        public double? ItemId
        {
            // Null means the rule entry is not limited to one item.
            get; set;
        }

        /// <summary>
        /// 副资源策略id
        /// </summary>
        public double SubResStrategyId
        {
            // Required link to the strategy this rule entry uses.
            get; set;
        }

        /// <summary>
        /// 模具id可以为null
        /// </summary>
        public double? MouldId
        {
            get; set;
        }

        /// <summary>
        /// 自动化类型
        /// </summary>
        public CYVIVO.Resources.WipResources.AutomationType? AutomationType
        {
            // Nullable so an entry can leave automation type unspecified.
            get; set;
        }

        /// <summary>
        /// 产线资源id
        /// </summary>
        public double? WipResourceId
        {
            // Nullable; a null production resource id means no specific resource.
            get; set;
        }

        /// <summary>
        /// 资源组id可以为null
        /// </summary>
        public double? ResourceGroupId
        {
            get; set;
        }
    }
}
