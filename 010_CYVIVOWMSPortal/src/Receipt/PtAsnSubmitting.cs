/*
 * Before a PtAsn is deleted, scraps its packing labels by ASN number when any detail has
 * IsEncodingDisk set. Then, if the ASN has delivery details, it passes them with PrepareState to
 * PtAsnController.UpdatePoDetailData. Inserts and updates pass through unchanged.
 */
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;
using System.Linq;
using CYVIVO.Common.Resources;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("ASN保存前事件")]
    [Description("ASN保存前事件")]
    public class PtAsnSubmitting : OnSubmitting<PtAsn>
    {
        #region 方法

        protected override void Invoke(PtAsn entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Delete)
            {
                // One flagged detail is enough, since LabelScrapByAsn works on the whole ASN No
                // rather than on each detail.
                if (entity.AsnDetailList.Any(p => p.IsEncodingDisk == true))
                {
                    AppRuntime.Service.Resolve<PackingLabelExService>().LabelScrapByAsn(entity.No);
                }
                EntityList<PtAsnDeliveryDetail> PoDetails = entity.AsnDeliveryDetailList;
                if (PoDetails.Count > 0)
                {
                    AppRuntime.Service.Resolve<PtAsnController>().UpdatePoDetailData(PoDetails, entity.PrepareState);
                }
            }
        }

        #endregion 方法
    }
}
