/*
 * Domain module whose Initialize override does nothing with the given app.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Modules;

namespace CYVIVO.EMS.EquipCheck
{
	class Module : DomainModule
	{
		public override void Initialize(IApp app)
		{
		}
	}
}
