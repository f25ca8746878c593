/*
 * Defines the modifier and key enums used to store a display-point shortcut. The modifiers are
 * powers of two so they can combine, and the keys are numbered in consecutive runs.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ESop.Displays
{
    /// <summary>
    /// 快捷键的修饰键（值同 WPF 的 ModifierKeys）
    /// </summary>
    public enum ModifierKeys
    {
        [Label("无")]
        None = 0,
        /// <summary>
        /// Each modifier takes its own bit, so values can be added together without overlapping.
        /// </summary>
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8
    }

    /// <summary>
    /// 快捷键的键：数字、字母与功能键（值同 WPF 的 Key）
    /// </summary>
    public enum Key
    {
        None = 0,
        /// <summary>
        /// Each run counts up from its start. D0 is 34, so D9 is 43; A is 44, so Z is 69; F1 is 90,
        /// so F12 is 101.
        /// </summary>
        D0 = 34, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 44, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 90, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }
}
