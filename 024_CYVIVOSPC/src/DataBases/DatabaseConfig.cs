/*
 * Maps the Database entity to table SPC_DATABASE with all its properties. Name, instance, user
 * name and host are limited to 160 characters, and the encrypted password to 480. Phantoms are
 * enabled.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.DataBases
{
	class DatabaseConfig : EntityConfig<Database>
	{
		protected override void ConfigMeta()
		{
            Meta.MapTable("SPC_DATABASE").MapAllProperties();
            Meta.Property(Database.NameProperty).ColumnMeta.HasLength(160);
            Meta.Property(Database.InstanceProperty).ColumnMeta.HasLength(160);
            Meta.Property(Database.UserNameProperty).ColumnMeta.HasLength(160);
            Meta.Property(Database.PasswordProperty).ColumnMeta.HasLength(480);
            Meta.Property(Database.HostProperty).ColumnMeta.HasLength(160);

            Meta.EnablePhantoms();
        }
	}
}
