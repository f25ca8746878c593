using System.Collections.ObjectModel;
using CYVIVO.QMS.Reports;

namespace CYVIVO.Wpf.QMS.Reports.Editors
{
    /// <summary>
    /// 合格率报表控件的数据：报表的行，及保存布局文件所用的报表英文名
    /// </summary>
    public class XQualifiedRateReportControlViewModel
    {
        /// <summary>报表的行</summary>
        public ObservableCollection<XQualifiedRateReport> XQualifiedRateReports { get; } = new ObservableCollection<XQualifiedRateReport>();

        /// <summary>报表英文名（布局文件名）</summary>
        public string ReportEnglishName { get; set; }
    }
}
