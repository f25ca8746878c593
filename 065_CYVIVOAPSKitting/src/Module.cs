/*
 * Hooks the module into app startup and repository querying. Initialize subscribes two handlers:
 * one forces queries on MrpAssignLogDetail made through ApsCoreEntityDataProvider to sort by Seq
 * ascending, and the other starts the product advice callback listener once startup completes.
 */
using CYVIVO.APS.Kitting.MrpAssignLogs;
using CYVIVO.Domain;
using System;
using System.ComponentModel;

namespace CYVIVO.APS.Kitting
{
    /// <summary>
    /// 表示系统的领域模块
    /// </summary>
    class Module : CYVIVO.Modules.DomainModule
    {
        public override void Initialize(IApp app)
        {
            app.StartupCompleted += App_StartupCompleted;
            RepositoryDataProvider.Querying += RepositoryDataProvider_Querying;
        }

        private void RepositoryDataProvider_Querying(object sender, QueryingEventArgs e)
        {
            var provider = sender as ApsCoreEntityDataProvider;
            // Querying is a static event, so other providers raise it too; those senders are
            // ignored here.
            if (provider == null) return;

            if (provider.Repository.EntityType == typeof(MrpAssignLogDetail))
            {
                var column = e.Args.Query.MainTable.
                                FindColumn(MrpAssignLogDetail.SeqProperty);
                AddOrderBy(e.Args.Query, column);
            }
        }

        private void AddOrderBy(Domain.Query.IQuery query, Domain.Query.IColumnNode column)
        {
            if (column == null) return;
            // Clearing first makes Seq the only sort key, so a query sorted by another column ends
            // up sorted by Seq alone. When the column is not found, the original order is left
            // untouched.
            query.OrderBy.Clear();
            query.OrderBy.Add(CYVIVO.Domain.Query.QueryFactory.Instance.OrderBy(column, ListSortDirection.Ascending));
        }

        void App_StartupCompleted(object sender, EventArgs e)
        {
            InitEventListener();
        }

        private void InitEventListener()
        {
            CYVIVO.APS.Kitting.ProductAdvices.ProductAdviceCallBackListener.Instance.Start();
        }
    }
}
