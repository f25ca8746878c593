/*
 * Maps the fitting entity to EMS_FITTING_MANAGE with all properties and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Fittings.Manages
{
    internal class FittingManageConfig : EntityConfig<FittingManage>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("EMS_FITTING_MANAGE").MapAllProperties().EnablePhantoms();
        }
    }
}
