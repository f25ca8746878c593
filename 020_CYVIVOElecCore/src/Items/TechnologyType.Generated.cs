/*
 * Surface finish of a board, OSP, several gold, tin and silver finishes, or other, each with a
 * Chinese label and values in steps of 5.
 */
namespace CYVIVO.Elec.Core.Items
{
    using CYVIVO.ObjectModel;

    public enum TechnologyType
    {
        [CYVIVO.ObjectModel.Label("OSP")]
        OSP = 5,

        [CYVIVO.ObjectModel.Label("沉金板")]
        SinkGold = 10,

        [CYVIVO.ObjectModel.Label("喷锡板")]
        SprayTin = 15,

        [CYVIVO.ObjectModel.Label("化金板")]
        Gild = 20,

        [CYVIVO.ObjectModel.Label("沉银板")]
        SinkSilver = 25,

        /// <summary>
        /// Catch-all for a finish not named by the members above.
        /// </summary>
        [CYVIVO.ObjectModel.Label("其他")]
        Other = 30,
    }
}
