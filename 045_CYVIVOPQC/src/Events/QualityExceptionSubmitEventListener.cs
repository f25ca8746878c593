/*
 * Listens for quality-exception submit events and passes the chosen handling back to the
 * inspection bill that raised the exception. Lawn events are routed by their source type to the
 * fixture patrol inspection controller or the glue patrol inspection controller. Silk events are
 * routed to the patrol inspection controller or the grass silk bill controller. Any other source
 * type is ignored. The subscriptions exist only after Start has been called.
 */
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.PQC.GrassSilkBills;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.PQC.PatrolInspBills.Glue;
using CYVIVO.QMS.QualityExceptions.GrassSilks;
using CYVIVO.QMS.QualityExceptions.Lawns;

namespace CYVIVO.PQC.Events
{
    public class QualityExceptionSubmitEventListener
    {
        /// <summary>
        /// Shared instance; it is also the subscriber object passed to the event bus.
        /// </summary>
        public static readonly QualityExceptionSubmitEventListener Instance = new QualityExceptionSubmitEventListener();

        public void Start()
        {
            AppRuntime.EventBus.Subscribe((object)this, (QualityExceptionLawnSubmitEvent e) =>
            {

                // The event's numeric source type is cast to the enum, so a value that matches
                // neither branch falls through and does nothing.
                LawmSource sourceType =(LawmSource)e.SourceType;
                if (sourceType == LawmSource.FixtureBillOrder )
                {
                    // Fixture bill lawn exceptions carry no production usage plan, so null is
                    // passed where the silk branch passes a plan id.
                    AppRuntime.Service.Resolve<PatrolInspBillController>().UpdateProcessMode(e.SourceNo, e.ProcessMode, e.Responsible, e.JoinResponsible, null);
                }
                else if (sourceType == LawmSource.GlueTest)
                {
                    // Glue test exceptions also pass VolumeSortie, and they go to a different
                    // controller whose argument order differs from PatrolInspBillController.
                    AppRuntime.Service.Resolve<GluePatrolInspController>().UpdateProcessMode(e.SourceNo, e.VolumeSortie, e.ProcessMode, e.Responsible, e.JoinResponsible);
                }

            });
            AppRuntime.EventBus.Subscribe((object)this, (QualityExceptionSilkSubmitEvent e) =>
            {

                GrassSilkSource sourceType = (GrassSilkSource)e.SourceType;
                if (sourceType == GrassSilkSource.FibrilBillOrder)
                {
                    // Fibril bill exceptions use the same controller as fixture bills but forward
                    // the event's production usage plan id.
                    AppRuntime.Service.Resolve<PatrolInspBillController>().UpdateProcessMode(e.SourceNo, e.ProcessMode, e.Responsible, e.JoinResponsible, e.ProductionUsagePlanId);
                }
                else if (sourceType == GrassSilkSource.GrassSilkBillOrder)
                {
                    // Grass silk bills take the inspection result instead of the process mode and
                    // responsible parties.
                    AppRuntime.Service.Resolve<GrassSilkBillController>().UpdateProcessMode(e.SourceNo, e.InspectionResult, e.ProductionUsagePlanId);
                }
            });

        }
    }
}
