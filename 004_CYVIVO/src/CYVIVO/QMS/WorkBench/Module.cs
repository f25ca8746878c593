/*
 * Wires the QMS workbench into the application. Initialize registers QmsWorkBenchDataProvider with
 * the service container and hooks a startup-completed handler whose body is empty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.EventMessages;
using CYVIVO.Data;
using CYVIVO.Common;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Data.Transaction;

namespace CYVIVO.QMS.WorkBench
{
    public class Module : CYVIVO.Modules.DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<QmsWorkBenchDataProvider>(ServiceLifeStyle.Dependency);           
            app.StartupCompleted += new EventHandler(App_StartupCompleted);
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            
        }
 
    }

    /// <summary>
    /// Repositories built on this generic base use the QMS data provider named in the attribute.
    /// </summary>
    [DataProvider(typeof(QmsWorkBenchDataProvider))]
    public class QmsWorkBenchEntityRepository<T> : EntityRepository<T> where T : Entity
    {
       
    }
    public class QmsWorkBenchDataProvider : RdbDataProvider
    {
        
        /// <summary>
        /// This value is returned as the connection setting name and is also used by
        /// BusinessButtonController for its transaction scopes, so both use the same QMS
        /// connection; renaming it changes both.
        /// </summary>
        public static readonly string ConnectionStringName = "QMS";
        protected override string ConnectionStringSettingName
        {
            get
            {
                return ConnectionStringName;
            }
        }

       
    }
}
