/*
 * On startup, hooks the repository querying event to force the sort order of four solution entity
 * types read through the MES data provider. Import solutions sort by state, descending, and
 * solution details sort by Excel column, ascending. Queries from any other provider, or for any
 * other entity type, are left as they are.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Security;
using CYVIVO.Modules;
using System.ComponentModel;
using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Domain.Query;
using CYVIVO.Elec.Items.ProductBoms;

namespace CYVIVO.Elec.MES
{
	public class Module : DomainModule
	{
		public override void Initialize(IApp app)
		{
			// The event is reached through the type, so it is static and this handler fires for
			// queries from every provider; the sender check inside narrows it down.
			RepositoryDataProvider.Querying += RepositoryDataProvider_Querying;
			SubscribeEvent();
			RegisterService();
		}

		private void RepositoryDataProvider_Querying(object sender, QueryingEventArgs e)
		{
			var dataProvider = sender as MesElecEntityDataProvider;
			if (dataProvider != null && dataProvider.Repository.EntityType == typeof(FeedingListImportSolution))
			{
				// Clearing first makes the new column the only sort key, discarding any order the
				// caller asked for; the other three branches do the same.
				e.Args.Query.OrderBy.Clear();
				e.Args.Query.OrderBy.Add(QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(FeedingListImportSolution.StateProperty), ListSortDirection.Descending));
			}
			else if (dataProvider != null && dataProvider.Repository.EntityType == typeof(FeedingListSolutionDetail))
			{
				e.Args.Query.OrderBy.Clear();
				e.Args.Query.OrderBy.Add(QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(FeedingListSolutionDetail.ExcelColumnProperty), ListSortDirection.Ascending));
			}
			else if (dataProvider != null && dataProvider.Repository.EntityType == typeof(ProductBomImportSolution))
			{
				e.Args.Query.OrderBy.Clear();
				e.Args.Query.OrderBy.Add(QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(ProductBomImportSolution.StateProperty), ListSortDirection.Descending));
			}
			else if (dataProvider != null && dataProvider.Repository.EntityType == typeof(ProductBomSolutionDetail))
			{
				e.Args.Query.OrderBy.Clear();
				e.Args.Query.OrderBy.Add(QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(ProductBomSolutionDetail.ExcelColumnProperty), ListSortDirection.Ascending));
			}
		}

		private void RegisterService()
		{
		}

		private void SubscribeEvent()
		{
		}
	}
}
