/*
 * Maps every InputRequirement property to table INV_INPUT_REQUIRE and enables phantom handling for
 * the entity.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.INV;

namespace CYVIVO.WMS.INV.Process
{
    internal class InputRequirementConfig : EntityConfig<InputRequirement>
    {
        protected override void ConfigMeta()
        {
            Meta.MapAllProperties(Meta.MapTable("INV_INPUT_REQUIRE"));
            Meta.EnablePhantoms();
        }
    }

}
