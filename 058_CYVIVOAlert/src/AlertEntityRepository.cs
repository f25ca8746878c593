/*
 * Generic repository for alert entities; its DataProvider attribute sends data access through
 * CommonEntityDataProvider, which uses the connection setting named master.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain.ORM;
using CYVIVO.Security;

namespace CYVIVO.Alert
{
	[DataProvider(typeof(CommonEntityDataProvider))]
	public class AlertEntityRepository<T> : EntityRepository<T> where T : CYVIVO.Domain.Entity
	{
	}
}
