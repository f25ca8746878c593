/*
 * Query object for looking up support-item lists by item, item name and item manager name.
 * Fetching passes the whole criteria object to SupportItemController.GetSupportItem and returns
 * its entity list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.SupportItems
{
	[Serializable]
	[QueryEntity]
	[Label("配套物料清单查询")]
	public class SupportItemCriteria : Criteria
	{
		public SupportItemCriteria() { }

		protected override EntityList Fetch()
		{
			// The controller is resolved from the service container on each fetch and receives
			// this object, so every filter field set here reaches it.
			return AppRuntime.Service.Resolve<SupportItemController>().GetSupportItem(this);
		}


		// 物料Id
		[Label("物料编码")]
		public static readonly IRefIdProperty ItemIdProperty = P<SupportItemCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
		public double? ItemId
		{
			get { return (double?)GetRefId(ItemIdProperty); }
			set { this.SetRefId(ItemIdProperty, value); }
		}

		// 物料
		public static readonly RefEntityProperty<Item> ItemProperty =
			 P<SupportItemCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 物料
		/// </summary>
		public Item Item
		{
			// Item and ItemId are two views of one reference, because ItemProperty is registered
			// on ItemIdProperty.
			get { return GetRefEntity<Item>(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		// 物料名称
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty =
			 P<SupportItemCriteria>.Register(e => e.ItemName);
		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			// A plain text filter, separate from the Item reference.
			get { return this.GetProperty<string>(ItemNameProperty); }
			set { this.SetProperty(ItemNameProperty, value); }
		}

		// 物料负责人名称
		[Label("物料负责人")]
		public static readonly Property<string> ItemManagerNameProperty =
			 P<SupportItemCriteria>.Register(e => e.ItemManagerName);
		/// <summary>
		/// 物料负责人名称
		/// </summary>
		public string ItemManagerName
		{
			// Like ItemName, a text filter with no link to the Item reference.
			get { return this.GetProperty(ItemManagerNameProperty); }
			set { this.SetProperty(ItemManagerNameProperty, value); }
		}
	}
}
