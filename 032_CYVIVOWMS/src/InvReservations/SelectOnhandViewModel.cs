using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.InvReservations
{
    /// <summary>
    /// 选择库存（库存预定）ViewModel：查询条件为 SelectOnhandDnCritreia
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SelectOnhandDnCritreia))]
    [Label("选择库存")]
    public class SelectOnhandViewModel : BaseSelectViewModel
    {
    }
}
