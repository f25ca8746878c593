using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    /// <summary>
    /// 物料收发存汇总报表（分页）：每个物料一行，由分页查询的结果行按列名填入；列与汇总报表相同
    /// </summary>
    [Serializable, RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(ItemIoSRPageViewModelCriteria))]
    public class ItemIoSRPageViewModel : ItemIoSRViewModel
    {
    }
}
