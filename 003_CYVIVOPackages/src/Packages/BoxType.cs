/*
 * Three box types with fixed integer values: carton 0, wooden case 1, pallet 2.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.Packages
{
    /// <summary>
    /// 箱型（复核装箱时选择，复核装箱规则按客户和箱型维护）
    /// </summary>
    public enum BoxType
    {
        [Label("纸箱")]
        Carton = 0,
        [Label("木箱")]
        WoodenCase = 1,
        [Label("托盘")]
        Pallet = 2,
    }
}
