/*
 * Cycle units for equipment checks: day, shift, frequency, week or month. Their values count up
 * from 0 in the order they are declared.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipAccounts
{
    public enum EquipCheckCycleType
    {
        [Label("日")]
        Day,

        [Label("班")]
        DayShift,

        [Label("频次")]
        NightShift,

        [Label("周")]
        Week,

        [Label("月")]
        Month
    }
}
