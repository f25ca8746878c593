/*
 * After each AsnSn insert or update, resolves AsnDetailController and calls BindRegisterInfo;
 * other submit actions are ignored.
 */
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.Receipt
{
    public class AsnSnSumitted : OnSubmitted<AsnSn>
    {
        protected override void Invoke(AsnSn entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                AppRuntime.Service.Resolve<AsnDetailController>().BindRegisterInfo(entity);
            }
        }
    }
}
