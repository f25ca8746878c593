using CYVIVO.Domain;

namespace CYVIVO.MES.StandardCraftCards.Enum
{
    /// <summary>
    /// 工艺卡选料时物料的状态：物料的状态即启用状态（<see cref="CYVIVO.Domain.State"/>），这里是其取值的名称
    /// </summary>
    public static class ItemState
    {
        /// <summary>
        /// 在用（库存可用）物料
        /// </summary>
        public const State Inventory = State.Enable;
    }
}
