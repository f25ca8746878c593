/*
 * Query entity whose Fetch resolves AsnService at run time and passes itself to
 * GetNoBillAsnDetailViewModels, so its inherited filter values decide which rows come back.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [QueryEntity]
    [ObjectModel.Label("ASN收货明细选择视图查询")]
    public class NoBillAsnDetailViewModelCriteria : AsnDeliveryDetailNoBillCriteria
    {
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<AsnService>();

            return service.GetNoBillAsnDetailViewModels(this);
        }

    }
}
