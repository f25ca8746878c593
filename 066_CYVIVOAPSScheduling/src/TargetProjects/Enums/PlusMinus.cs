using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    /// <summary>
    /// +/-
    /// </summary>
    public enum PlusMinus
    {
        /// <summary>
        /// +
        /// </summary>
        [Label("+")]
        Plus = 00,

        /// <summary>
        /// -
        /// </summary>
        [Label("-")]
        Minus = 01,
    }
}
