// Stand-in for DevExpress WPF conditional formatting (DevExpress.Xpf.Core.ConditionalFormatting, not served): the rule kind
// of a format condition and the format class under this namespace's name. Only the members the parts use.
namespace DevExpress.Xpf.Core.ConditionalFormatting
{
    /// <summary>How a format condition decides its cells.</summary>
    public enum ConditionRule
    {
        Expression
    }

    /// <summary>The look a conditional format gives its cells.</summary>
    public class Format : DevExpress.Xpf.Grid.Format
    {
    }
}
