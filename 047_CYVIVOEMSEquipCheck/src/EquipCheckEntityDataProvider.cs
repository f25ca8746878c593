/*
 * Points the relational data provider at the connection string setting named EMS; the setting name
 * is kept in one public constant.
 */
using CYVIVO.Domain.ORM;

namespace CYVIVO.EMS.EquipCheck
{
	class EquipCheckEntityDataProvider : RdbDataProvider
	{
		public const string ConnectionStringName = "EMS";

		protected override string ConnectionStringSettingName
		{
			get { return ConnectionStringName; }
		}

		public EquipCheckEntityDataProvider() : base()
		{
		}
	}
}
