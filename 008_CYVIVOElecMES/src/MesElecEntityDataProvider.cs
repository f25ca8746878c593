/*
 * Ties the generic repository below to a relational data provider whose connection string setting
 * is named MES.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.Elec.MES
{
	[DataProvider(typeof(MesElecEntityDataProvider))]
	public class MesElecEntityRepository<T> : EntityRepository<T> where T : Entity
	{
	}
	public class MesElecEntityDataProvider : RdbDataProvider
	{
		public const string ConnectionStringName = "MES";

		protected override string ConnectionStringSettingName => ConnectionStringName;
	}
}
