/*
 * Maps CustomDetailHeader to the WF_CUSTOM_DTL_HEAD table.
 */
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Base.CustomForms.DataEntities
{
	internal class CustomDetailHeaderConfig : EntityConfig<CustomDetailHeader>
    {
		protected override void ConfigMeta()
		{
			// The index on flow instance and activity ID matches the filter used by GetCustomList
			// and DeleteCustomList.
			this.Meta.MapTable("WF_CUSTOM_DTL_HEAD").MapAllProperties()
				.IndexGroupOnProperties(CustomDetailHeader.FlowInstanceIdProperty, CustomDetailHeader.ActivityIdProperty);
			// HeaderData holds a JSON array of columns, so its column gets MAX length rather than
			// a bounded one.
			this.Meta.Property(CustomDetailHeader.HeaderDataProperty).ColumnMeta.HasLength("MAX");
            this.Meta.EnableInvOrg();
		}
	}
}
