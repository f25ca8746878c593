/*
 * Property bag with no behaviour, matching ImportCategoryInspStandardModel except that it holds an
 * optional item id instead of a required category id and adds a Model string.
 */
using System;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.QMS.Configs;
using CYVIVO.Tech;
using CYVIVO.Core;
using CYVIVO.MES;
using CYVIVO.QMS.Standards;

namespace CYVIVO.QMS.Standards.Imports
{
	public class  ImportInspStandardModel
	{
		public InspectionType InspectionType { get; set; }
		public double? ItemId { get; set; }
		public string Name { get; set; }
		public string Version { get; set; }
		public double? CustomerId { get; set; }
		public string StandardId { get; set; }
		public string Model { get; set; }
	}
}
