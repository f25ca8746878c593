/*
 * Enumerates production areas with explicit values zero through four; each Label attribute gives
 * the text shown.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.CustomerBills
{
    public enum ProductionAreaType
    {
        [Label("越南工厂一期")]
        ViOne = 0,

        [Label("越南工厂二期")]
        ViTwo = 1,

        [Label("工业园")]
        IndustrialPark = 2,

        [Label("施河（草坪）")]
        CalronexOne = 3,

        [Label("施河（仿真植物）")]
        CalronexTwo =4
    }
}
