/*
 * Defines the detail rows of an over-issue setting, each naming one item category under a parent
 * OutControlSetting, plus the controller that reads those settings. Details reach the warehouse
 * code through the parent's Warehouse, and the category code and name through ItemCategory, as
 * view properties. GetIsOutSetting builds on GetOutControlSettingData: it finds the normal-state
 * setting for a warehouse, then decides whether an item falls under it by comparing the item's
 * base category with the detail categories.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Data;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.Localization;
using CYVIVO.Items;
using CYVIVO.Items.Items;

namespace CYVIVO.Elec.Core.OutControlSettings
{

	[Serializable]
	[ChildEntity]
	[Label("超发启用设置明细")]
	public class OutControlSettingDetail : DataEntity
	{
		/// <summary>
		/// A Parent reference, which makes each detail a child of one OutControlSetting.
		/// </summary>
		public static readonly IRefIdProperty OutControlSettingIdProperty = P<OutControlSettingDetail>.RegisterRefId(e => e.OutControlSettingId, ReferenceType.Parent);
		public double OutControlSettingId
		{
			get { return (double)GetRefId(OutControlSettingIdProperty); }
			set { SetRefId(OutControlSettingIdProperty, value); }
		}

		public static readonly RefEntityProperty<OutControlSetting> OutControlSettingProperty = P<OutControlSettingDetail>.RegisterRef(e => e.OutControlSetting, OutControlSettingIdProperty);
		public OutControlSetting OutControlSetting
		{
			get { return GetRefEntity(OutControlSettingProperty); }
			set { SetRefEntity(OutControlSettingProperty, value); }
		}

		[Label("仓库编码")]
		public static readonly Property<string> WarhouseCodeProperty = P<OutControlSettingDetail>.RegisterView(e => e.WarhouseCode, p => p.OutControlSetting.Warehouse.Code);
		public string WarhouseCode
		{
			get { return GetProperty(WarhouseCodeProperty); }
		}

		public static readonly IRefIdProperty ItemCategoryIdProperty = P<OutControlSettingDetail>.RegisterRefId(e => e.ItemCategoryId, ReferenceType.Normal);
		public double ItemCategoryId
		{
			get { return (double)GetRefId(ItemCategoryIdProperty); }
			set { SetRefId(ItemCategoryIdProperty, value); }
		}
		public static readonly RefEntityProperty<ItemCategory> ItemCategoryProperty = P<OutControlSettingDetail>.RegisterRef(e => e.ItemCategory, ItemCategoryIdProperty);
		public ItemCategory ItemCategory
		{
			get { return GetRefEntity(ItemCategoryProperty); }
			set { SetRefEntity(ItemCategoryProperty, value); }
		}

		[Label("类别编码")]
		public static readonly Property<string> ItemCategoryCodeProperty = P<OutControlSettingDetail>.RegisterView(e => e.ItemCategoryCode, p => p.ItemCategory.Code);
		public string ItemCategoryCode
		{
			get { return GetProperty(ItemCategoryCodeProperty); }
		}

		[Label("类别名称")]
		public static readonly Property<string> ItemCategoryNameProperty = P<OutControlSettingDetail>.RegisterView(e => e.ItemCategoryName, p => p.ItemCategory.Name);
		public string ItemCategoryName
		{
			get { return GetProperty(ItemCategoryNameProperty); }
		}
	}

	internal class OutControlSettingDetailConfig : EntityConfig<OutControlSettingDetail>
	{
		protected override void AddValidations(IValidationDeclarer rules)
		{
			base.AddValidations(rules);
			// The same category may not appear twice under one setting. The check runs only when a
			// detail is added or updated, and the same category under two different settings is
			// allowed.
			rules.AddRule(new NotDuplicateRule{Properties = { OutControlSettingDetail.OutControlSettingIdProperty, OutControlSettingDetail.ItemCategoryIdProperty}, MessageBuilder = o => "已经存在重复的分类类别".L10N()}, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
		}
		protected override void ConfigMeta()
		{
			this.Meta.MapTable("OUT_CONTROL_SETTING_DTL").MapAllProperties();

			EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
		}
	}

	public class OutControlSettingController : DomainController
	{
		public virtual EntityList<OutControlSetting> GetOutControlSettings(List<double> warehouseIds)
		{
			// When the helper returns no expression, an empty list is returned without querying.
			var expression = ExpressionEx.CreateContainsExpression<OutControlSetting>(warehouseIds, "x", "WarehouseId");
			if (expression == null)
				return new EntityList<OutControlSetting>();
			return Query<OutControlSetting>().Where(expression).Where(p => p.State == State.Normal).ToList(options: new EagerLoadOptions().LoadWithViewProperty());
		}
	
		public virtual OutControlSetting GetOutControlSettingData(double warehouseId)
		{
			var entityQueryer = Query<OutControlSetting>().Where(p => p.State == State.Normal);
			// A warehouseId of zero or less skips the warehouse filter, so the first normal-state
			// setting of any warehouse is returned. The result is null when nothing matches.
			if (warehouseId > 0)
				entityQueryer.Where(p => p.WarehouseId == warehouseId);
			return entityQueryer.FirstOrDefault(options: null);
		}

		public virtual bool GetIsOutSetting(double warehouseId, double itemId)
		{
			bool isExisted = false;
			OutControlSetting outControlSetting = GetOutControlSettingData(warehouseId);
			// No normal-state setting for the warehouse means the item is not covered.
			if (outControlSetting == null)
				return isExisted;
			// When the setting has category details, the item must match one of them. Details for
			// categories 5 and 8 accept an item whose base category is 8, and reject an item in
			// category 3 or with no category relation.
			if (outControlSetting.OutControlSettingDetailList.Count > 0)
			{
				var itemCategoryRelation= AppRuntime.Service.Resolve<ItemController>().GetItemCategoryRelationData(itemId, CategoryType.BaseEntityCategory);
				if (itemCategoryRelation != null && outControlSetting.OutControlSettingDetailList.Any(p => p.ItemCategoryId == itemCategoryRelation.ItemCategoryId))
					isExisted = true;
			}
			else
			{
				// A setting with no details covers every item in its warehouse.
				isExisted = true;
			}
			return isExisted;
		}
	}
}
