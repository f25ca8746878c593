/*
 * Property bag with no behaviour, tied to a required category id rather than an item, plus
 * inspection type, name, version, optional customer id and a string StandardId.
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
	public class  ImportCategoryInspStandardModel
	{
		public InspectionType InspectionType { get; set; }
		public double CategoryId { get; set; }
		public string Name { get; set; }
		public string Version { get; set; }
		public double? CustomerId { get; set; }
		public string StandardId { get; set; }
	}
}
