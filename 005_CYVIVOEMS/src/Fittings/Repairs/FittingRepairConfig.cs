/*
 * Maps FittingRepair to the EMS_FITTING_REPAIR table with all its properties mapped, and enables
 * phantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Fittings.Repairs
{
	internal class FittingRepairConfig : EntityConfig<FittingRepair>
	{
		#region 元数据配置

		protected override void ConfigMeta()
		{
		    #region 映射
		
			Meta.MapTable("EMS_FITTING_REPAIR").MapAllProperties();
		
			#endregion
		
			Meta.EnablePhantoms();
		}

		#endregion
	}
}
