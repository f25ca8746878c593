/*
 * Date formats for code segments; most member names repeat their labels, and YYMM, YearMonthDay
 * and d8 are aliases of existing values.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
  /// <summary>
  ///   日期格式化类型枚举。
  /// </summary>
  public enum DateFormat
  {
    [Label("yyyyMMdd")] yyyyMMdd = 0,

    [Label("yyMMdd")] yyMMdd = 1,

    [Label("yMMdd")] yMMdd = 2,

    [Label("yyyyMM")] yyyyMM = 3,

    [Label("yyMM")] yyMM = 4,

    [Label("yyyyWW")] yyyyWW = 5,

    [Label("yyWW")] yyWW = 6,

    [Label("MMdd")] MMdd = 7,

    [Label("MM")] MM = 8,

    [Label("dd")] dd = 9,
        // 调用方使用的值
        Date = 10,
        Dot = 11,
        YYMM = yyMM,
        YearMonthDay = yyyyMMdd,
        d8 = yyyyMMdd,
    }
}
