/*
 * Maps CostCenterApplyDtl to the COST_CENTER_APPLY_DTL table and enables phantoms. The real-time
 * stock quantity and display surplus quantity are left unmapped.
 */
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common.NumberRules;
using CYVIVO.Inventory.Transactions;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.WMS.CostCenterApplys
{
    internal class CostCenterApplyDtlConfig : EntityConfig<CostCenterApplyDtl>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("COST_CENTER_APPLY_DTL").MapAllProperties();
            // DontMapColumn keeps these two properties out of the table, so their values are
            // neither written to nor read from it.
            Meta.DontMapColumn(Meta.Property(CostCenterApplyDtl.RealTimeStockQtyProperty));
            Meta.DontMapColumn(Meta.Property(CostCenterApplyDtl.DisplaySurplusQtyProperty));

            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
        }
    }
}
