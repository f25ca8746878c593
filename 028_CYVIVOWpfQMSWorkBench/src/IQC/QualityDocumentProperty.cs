/*
 * A property class tied to BusinessButton through ComponentProperty's type argument; it adds no
 * members.
 */
using CYVIVO.QMS.Common;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using System.Windows.Controls;

namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    public class QualityDocumentProperty : ComponentProperty<BusinessButton>
    {
    }
}
