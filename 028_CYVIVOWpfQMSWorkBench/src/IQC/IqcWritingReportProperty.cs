using CYVIVO.QMS.Common;
using CYVIVO.Wpf.Common;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using CYVIVO.WorkBenchCommon.Workbench.TaskManagers;
using CYVIVO.QMS.WorkBench.IQC;
using CYVIVO.Security.Accesses;
using CYVIVO.DisplayText;
using System.Windows.Controls;

namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    /// <summary>
    /// Empty property class. It exists only so the report-writing component can be configured with
    /// the BusinessButton property type.
    /// </summary>
    public class IqcWritingReportProperty : ComponentProperty<BusinessButton>
    {
    }
}
