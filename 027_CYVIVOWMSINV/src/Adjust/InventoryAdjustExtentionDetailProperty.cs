/*
 * Adds a list of InventoryAdjustSn entries to InventoryAdjust as an extension property, with
 * static get and set helpers and a config that keeps the list out of the table mapping.
 */
using System.Data.SqlTypes;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Adjust
{
    [CompiledPropertyDeclarerAttribute]
    public class InventoryAdjustExtentionDetailProperty
    {
        /// <summary>
        /// Registered on InventoryAdjust, with this class as the declarer.
        /// </summary>
        public static readonly ListProperty<EntityList<InventoryAdjustSn>> InventoryAdjustSnProperty = P<InventoryAdjust>.RegisterExtensionList("InventoryAdjustSn", typeof(InventoryAdjustExtentionDetailProperty));
        public static EntityList<InventoryAdjustSn> GetInventoryAdjustSn(InventoryAdjust me)
        {
            return me.GetProperty(InventoryAdjustSnProperty);
        }

        public static void SetInventoryAdjustSn(InventoryAdjust me, EntityList<InventoryAdjustSn> value)
        {
            me.SetProperty(InventoryAdjustSnProperty, value);
        }
        internal class InventoryAdjustExtentionDetailPropertyConfig : EntityConfig<InventoryAdjust>
        {
            protected override void ConfigMeta()
            {
                // The list gets no column in InventoryAdjust's table.
                Meta.Property(InventoryAdjustExtentionDetailProperty.InventoryAdjustSnProperty).DontMapColumn();
            }
        }
    }

    
}
