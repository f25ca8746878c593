/*
 * Declares the work-order routing layout as a root entity that adds no members to RoutingLayout.
 * Its config maps it to the TECH_RT_LAYOUT table and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Items;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Lib;
using CYVIVO.Items;
using CYVIVO.Tech.Routings;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工艺流程图
    /// </summary>
    [Serializable]
    [RootEntity]
    public class WorkOrderRoutingLayout : RoutingLayout
    {
    }

    class WorkOrderRoutingLayoutConfig : EntityConfig<WorkOrderRoutingLayout>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_RT_LAYOUT").MapAllProperties();
            // Rows for this type carry the discriminator value WorkOrder, which sets them apart
            // from other rows in that table.
            Meta.EnableDiscriminator("WorkOrder");
            Meta.EnablePhantoms();
        }
    }
}
