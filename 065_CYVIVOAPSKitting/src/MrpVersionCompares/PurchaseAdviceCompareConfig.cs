/*
 * Maps PurchaseAdviceCompare to the APS_PURCHASE_ADVICE_COMPARE table. Every managed property
 * becomes a column, and the parent-id column is indexed. The text columns that carry MaxLength on
 * the entity get matching fixed lengths. Data sync and phantoms are disabled for this entity.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// 采购建议对比明细
    /// </summary>
    internal class PurchaseAdviceCompareConfig : EntityConfig<PurchaseAdviceCompare>
    {
        #region Override Methods
        protected override void ConfigMeta()
        {
            //配置表
            Meta.MapTable("APS_PURCHASE_ADVICE_COMPARE")
                .MapAllProperties()
                .Property(PurchaseAdviceCompare.MrpVersionCompareIdProperty).ColumnMeta.HasIndex();
            // Each HasLength below repeats the MaxLength declared on the entity, so the two must
            // be kept equal; ItemExtProp and ItemExtPropName are given no length at all.
            Meta.Property(PurchaseAdviceCompare.CodeProperty).ColumnMeta.HasLength(400);
            Meta.Property(PurchaseAdviceCompare.MrpAssignProjectProperty).ColumnMeta.HasLength(400);
            Meta.Property(PurchaseAdviceCompare.SaleOrderProperty).ColumnMeta.HasLength(800);
            Meta.Property(PurchaseAdviceCompare.SupplyItemCodeProperty).ColumnMeta.HasLength(400);
            Meta.Property(PurchaseAdviceCompare.SupplyItemNameProperty).ColumnMeta.HasLength(400);
            Meta.Property(PurchaseAdviceCompare.SupplyItemExtPropProperty).ColumnMeta.HasLength(400);
            Meta.Property(PurchaseAdviceCompare.SupplyItemExtPropNameProperty).ColumnMeta.HasLength(400);
            Meta.DisableDataSync();
            Meta.DisablePhantoms();
        }
        #endregion
    }
}
