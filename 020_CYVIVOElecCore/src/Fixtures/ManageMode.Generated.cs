/*
 * Two ways of managing a fixture, by ID or by code, each with a Chinese label.
 */
namespace CYVIVO.Elec.Core.Fixtures
{
    using CYVIVO.ObjectModel;

    /// <summary>
    /// No member has value 0, so a default ManageMode matches no named mode.
    /// </summary>
    public enum ManageMode
    {
        [CYVIVO.ObjectModel.Label("ID管理")]
        Number = 5,

        [CYVIVO.ObjectModel.Label("编码管理")]
        Code = 10,
    }
}
