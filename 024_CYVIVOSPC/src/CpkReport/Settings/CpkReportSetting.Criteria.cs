/*
 * Declares a query entity for settings that has no filter properties of its own.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.SPC.CpkReport.Settings
{
    [Serializable]
    [QueryEntity]
	public class CpkReportSettingCriteria : Criteria
    { }
    
}
