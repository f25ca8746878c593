/*
 * Maps CustomDetailValue to the WF_CUSTOM_DTL_VAL table and gives the JSON Data column MAX length.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Base.CustomForms.DataEntities
{
	internal class CustomDetailValueConfig : EntityConfig<CustomDetailValue>
	{
		protected override void ConfigMeta()
		{
			this.Meta.MapTable("WF_CUSTOM_DTL_VAL").MapAllProperties();
			this.Meta.Property(CustomDetailValue.DataProperty).ColumnMeta.HasLength("MAX");
            // EnableInvOrg is applied here as it is on the header table.
            this.Meta.EnableInvOrg();
        }
	}
}
