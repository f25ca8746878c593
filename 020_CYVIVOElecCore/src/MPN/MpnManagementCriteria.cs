/*
 * Holds the search fields for MPN records and runs the search itself. Fetch resolves
 * MpnManagementController from the runtime services and passes this object to GetMpnManagements.
 * That method reads the five strings as optional substring filters and uses the inherited paging
 * info.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.Localization;

namespace CYVIVO.Elec.Core.MPN
{
	[QueryEntity]
	[Serializable]
	public class MpnManagementCriteria : Criteria
	{
		/// <summary>
		/// A null or empty field drops its condition, so a criteria with every field blank lists
		/// all records page by page.
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<MpnManagementCriteria>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { this.SetProperty(ItemCodeProperty, value); }
		}

		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<MpnManagementCriteria>.Register(e => e.ItemName);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set { this.SetProperty(ItemNameProperty, value); }
		}

		/// <summary>
		/// SupplerCode is matched against the joined supplier's Code, while SupplierName is matched
		/// against its Name.
		/// </summary>
		[Label("供应商编码")]
		public static readonly Property<string> SupplerCodeProperty = P<MpnManagementCriteria>.Register(e => e.SupplerCode);
		public string SupplerCode
		{
			get { return GetProperty(SupplerCodeProperty); }
			set { this.SetProperty(SupplerCodeProperty, value); }
		}

		[Label("供应商名称")]
		public static readonly Property<string> SupplierNameProperty = P<MpnManagementCriteria>.Register(e => e.SupplierName);
		public string SupplierName
		{
			get { return GetProperty(SupplierNameProperty); }
			set { this.SetProperty(SupplierNameProperty, value); }
		}

		[Label("MPN")]
		public static readonly Property<string> MpnProperty = P<MpnManagementCriteria>.Register(e => e.Mpn);
		public string Mpn
		{
			get { return GetProperty(MpnProperty); }
			set { this.SetProperty(MpnProperty, value); }
		}

		protected override EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<MpnManagementController>().GetMpnManagements(this);
		}
	}
}
