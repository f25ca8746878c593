/*
 * Board materials, hard, flexible FPC, rigid-flex RF or ceramic, each with a Chinese label and
 * values in steps of 5.
 */
namespace CYVIVO.Elec.Core.Items
{
    using CYVIVO.ObjectModel;

    public enum MaterialType
    {
        [CYVIVO.ObjectModel.Label("硬板")]
        Hard = 5,

        [CYVIVO.ObjectModel.Label("软板FPC")]
        FPC = 10,

        [CYVIVO.ObjectModel.Label("软硬结合板RF")]
        RF = 15,

        [CYVIVO.ObjectModel.Label("陶瓷板")]
        Ceramics = 20,
    }
}
