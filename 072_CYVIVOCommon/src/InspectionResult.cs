/*
 * Inspection verdicts in which dozens of alternative names share the three base values 1, 2 and 3,
 * so any of those names parses to the same verdict.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Common
{
  /// <summary>
  ///   判定结果。
  /// </summary>
  public enum InspectionResult
  {
    /// <summary>
    ///   合格。
    /// </summary>
    [Label("合格")] Pass = 1,
    /// <summary>
    ///   不合格。
    /// </summary>
    [Label("不合格")] Fail = 2,
    /// <summary>
    ///   让步接收。
    /// </summary>
    [Label("让步接收")] Conditional = 3,
    /// <summary>同 Pass</summary>
    Qualified = Pass, Accepted = Pass, OK = Pass, 合格 = Pass, Passed = Pass, Qualify = Pass, Acceptable = Pass,
    Normal = Pass, Finish = Pass, Found = Pass, InspReqFinish_Acceptable = Pass, Fit = Pass, HG = Pass, Success = Pass,
    /// <summary>同 Fail</summary>
    Unqualified = Fail, NG = Fail, Rejected = Fail, Failed = Fail, Disqualified = Fail, Disqualification = Fail,
    /// <summary>
    /// Names that differ only in case, such as Unqualified, UnQualified and unqualified, are
    /// separate names that all equal Fail (2).
    /// </summary>
    不合格 = Fail, NoPass = Fail, NotPass = Fail, Unpass = Fail, NotAccepted = Fail, UnQualified = Fail,
    NonQualified = Fail, unqualified = Fail, UnPass = Fail, Reject = Fail, InspectionNg = Fail, OutLine = Fail,
    Rework = Fail, Inacceptable = Fail, InspectFailed = Fail, NotQualified = Fail,
    /// <summary>同 Conditional</summary>
    Concession = Conditional, Waiver = Conditional,
        // 调用方使用的值
        NeedInspection = 4,
        No = 5,
        NoInspection = 6,
        NotInspection = 7,
        NotNeedInspection = 8,
        One = 9,
        PilingSpareAnalysis = 10,
        免检 = NoInspection,
    }
}
