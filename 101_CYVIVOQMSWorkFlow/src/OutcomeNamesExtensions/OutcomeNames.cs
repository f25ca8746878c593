namespace CYVIVO.QMS.WorkFlow.OutcomeNamesExtensions;

using CYVIVO.ObjectModel;

/// <summary>
/// 分支输出项名称列表
/// </summary>
public class OutcomeNames
{
    /// <summary>
    /// 同意
    /// </summary>
    public static readonly string Agree = "Agree";
    /// <summary>
    /// 拒绝
    /// </summary>
    public static readonly string Reject = "Reject";
    /// <summary>
    /// 转办
    /// </summary>
    public static readonly string Trun = "Trun";
    /// <summary>
    /// 构造函数
    /// </summary>
    protected OutcomeNames()
    {

    }
}
