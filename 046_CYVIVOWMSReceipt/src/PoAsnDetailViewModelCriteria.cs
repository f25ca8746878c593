/*
 * Query entity whose Fetch resolves AsnService at run time and hands itself to
 * GetPoAsnDetailViewModels, letting its inherited selection filters decide the returned rows.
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
    public class PoAsnDetailViewModelCriteria : AsnDeliverySelectViewModelCriteria
    {
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<AsnService>();

            return service.GetPoAsnDetailViewModels(this);
        }

    }
}
