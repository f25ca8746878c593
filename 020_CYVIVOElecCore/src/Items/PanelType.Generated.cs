/*
 * Whether an item is a single board or a panel of boards.
 */
namespace CYVIVO.Elec.Core.Items
{
    using CYVIVO.ObjectModel;

    public enum PanelType
    {
        [CYVIVO.ObjectModel.Label("单板")]
        Single = 5,

        [CYVIVO.ObjectModel.Label("拼板")]
        Panel = 10,
    }
}
