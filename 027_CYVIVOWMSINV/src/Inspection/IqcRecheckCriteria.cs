/*
 * Runs the IQC recheck query by resolving InspectionController from the service container and
 * passing these criteria to GetIqcRecheck, whose list is returned.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Inspections;

namespace CYVIVO.WMS.INV.Inspection
{

	/// <summary>
	/// IQC复检查询条件
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("IQC复检查询")]
	public class IqcRecheckCriteria : BaseIqcInspectionCriteria
	{
		protected override EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<InspectionController>().GetIqcRecheck(this);
		}
	}
}
