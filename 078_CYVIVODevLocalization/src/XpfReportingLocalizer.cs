/*
 * Report designer localizer whose string table override passes straight through to the DevExpress
 * base table.
 */
using DevExpress.Xpf.ReportDesigner.Localization;

namespace CYVIVO.Dev.Localization
{
    /// <summary>
    /// 报表汉化
    /// </summary>
    public class XpfReportingLocalizer : XpfReportingLocalizerBase
    {
        protected override void PopulateStringTable()
        {

            base.PopulateStringTable();
        }
    }
}
