/*
 * Maps WOSecurity to the WO_Security table with all its properties, adds a database index on the
 * PutCodeNum column and enables phantoms.
 */
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WOSecuritys
{
	internal class WOSecurityConfig : EntityConfig<WOSecurity>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("WO_Security").MapAllProperties();
            Meta.Property(WOSecurity.PutCodeNumProperty).ColumnMeta.HasIndex();

			Meta.EnablePhantoms();
		}
	}
}
