/*
 * Maps FittingRepairDetail to table EMS_FITTING_REPAIR_DTL with all its registered properties, and
 * enables phantoms on its metadata.
 */
using CYVIVO.MetaModel;
namespace CYVIVO.EMS.Fittings.Repairs
{
    /// <summary>
    ///EMS_FITTING_REPAIR_DTL 配置
    /// </summary>
    internal class FittingRepairDetailConfig : CYVIVO.MetaModel.EntityConfig<FittingRepairDetail>
    {
        protected override void ConfigMeta()
        {
            //表配置
            this.Meta.MapTable("EMS_FITTING_REPAIR_DTL")
				.MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
