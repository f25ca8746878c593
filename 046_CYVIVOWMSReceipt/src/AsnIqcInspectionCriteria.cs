/*
 * Query criteria for the IQC inspection list. Fetch hands this object to
 * AsnIqcInspectionController.GetAsnIqcInspection, which runs the query and returns the matching
 * entity list.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.CSM.Customers;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Inspections;
using CYVIVO.Core.Items;

namespace CYVIVO.WMS.Receipt
{
	[Serializable]
	[QueryEntity]
	[Label("IQC检验管理查询")]
	public class AsnIqcInspectionCriteria : BaseIqcInspectionCriteria
	{
		protected override EntityList Fetch() { return AppRuntime.Service.Resolve<AsnIqcInspectionController>().GetAsnIqcInspection(this);}

	}
}
