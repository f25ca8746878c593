using CYVIVO.MetaModel;
using CYVIVO.Tech.Processs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Items;
using CYVIVO.Core.Warehouses;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.MES.GrassSilkSummarys
{
    /// <summary>
    /// Metadata setup that maps GrassSilkSummaryDtl to its table.
    /// </summary>
    internal class GrassSilkSummaryDtlConfig : EntityConfig<GrassSilkSummaryDtl>
    {
        /// <summary>
        /// Maps the table, then adds indexes and turns on phantom support for this entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            // All registered properties map to ZENNOTIA_GRASSSILK_SUM_DTL. WorkOrderId and ProductId
            // are indexed so rows can be found quickly by work order or product.
            Meta.MapTable("ZENNOTIA_GRASSSILK_SUM_DTL")
                    .MapAllProperties()
                    .HasIndex(p => p.WorkOrderId)
                    .HasIndex(p => p.ProductId)
                    .EnablePhantoms();
        }
    }
}
