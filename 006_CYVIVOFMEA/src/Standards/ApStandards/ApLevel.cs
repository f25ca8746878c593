/*
 * Three AP levels with implicit values Low=0, Middle=1, High=2, each carrying a one-letter label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.Standards.ApStandards
{
    public enum ApLevel
    {
        [Label("L")]
        Low,
        [Label("M")]
        Middle,
        [Label("H")]
        High
    }
}
