/*
 * Describes one row of a finished-goods packing record as a view model whose every value is a
 * registered managed property. PackingRecordCriteria is named as its condition query type. Each
 * public accessor keeps its value in the base class's property store, keyed by the static Property
 * handle declared just above it, instead of in a field of its own. A companion config class turns
 * on tree support in the entity's metadata. The TreePId accessor exposes the parent link of each
 * row as an untyped object.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.WMS;

using CYVIVO.Common;

using Newtonsoft.Json;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Reports
{
    /// <summary>
    /// Serializable lets runtime serializers handle instances. RootEntity and ConditionQueryType
    /// register the type with the framework as a root entity whose conditions type is
    /// PackingRecordCriteria.
    /// </summary>
    [Serializable]
    [RootEntity]
	[ConditionQueryType(typeof(CYVIVO.WMS.Reports.PackingRecordCriteria))]
	[Label("成品装箱记录")]
	public class PackingRecordReport: ViewModel
	{
		#region 属性

		/// <summary>
		/// 标签号 属性
		/// </summary>
		[Label("外箱标签号")]
		public static readonly Property<string> PackageNoProperty = P<PackingRecordReport>.Register<string>(e => e.PackageNo);
		/// <summary>
		/// Register reads the property from the lambda e =&gt; e.PackageNo, so this accessor and
		/// the handle above must keep the same name and type.
		/// </summary>
		public string PackageNo
		{
			// The value comes from the base class's store under PackageNoProperty; the class
			// declares no backing field for it.
			get { return GetProperty<string>(PackageNoProperty); }
			// Assigning through SetProperty rather than a field keeps the value in the same keyed
			// store that GetProperty reads.
			set { this.SetProperty(PackageNoProperty, value); }
		}
		
		/// <summary>
		/// 标签号 属性
		/// </summary>
		[Label("标签号")]
		public static readonly Property<string> LabelNoProperty = P<PackingRecordReport>.Register<string>(e => e.LabelNo);
		public string LabelNo
		{
			get { return GetProperty<string>(LabelNoProperty); }
			set { this.SetProperty(LabelNoProperty, value); }
		}
		
		/// <summary>
		/// 标签ID 属性
		/// </summary>
		[Label("标签ID")]
		public static readonly Property<double> PackingLabelIdProperty = P<PackingRecordReport>.Register<double>(e => e.PackingLabelId);
		/// <summary>
		/// Held as a double, so any identifier put here is stored and compared as a floating-point
		/// number rather than an integer.
		/// </summary>
		public double PackingLabelId
		{
			get { return GetProperty<double>(PackingLabelIdProperty); }
			set { this.SetProperty(PackingLabelIdProperty, value); }
		}

		/// <summary>
		/// 包装类型 属性
		/// </summary>
		[Label("包装单位")]
		public static readonly Property<string> PackingTypeNameProperty = P<PackingRecordReport>.Register<string>(e => e.PackingTypeName);
		/// <summary>
		/// Only the packing unit's name text is kept, not a reference to a packing type entity.
		/// </summary>
		public string PackingTypeName
		{
			get { return GetProperty<string>(PackingTypeNameProperty); }
			set { this.SetProperty(PackingTypeNameProperty, value); }
		}

		/// <summary>
		/// 数量 属性
		/// </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<PackingRecordReport>.Register<decimal>(e => e.Qty);
		/// <summary>
		/// Qty and PackedQty are separate non-nullable decimals, and nothing in this class derives
		/// one from the other.
		/// </summary>
		public decimal Qty
		{
			get { return GetProperty<decimal>(QtyProperty); }
			set { this.SetProperty(QtyProperty, value); }
		}
		
		/// <summary>
		/// 包装规则 属性
		/// </summary>
		[Label("物料包装规则")]
		public static readonly Property<string> ItemPackageRuleNameProperty = P<PackingRecordReport>.Register<string>(e => e.ItemPackageRuleName);
		/// <summary>
		/// Like the packing unit, the package rule is carried as its name string, so the row holds
		/// no link back to the rule itself.
		/// </summary>
		public string ItemPackageRuleName
		{
			get { return GetProperty<string>(ItemPackageRuleNameProperty); }
			set { this.SetProperty(ItemPackageRuleNameProperty, value); }
		}
		/// <summary>
		/// 物料 属性
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PackingRecordReport>.Register<string>(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty<string>(ItemCodeProperty); }
			set { this.SetProperty(ItemCodeProperty, value); }
		}
		
		/// <summary>
		/// 物料 属性
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<PackingRecordReport>.Register<string>(e => e.ItemName);
		public string ItemName
		{
			get { return GetProperty<string>(ItemNameProperty); }
			set { this.SetProperty(ItemNameProperty, value); }
		}
		
		/// <summary>
		/// 规格型号 属性
		/// </summary>
		[Label("规格型号")]
		public static readonly Property<string> SpecificationModelProperty = P<PackingRecordReport>.Register<string>(e => e.SpecificationModel);
		public string SpecificationModel
		{
			get { return GetProperty<string>(SpecificationModelProperty); }
			set { this.SetProperty(SpecificationModelProperty, value); }
		}
		
		/// <summary>
		/// 包装数量 属性
		/// </summary>
		[Label("包装数")]
		public static readonly Property<decimal> PackedQtyProperty = P<PackingRecordReport>.Register<decimal>(e => e.PackedQty);
		public decimal PackedQty
		{
			get { return GetProperty<decimal>(PackedQtyProperty); }
			set { this.SetProperty(PackedQtyProperty, value); }
		}
		
		/// <summary>
		/// ASN单号 属性
		/// </summary>
		[Label("ASN单号")]
		public static readonly Property<string> AsnNoProperty = P<PackingRecordReport>.Register<string>(e => e.AsnNo);
		public string AsnNo
		{
			get { return GetProperty<string>(AsnNoProperty); }
			set { this.SetProperty(AsnNoProperty, value); }
		}
		
		/// <summary>
		/// 明细行号 属性
		/// </summary>
		[Label("明细行号")]
		public static readonly Property<string> SourceDataProperty = P<PackingRecordReport>.Register<string>(e => e.SourceData);
		/// <summary>
		/// This string holds what its label shows as the detail line number, even though the
		/// property is named SourceData.
		/// </summary>
		public string SourceData
		{
			get { return GetProperty<string>(SourceDataProperty); }
			set { this.SetProperty(SourceDataProperty, value); }
		}

		/// <summary>
		/// 收货日期 属性
		/// </summary>
		[Label("收货日期")]
		public static readonly Property<DateTime?> CollectTimeProperty = P<PackingRecordReport>.Register<DateTime?>(e => e.CollectTime);
		/// <summary>
		/// Nullable, so a row with no receiving date holds null instead of a default date; the
		/// production and expiry dates follow the same rule.
		/// </summary>
		public DateTime? CollectTime
		{
			get { return GetProperty<DateTime?>(CollectTimeProperty); }
			set { this.SetProperty(CollectTimeProperty, value); }
		}

		/// <summary>
		/// 物料批次号 属性
		/// </summary>
		[Label("物料批次号")]
		public static readonly Property<string> LotProperty = P<PackingRecordReport>.Register<string>(e => e.Lot);
		public string Lot
		{
			get { return GetProperty<string>(LotProperty); }
			set { this.SetProperty(LotProperty, value); }
		}

		/// <summary>
		///生产日期 属性
		/// </summary>
		[Label("生产日期")]
		public static readonly Property<DateTime?> ProductionDateProperty = P<PackingRecordReport>.Register<DateTime?>(e => e.ProductionDate);
		public DateTime? ProductionDate
		{
			get { return GetProperty<DateTime?>(ProductionDateProperty); }
			set { this.SetProperty(ProductionDateProperty, value); }
		}

		/// <summary>
		///失效日期 属性
		/// </summary>
		[Label("失效日期")]
		public static readonly Property<DateTime?> InvalidDateProperty = P<PackingRecordReport>.Register<DateTime?>(e => e.InvalidDate);
		public DateTime? InvalidDate
		{
			get { return GetProperty<DateTime?>(InvalidDateProperty); }
			set { this.SetProperty(InvalidDateProperty, value); }
		}

		/// <summary>
		/// 生产批次 属性
		/// </summary>
		[Label("生产批次")]
		public static readonly Property<string> ProductBatchProperty = P<PackingRecordReport>.Register<string>(e => e.ProductBatch);
		public string ProductBatch
		{
			get { return GetProperty<string>(ProductBatchProperty); }
			set { this.SetProperty(ProductBatchProperty, value); }
		}

		/// <summary>
		/// 生产批次05 属性
		/// </summary>
		[Label("批次属性05")]
		public static readonly Property<decimal?> LotAtt05Property = P<PackingRecordReport>.Register<decimal?>(e => e.LotAtt05);
		/// <summary>
		/// Unlike the string batch attributes around it, attribute 05 is a nullable decimal and
		/// attribute 12 a nullable date, so callers that fill these from text must convert first.
		/// </summary>
		public decimal? LotAtt05
		{
			get { return GetProperty<decimal?>(LotAtt05Property); }
			set { this.SetProperty(LotAtt05Property, value); }
		}
		
		/// <summary>
		/// 生产批次06 属性
		/// </summary>
		[Label("注册证号")]
		public static readonly Property<string> LotAtt06Property = P<PackingRecordReport>.Register<string>(e => e.LotAtt06);
		public string LotAtt06
		{
			get { return GetProperty<string>(LotAtt06Property); }
			set { this.SetProperty(LotAtt06Property, value); }
		}
		
		/// <summary>
		/// 生产批次07 属性
		/// </summary>
		[Label("备注")]
		[MaxLength(80)]
		public static readonly Property<string> LotAtt07Property = P<PackingRecordReport>.Register<string>(e => e.LotAtt07);
		/// <summary>
		/// MaxLength on the static handle declares an 80-character limit for this value; attributes
		/// 08 and 09 declare the same limit and attribute 10 allows 2000.
		/// </summary>
		public string LotAtt07
		{
			get { return GetProperty<string>(LotAtt07Property); }
			set { this.SetProperty(LotAtt07Property, value); }
		}
		
		/// <summary>
		/// 生产批次08 属性
		/// </summary>
		[Label("批次属性08")]
		[MaxLength(80)]
		public static readonly Property<string> LotAtt08Property = P<PackingRecordReport>.Register<string>(e => e.LotAtt08);
		public string LotAtt08
		{
			get { return GetProperty<string>(LotAtt08Property); }
			set { this.SetProperty(LotAtt08Property, value); }
		}
		
		/// <summary>
		/// 生产批次09 属性
		/// </summary>
		[Label("批次属性09")]
		[MaxLength(80)]
		public static readonly Property<string> LotAtt09Property = P<PackingRecordReport>.Register<string>(e => e.LotAtt09);
		public string LotAtt09
		{
			get { return GetProperty<string>(LotAtt09Property); }
			set { this.SetProperty(LotAtt09Property, value); }
		}
		
		/// <summary>
		/// 生产批次10 属性
		/// </summary>
		[Label("批次属性10")]
		[MaxLength(2000)]
		public static readonly Property<string> LotAtt10Property = P<PackingRecordReport>.Register<string>(e => e.LotAtt10);
		/// <summary>
		/// The 2000-character limit makes this the only batch attribute here sized for long free
		/// text.
		/// </summary>
		public string LotAtt10
		{
			get { return GetProperty<string>(LotAtt10Property); }
			set { this.SetProperty(LotAtt10Property, value); }
		}
		
		/// <summary>
		/// 生产批次11 属性
		/// </summary>
		[Label("批次属性11")]
		public static readonly Property<string> LotAtt11Property = P<PackingRecordReport>.Register<string>(e => e.LotAtt11);
		public string LotAtt11
		{
			get { return GetProperty<string>(LotAtt11Property); }
			set { this.SetProperty(LotAtt11Property, value); }
		}
		
		/// <summary>
		/// 生产批次12 属性
		/// </summary>
		[Label("批次属性12")]
		public static readonly Property<DateTime?> LotAtt12Property = P<PackingRecordReport>.Register<DateTime?>(e => e.LotAtt12);
		public DateTime? LotAtt12
		{
			get { return GetProperty<DateTime?>(LotAtt12Property); }
			set { this.SetProperty(LotAtt12Property, value); }
		}

		/// <summary>
		/// 创建时间 属性
		/// </summary>
		[Label("创建时间")]
		public static readonly Property<DateTime> CreateDateProperty = P<PackingRecordReport>.Register<DateTime>(e => e.CreateDate);
		/// <summary>
		/// Not nullable, unlike the other dates, so an unset creation time reads back as whatever
		/// the property store yields for a DateTime rather than null.
		/// </summary>
		public DateTime CreateDate
		{
			get { return GetProperty<DateTime>(CreateDateProperty); }
			set { this.SetProperty(CreateDateProperty, value); }
		}

		#endregion

		/// <summary>
		/// 树形父节点（Id 为字符串，父节点也按字符串保存）
		/// </summary>
		public new object TreePId
		{
			// Declared with new, this accessor hides the inherited TreePId and is reached only
			// through a PackingRecordReport reference; it hands back GetTreePId's result as object
			// without conversion.
			get { return GetTreePId(); }
			// SetTreePId receives the value untyped, so nothing in this setter checks that the
			// parent is a string.
			set { SetTreePId(value); }
		}
	}
		
	
	/// <summary>
	/// Internal configuration bound to PackingRecordReport through its EntityConfig base type;
	/// ConfigMeta is where metadata options for the entity are set.
	/// </summary>
	internal class PackingRecordReportConfig : EntityConfig<PackingRecordReport>
	{
		/// <summary>
		/// Meta.SupportTree enables tree support in this entity's metadata, which pairs with the
		/// TreePId parent accessor on the view model.
		/// </summary>
		protected override void ConfigMeta()
		{
		    // 分类树
		    Meta.SupportTree();
		}
	}
}
