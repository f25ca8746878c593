/*
 * Maps ManuallyInputData onto the SPC_MANUAL_INPUT_DATA table through MapAllProperties and turns
 * on phantom support for the entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.InputDatas
{
    /// @ManuallyInputData@: MS.SPC.ManuallyInputData#数据手工录入#@data:CYVIVO.Core.Store@{
    /// }@
	internal class ManuallyInputDataConfig : EntityConfig<ManuallyInputData>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("SPC_MANUAL_INPUT_DATA").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
