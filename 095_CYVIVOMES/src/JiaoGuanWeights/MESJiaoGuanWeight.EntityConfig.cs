/*
 * Maps every weighing property to table JIAO_GUAN_WEIGHT and enables phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.JiaoGuanWeights
{
	internal class JiaoGuanWeightConfig : EntityConfig<JiaoGuanWeight>
	{
	
		protected override void ConfigMeta()
		{
			
			Meta.MapTable("JIAO_GUAN_WEIGHT")
				.MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
