/*
 * Codes for a lawn production note's level (factory plan or workshop) and its packing type (box or
 * bulk). Zero is Factory and Box respectively.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnWorkOrders.Enum
{
    /// <summary>
    /// 通知单级别枚举
    /// </summary>
    /// <remarks>
    /// 生产通知单打印（内）还是生成通知单派发（国外）按下拉选择打印内外生产通知单
    /// 在制品工厂层面生产通知单“通知单级别”字段为“工厂计划”
    /// 在制品生产通知单生产车间层面生产通知单“通知单级别”字段为“生产车间”
    /// </remarks>
    public enum LawnNoteLevel
    {
        [Label("工厂计划")]
        Factory = 0,
        [Label("生产车间")]
        WorkShop = 1,
    } 

    public enum PackType
    {
        [Label("箱装")]
        Box = 0,
        [Label("散装")]
        Bulk = 1,
    }
}
