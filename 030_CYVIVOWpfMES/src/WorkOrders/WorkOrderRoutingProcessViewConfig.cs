/*
 * Configures views for work order routing processes. The default, list, details and query
 * overrides add nothing, so only the selection view declares columns.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using System;
using System.Linq;

namespace CYVIVO.Wpf.MES.WorkOrders
{
    [CompiledPropertyDeclarer]
    internal class WorkOrderRoutingProcessViewConfig : WPFViewConfig<WorkOrderRoutingProcess>
    {
        protected override void ConfigView()
        {
        }

        protected override void ConfigListView()
        {
        }

        protected override void ConfigDetailsView()
        {
        }

        protected override void ConfigQueryView()
        {
        }

        /// <summary>
        /// Columns reach through Process into its ProductFamily by nested property paths, alongside
        /// the routing process's own index, type and segment.
        /// </summary>
        protected override void ConfigSelectionView()
        {
            View.Property(p => p.Index);
            View.Property(p => p.Process.Name).HasLabel("工序编码");
            View.Property(p => p.Process.ProductFamily.Code).HasLabel("产品族编码");
            View.Property(p => p.Process.ProductFamily.Name).HasLabel("产品族名称");
            View.Property(p => p.ProcessType).HasLabel("工序类型");
            View.Property(p => p.SegmentId);
        }
    }
}
