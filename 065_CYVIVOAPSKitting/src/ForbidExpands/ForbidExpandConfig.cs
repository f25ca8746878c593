/*
 * Maps ForbidExpand to table APS_FORBID_EXPAND with all its properties and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.ForbidExpands
{
    class ForbidExpandConfig : EntityConfig<ForbidExpand>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_FORBID_EXPAND").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
