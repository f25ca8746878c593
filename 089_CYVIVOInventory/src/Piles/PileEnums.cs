/*
 * Gives readable names to pile and item states. PileState only repeats common BoxState values, so
 * a pile's state compares directly against BoxState. ItemState lists the states of goods on a
 * pile, and several members are aliases that share one value.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Piles
{
    /// <summary>
    /// 垛（托盘）状态：垛的状态即周转箱状态（<see cref="CYVIVO.Packages.Boxs.BoxState"/>），这里是其常用取值的名称
    /// </summary>
    public static class PileState
    {
        public const CYVIVO.Packages.Boxs.BoxState Idle = CYVIVO.Packages.Boxs.BoxState.Idle;
        public const CYVIVO.Packages.Boxs.BoxState InUse = CYVIVO.Packages.Boxs.BoxState.InUse;
        public const CYVIVO.Packages.Boxs.BoxState Using = CYVIVO.Packages.Boxs.BoxState.Using;
        public const CYVIVO.Packages.Boxs.BoxState 在库 = CYVIVO.Packages.Boxs.BoxState.Instock;
    }

    /// <summary>
    /// 垛上货物的状态
    /// </summary>
    public enum ItemState
    {
        [Label("已装垛")]
        Created = 0,
        /// <summary>
        /// An alias has the same underlying value as Created, so ToString or Enum.GetName on such a
        /// value may return any of the names that share it.
        /// </summary>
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
