/*
 * Maps each input column to its position in the collection grid, so the values are column indexes
 * from 0 to 8.
 */
namespace CYVIVO.Wpf.MES.Security
{
    /// <summary>
    /// 防伪采集的录入列：值为采集表格的列序号（与 SecurityViewModel.GetDataValue 的列顺序一致）
    /// </summary>
    public enum InputEnum
    {
        RelationCode3 = 0,
        MainNo = 1,
        Handler1 = 2,
        Handler2 = 3,
        RelationCode1 = 4,
        RelationCode2 = 5,
        InnerCode = 6,
        SecurityCode = 7,
        AdditionalAccessories = 8,
    }
}
