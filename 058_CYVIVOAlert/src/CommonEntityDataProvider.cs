/*
 * Relational data provider whose connection comes from the setting named master;
 * AlertEntityRepository selects it through its DataProvider attribute.
 */
using CYVIVO.Data;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Alert
{
	public class CommonEntityDataProvider : CYVIVO.Domain.ORM.RdbDataProvider
	{
		public const string ConnectionStringName = "master";
		protected override string ConnectionStringSettingName
			=> ConnectionStringName;
	}
}
