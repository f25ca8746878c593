/*
 * Maps User to SYS_USER with all properties as columns, Code at length 240 with a unique index,
 * and EmployeeId as a nullable column without a foreign key.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Users {
    class UserConfig : EntityConfig<User> {
        protected override void ConfigMeta() {
            Meta.MapTable( "SYS_USER" ).MapAllProperties();
            Meta.Property( User.CodeProperty ).MapColumn().HasLength( 240 ).HasIndex( IndexTypeMeta.UNIQUE );
            Meta.Property( User.EmployeeIdProperty ).MapColumn().IsNullable().IgnoreFK();

            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }
    }
}
