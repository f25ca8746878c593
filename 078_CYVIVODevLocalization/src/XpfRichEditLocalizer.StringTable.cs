
/*
 * Rich edit localizer partial; this part's string table override only calls the inherited
 * DevExpress population.
 */
namespace CYVIVO.Dev.Localization
{
    /// <summary>
    /// 编辑器汉化
    /// </summary>
    public partial class XpfRichEditLocalizer : DevExpress.Xpf.RichEdit.Localization.XpfRichEditLocalizer
    {
        protected override void PopulateStringTable()
        {
            base.PopulateStringTable();
        }
    }
}
