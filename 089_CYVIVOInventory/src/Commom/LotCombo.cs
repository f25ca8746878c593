using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// Combo批次
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(LotCriteria))]
    [DisplayMember(nameof(LotCombo.Code))]
    [Label("批次")]
    public class LotCombo : Lot
    {
    }
}
