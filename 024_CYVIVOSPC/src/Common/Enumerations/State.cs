/*
 * Enabled or disabled flag with labels; Enable is zero, the default.
 */
using CYVIVO.ObjectModel;

namespace Common.Enumerations
{
    public enum State
    {
        [LabelAttribute("可用")]
        Enable = 0,

        [LabelAttribute("禁用")]
        Disable = 1,
    }
}
