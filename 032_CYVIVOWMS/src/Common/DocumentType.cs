/*
 * Document categories; only the inspection report exists, fixed at 0.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    public enum DocumentType
    {
        [Label("检验报告")]
        InspectionReport = 0, 
    }
}
