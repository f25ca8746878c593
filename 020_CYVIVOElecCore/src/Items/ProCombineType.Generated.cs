/*
 * Whether a product is combined or single; with no member at 0, a default value names neither.
 */
namespace CYVIVO.Elec.Core.Items
{
    using CYVIVO.ObjectModel;

    public enum ProCombineType
    {
        [CYVIVO.ObjectModel.Label("组合产品")]
        Combine = 5,

        [CYVIVO.ObjectModel.Label("单一产品")]
        Single = 10,
    }
}
