/*
 * Generic entity repository for any entity type, tied by its attribute to the EMS data provider.
 */
using CYVIVO.Domain;

namespace CYVIVO.EMS.EquipCheck
{
	[DataProvider(typeof(EquipCheckEntityDataProvider))]
	public class EquipCheckEntityRepository<T> : EntityRepository<T> where T : Entity
	{
		public EquipCheckEntityRepository() : base()
		{
		}
	}
}
