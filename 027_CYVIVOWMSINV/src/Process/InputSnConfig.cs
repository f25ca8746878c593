/*
 * Maps every InputSn property to table INV_INPUT_SN and enables phantom handling for the entity.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.INV;

namespace CYVIVO.WMS.INV.Process
{
    internal class InputSnConfig : EntityConfig<InputSn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapAllProperties(Meta.MapTable("INV_INPUT_SN"));
            Meta.EnablePhantoms();
        }
    }

}
