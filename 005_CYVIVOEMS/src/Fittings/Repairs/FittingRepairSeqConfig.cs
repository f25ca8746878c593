/*
 * Maps FittingRepairSeq to table EMS_FITTING_REPAIR_SEQ with all its registered properties, and
 * enables phantoms on its metadata.
 */
using CYVIVO.MetaModel;
namespace CYVIVO.EMS.Fittings.Repairs
{
    /// <summary>
    ///EMS_FITTING_REPAIR_SEQ 配置
    /// </summary>
    internal class FittingRepairSeqConfig : CYVIVO.MetaModel.EntityConfig<FittingRepairSeq>
    {
        protected override void ConfigMeta()
        {
            //表配置
            this.Meta.MapTable("EMS_FITTING_REPAIR_SEQ")
				.MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
