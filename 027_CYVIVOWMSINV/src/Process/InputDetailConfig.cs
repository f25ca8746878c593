/*
 * Maps every InputDetail property to table INV_INPUT_DTL and enables phantom handling for the
 * entity.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.INV;

namespace CYVIVO.WMS.INV.Process
{
    internal class InputDetailConfig : EntityConfig<InputDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapAllProperties(Meta.MapTable("INV_INPUT_DTL"));
            Meta.EnablePhantoms();
        }
    }

}
