/*
 * Adds no members to NoBillAsnDetailViewModel and uses the same criteria type, so it holds and
 * queries identical row data under its own root type.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(NoBillAsnDetailViewModelCriteria))]
    [ObjectModel.Label("批量添加收货明细明细视图")]
    public class RetNoBillAsnDetailViewModel : NoBillAsnDetailViewModel
    {

        public RetNoBillAsnDetailViewModel()
        {
        }

    }
}
