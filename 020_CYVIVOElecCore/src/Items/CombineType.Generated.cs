/*
 * Whether a board is a combined board or a routine board.
 */
namespace CYVIVO.Elec.Core.Items
{
    using CYVIVO.ObjectModel;

    public enum CombineType
    {
        /// <summary>
        /// Only member without a label; being 0, it is the value a CombineType holds by default.
        /// </summary>
        None = 0,

        [CYVIVO.ObjectModel.Label("组合板")]
        Combine = 5,

        [CYVIVO.ObjectModel.Label("常规板")]
        Routine = 10,
    }
}
