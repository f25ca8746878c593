/*
 * A configuration value choosing where a work order's process BOM comes from, stored as a
 * WorkOrderBomSourceType.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
    /// <summary>
    /// 工单工序BOM来源
    /// </summary>
    public enum WorkOrderBomSourceType
    {
        /// <summary>
        /// 由工艺路线工序BOM生成
        /// </summary>
        [Label("工艺路线工序BOM")]
        RoutingProcessBom = 0,
    }

    /// <summary>
    /// 工单工序BOM类型配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单工序BOM类型配置项")]
    public class WorkOrderProcessBomSourceConfigValue : CYVIVO.Common.Configs.ConfigValue
    {
        /// <summary>
        /// 工序BOM来源
        /// </summary>
        [Label("工序BOM来源")]
        public static readonly Property<WorkOrderBomSourceType> ProcessBomTypeProperty = P<WorkOrderProcessBomSourceConfigValue>.Register(e => e.ProcessBomType);
        /// <summary>
        /// RoutingProcessBom, at 0, is the enum's only member.
        /// </summary>
        public WorkOrderBomSourceType ProcessBomType
        {
            get { return this.GetProperty(ProcessBomTypeProperty); }
            set { this.SetProperty(ProcessBomTypeProperty, value); }
        }
    }
}
