/*
 * Sets up the QMS module. During Initialize it maps each QMS interface to its controller in the
 * service container, so later Resolve calls return those implementations. It also subscribes to
 * the app's StartupCompleted event. When that event fires, it starts the listener on the bending
 * re-inspection intermediate table, so polling begins only after startup has finished.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.EventMessages.QMS;
using CYVIVO.EventMessages.QMS.CurvedCheckAgains;
using CYVIVO.EventMessages.QMS.InspectionStandards;
using CYVIVO.EventMessages.QMS.ItemInspections;
using CYVIVO.EventMessages.QMS.RecordItemInspCharacteristics;
using CYVIVO.EventMessages.QMS.StorageInspections;
using CYVIVO.Modules;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Events;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.PMaterialInspections;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.StorageInspections;
using CYVIVO.QMS.Standards;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Services;
using CYVIVO.EventMessages.PQC;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.QMS
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            // Each Register call binds an interface to the controller that Resolve returns for it.
            // For example, IModelInspectionStandard resolves to StandardsController.
            AppRuntime.Service.Register<IItemInspCharacteristics, ItemInspCharacteristicsController>();
            AppRuntime.Service.Register<IItemInspection, ItemInspectionController>();
            AppRuntime.Service.Register<IStorageInspectionInterface, StorageInspectionController>();
            AppRuntime.Service.Register<ICurvedCheckAgain, ICurvedCheckAgainController>();
            AppRuntime.Service.Register<IModelInspectionStandard, StandardsController>();
            AppRuntime.Service.Register<IPMaterialInsp,PMaterialInspectionController>();

            // Starting the listener is deferred until the app raises StartupCompleted, rather than
            // happening during module initialization.
            app.StartupCompleted += App_StarupCompleted;
        }

        private void App_StarupCompleted(object sender, EventArgs e)
        {
            // 弯折二检数据中间表侦听
            CurvedCheckAgainListener.Instance.Start();
        }

        private void InitEventListener()
        {
        }
    }
}
