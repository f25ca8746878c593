using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Piles
{
    /// <summary>
    /// 垛（托盘）状态
    /// </summary>
    public enum PileState
    {
        [Label("空闲")]
        Idle = 0,

        [Label("使用中")]
        InUse = 10,
        Using = InUse,

        [Label("在库")]
        在库 = 20,
    }

    /// <summary>
    /// 垛上货物的状态
    /// </summary>
    public enum ItemState
    {
        [Label("已装垛")]
        Created = 0,
        Crated = Created,
        Create = Created,

        [Label("未完成")]
        UnComplete = 5,

        [Label("在库")]
        InStock = 10,
        IN = InStock,
        Storage = InStock,

        [Label("卸货中")]
        Unloading = 15,

        [Label("盘点中")]
        Stocktaking = 20,

        [Label("已拣出")]
        PickOut = 30,
        OutStock = PickOut,

        [Label("合格")]
        Qualified = 40,
        Usable = Qualified,

        [Label("损坏")]
        Damage = 50,
    }
}
