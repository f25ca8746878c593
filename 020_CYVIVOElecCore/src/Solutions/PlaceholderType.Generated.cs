/*
 * Data kind of a placeholder in a solution, a number, a string or a date.
 */
namespace CYVIVO.Elec.Core.Solutions
{
    using CYVIVO.ObjectModel;

    public enum PlaceholderType
    {
        [CYVIVO.ObjectModel.Label("数值")]
        Number = 5,

        [CYVIVO.ObjectModel.Label("字符")]
        String = 10,

        [CYVIVO.ObjectModel.Label("日期")]
        DateTime = 15,
    }
}
