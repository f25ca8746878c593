/*
 * Wires the SPC module into the application. Initialize hooks repository queries, registers the
 * alert-record provider as a singleton, and defers starting the Cpk report listener until the app
 * raises StartupCompleted. The query hook acts only on ManuallyInputTime queries run through
 * SpcEntityDataProvider, and for those it adds a descending InputTime order.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.SPC.SpcAlerts;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Modules;
using CYVIVO.Domain.Query;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.SpcNavMenus;
using CYVIVO.SPC.SpcCharts;
using CYVIVO.SPC.CpkReport.Settings;

namespace CYVIVO.SPC
{
    public class Module : DomainModule
    {
        /// <summary>
        /// 初始化当前模块的服务并通知模型已经初始化完成。
        /// </summary>
        public override void Initialize(IApp app)
        {
            RepositoryDataProvider.Querying += new EventHandler<QueryingEventArgs>(SpcEntityDataProvider_Querying);

            AppRuntime.Service.Register<CriteriaSpcAlertRecordProvider>(ServiceLifeStyle.Singleton);

            app.StartupCompleted += new EventHandler(App_StartupCompleted);
        }

        private void SpcEntityDataProvider_Querying(object sender, QueryingEventArgs e)
        {
            SpcEntityDataProvider provider = sender as SpcEntityDataProvider;

            if (provider == null) return;

            if (provider.Repository.EntityType == typeof(ManuallyInputTime))
            {
                // Newest inputs come first; the order is added to the query's existing order list
                // rather than replacing it.
                IOrderBy order = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(ManuallyInputTime.InputTimeProperty), ListSortDirection.Descending);
                e.Args.Query.OrderBy.Add(order); 
            }
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            // Started here rather than in Initialize, so it runs only after startup has completed.
            CpkReportListener.Instance.Start();
        }
    }
}
