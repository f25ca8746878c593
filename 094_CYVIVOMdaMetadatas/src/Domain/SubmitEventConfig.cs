/*
 * Maps every SubmitEvent type to the table MDA_ENTITY_SUBMIT_EVENT and sets column lengths. It
 * enables sorting and phantoms and disables inventory organisation. The subclass configs assign
 * discriminator values that tell the two row kinds apart.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Mda.Metadatas.Domain
{
    internal class SubmitEventConfig : EntityConfig<SubmitEvent>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("MDA_ENTITY_SUBMIT_EVENT").MapAllProperties();
			Meta.Property(SubmitEvent.EventTypeProperty).ColumnMeta.HasLength(240);
			Meta.Property(SubmitEvent.DescriptionProperty).ColumnMeta.HasLength(400);
			Meta.Property(SubmitEvent.DeclareTypeProperty).ColumnMeta.HasLength(200);
			Meta.Property(SubmitEvent.NameProperty).ColumnMeta.HasLength(200);
			//启用排序
			Meta.EnableSort();
			//禁用库存组织
			Meta.DisableInvOrg();
			//开启幻影
			Meta.EnablePhantoms();
		}
	}

	internal class SubmittingEventConfig : EntityConfig<SubmittingEvent>
	{
		protected override void ConfigMeta()
		{
			// Existing rows stored with this value would stop mapping to SubmittingEvent if it
			// changed.
			Meta.EnableDiscriminator("A");
		}
	}

	internal class SubmittedEventConfig : EntityConfig<SubmittedEvent>
	{
		protected override void ConfigMeta()
		{
			// Must differ from the SubmittingEvent value, since both share one table.
			Meta.EnableDiscriminator("B");
		}
	}
}
