/*
 * Slot counts of a fixture, single, double or triple, each with a Chinese label and values in
 * steps of 5.
 */
namespace CYVIVO.Elec.Core.Fixtures
{
    using CYVIVO.ObjectModel;

    public enum SlotType
    {
        [CYVIVO.ObjectModel.Label("单槽")]
        Single = 5,

        [CYVIVO.ObjectModel.Label("双槽")]
        Double = 10,

        [CYVIVO.ObjectModel.Label("三槽")]
        Three = 15,
    }
}
