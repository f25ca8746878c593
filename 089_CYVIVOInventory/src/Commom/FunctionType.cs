/*
 * Lists item extension property function types; 补货明细 aliases ReplenishPlanning's value 1.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 物料扩展属性的功能类型（单据来源）
    /// </summary>
    [Serializable]
    public enum FunctionType
    {
        [Label("补货明细")]
        ReplenishPlanning = 1,
        补货明细 = ReplenishPlanning,
    }
}
