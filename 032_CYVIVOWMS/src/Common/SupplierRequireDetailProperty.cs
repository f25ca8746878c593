/*
 * Attaches a SupplierRequire to each Supplier as an extension property, with static get and set
 * helpers. It is configured as unmapped, so the value is not stored among the supplier's columns;
 * SupplierRequireSubmitted saves it as its own entity.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    [CompiledPropertyDeclarer]
    public class SupplierRequireDetailProperty
    {
        public static readonly Property<SupplierRequire> SupplierRequireProperty = P<Supplier>.RegisterExtension<SupplierRequire>("SupplierRequire", typeof(SupplierRequireDetailProperty));

        public static SupplierRequire GetSupplierRequire(Supplier me)
        {
            return me.GetProperty<SupplierRequire>(SupplierRequireDetailProperty.SupplierRequireProperty);
        }

        public static void SetSupplierRequire(Supplier me, SupplierRequire value)
        {
            me.SetProperty(SupplierRequireDetailProperty.SupplierRequireProperty, value);
        }

        internal class SupplierRequireDetailPropertyConfig : EntityConfig<Supplier>
        {
            protected override void ConfigMeta()
            {
                // DontMapColumn leaves the extension out of the Supplier table, so the value
                // exists only in memory until it is saved separately.
                Meta.Property(SupplierRequireDetailProperty.SupplierRequireProperty).DontMapColumn();
            }
        }
    }
}
