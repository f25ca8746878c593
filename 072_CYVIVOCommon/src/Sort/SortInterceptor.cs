/*
 * Gives entities whose metadata enables @IsSortEnabled a sort index: inserts fill an unset index
 * from the entity id, and queries sort by that index first. Intercept subscribes both handlers, so
 * it belongs before repository use and only once.
 */
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Sort
{
    public class SortInterceptor
    {
        public static void Intercept()
        {
            RepositoryDataProvider.Inserting += RepositoryDataProvider_Inserting;
            RepositoryDataProvider.Querying += RepositoryDataProvider_Querying;
            EntityConvention.ExceptMapColumnProperties.Add(SortExtension.INDEX_Property);
        }

        private static void RepositoryDataProvider_Inserting(object sender, CYVIVO.Domain.EntityCUDEventArgs e)
        {
            if (((CYVIVO.Domain.RepositoryBase)(sender as CYVIVO.Domain.RepositoryDataProvider).Repository).EntityMeta.GetPropertyOrDefault("@IsSortEnabled", false))
            {
                if (!e.Entity.HasId)
                {
                    // The id must exist first because the default index is taken from it.
                    e.Entity.GenerateId();
                }

                // A nonzero index set by the caller is kept. For example, id 57 with index 0 gets
                // index 57.
                if (e.Entity.GetIndex() != 0)
                    return;

                e.Entity.SetIndex(e.Entity.GetId().ConvertTo<double>());
            }
        }

        private static void RepositoryDataProvider_Querying(object sender, CYVIVO.Domain.QueryingEventArgs e)
        {
            if (((CYVIVO.Domain.RepositoryBase)(sender as CYVIVO.Domain.RepositoryDataProvider).Repository).EntityMeta.GetPropertyOrDefault("@IsSortEnabled", false))
            {
                var orderBy = CYVIVO.Domain.Query.QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(SortExtension.INDEX_Property), ListSortDirection.Ascending);

                // The index order is added at the front only when no existing order uses that
                // column, so a caller's own index order stays in place.
                if (e.Args.Query.OrderBy.Where(p => p.Column.ColumnName == orderBy.Column.ColumnName).ToList().Count == 0)
                {
                    e.Args.Query.OrderBy.Insert(0, orderBy);
                }
            }
        }
    }
}
