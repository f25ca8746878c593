/*
 * Maps LendRequire to table INV_LEND_REQUIREMENT with all registered properties, sets lengths for
 * both extension-attribute columns and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.BorrowLend
{
    internal class LendRequireConfig : EntityConfig<LendRequire>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INV_LEND_REQUIREMENT")
                .MapAllProperties();

            this.Meta.Property(p => p.ItemExtProp).HasLength(480);
            this.Meta.Property(p => p.ItemExtPropName).HasLength(2000);

            this.Meta.EnablePhantoms();

        }
    }
}
