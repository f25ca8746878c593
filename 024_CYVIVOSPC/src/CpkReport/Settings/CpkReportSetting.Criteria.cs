using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Query;
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.CpkReport.Settings
{
    /// <summary>
    /// Query type for settings; it adds no filter fields.
    /// </summary>
    [Serializable]
    [QueryEntity]
	public class CpkReportSettingCriteria : Criteria
    { }
    
}
