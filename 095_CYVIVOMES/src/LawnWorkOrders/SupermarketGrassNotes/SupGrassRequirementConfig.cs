/*
 * Maps every property of the requirement entity to table SUP_GRA_REQ and turns on the metadata's
 * phantom option.
 */
namespace CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes
{
    using CYVIVO.MetaModel;

    internal class SupGrassRequirementConfig : EntityConfig<SupGrassRequirement>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SUP_GRA_REQ").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
