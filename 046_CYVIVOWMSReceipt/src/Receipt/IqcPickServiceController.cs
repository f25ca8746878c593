/*
 * Turns an IQC pick request into an IqcEvent and applies it to a stored inspection. DoPick rejects
 * a missing or unknown inspection id and copies the pass and fail quantities with per-piece
 * processing. It then fills the event's Rid list with serial numbers and hands the event and
 * inspection to AsnIqcInspectionController.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.IqcPick;
using CYVIVO.EventMessages.WMS.IqcPick.Model;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Receipt.Receipt
{
    public class IqcPickServiceController : IIqcPickService
    {
        public virtual void DoPick(DoPickEvent doPickEvent)
        {
            if (!doPickEvent.InspectionId.HasValue) throw new ValidationException("报检单据Id不能为空[InspectionId]".L10N());
            var asnIqcInspection = this.GetService<AsnIqcInspectionController>().GetIqcInspection(doPickEvent.InspectionId.Value);
            if (asnIqcInspection == null) throw new ValidationException("报检单[Id={0}]不存在".L10nFormat(doPickEvent.InspectionId));
            var eventMessage = new IqcEvent
            {
                PassQty = doPickEvent.PassQty,
                FailQty = doPickEvent.FailQty,
                ProcessMode = ProcessMode.按件
            };
            // An empty fail list puts every serial of the inspection's ASN detail into Rid and
            // sets the request's FailQty to the whole inspection quantity; otherwise only the
            // listed serials are used.
            if (doPickEvent.FailSNList.Count == 0)
            {
                doPickEvent.FailQty = asnIqcInspection.InspectionQty.Value;
                var success = this.GetService<AsnService>().GetAsnSn(asnIqcInspection.AsnDetailId);
                success.ForEach(p =>
                {
                    eventMessage.Rid.Add(new RidModel() { Rid = p.SN });
                });
            }
            else
            {
                doPickEvent.FailSNList.ForEach(p =>
                {
                    eventMessage.Rid.Add(new RidModel() { Rid = p });
                });
            }
            // The partial-pass update runs before QuaInspection, and both calls use the same
            // loaded inspection.
            this.GetService<AsnIqcInspectionController>().UpdateAsnIqcPartPass(eventMessage, asnIqcInspection);
            this.GetService<AsnIqcInspectionController>().QuaInspection(asnIqcInspection);
        }
    }
}
