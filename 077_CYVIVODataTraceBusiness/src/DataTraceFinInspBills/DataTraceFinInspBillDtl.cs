/*
 * Persists one detail row of a finished-product inspection record: one sample's inspection item,
 * time, numeric value, results, category, requirement, basis, equipment, ordering and remark, plus
 * a strong reference to its parent DataTraceFinInspBill. Each value is declared as a static
 * registered property descriptor, and its CLR accessor reads and writes through the base entity's
 * property store instead of a backing field, so the framework sees every change.
 * DataTraceFinInspBillDtlConfig maps the entity to the DTRC_FIN_BILL_DTL table, adds an index on
 * the parent-id column and calls EnableInvOrg.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.Business.Common;
namespace CYVIVO.DataTrace.Business.DataTraceFinInspBills
{
	/// <summary>
	/// 追溯-成品检验记录明细
	/// </summary>
	[Serializable]
	[Label("追溯-成品检验记录明细")]
	[RootEntity]
	#pragma warning disable 660,661
	public class DataTraceFinInspBillDtl : DataEntity
	{

		#region 成品检验记录

		/// <summary>
		/// 成品检验记录标识。
		/// </summary>
		[Label("成品检验记录")]
		public static readonly IRefIdProperty FinInspBillIdProperty = P<DataTraceFinInspBillDtl>.RegisterRefId<double>(e => e.FinInspBillId, ReferenceType.Strong);
		/// <summary>
		/// Parent bill id, registered as a double strong reference; it is the key that
		/// FinInspBillProperty resolves to an entity.
		/// </summary>
		public double FinInspBillId
		{ 
			get
			{
				// GetRefId returns the stored id untyped, so it is unboxed here as double to match
				// the type given to RegisterRefId.
				return (double)GetRefId(FinInspBillIdProperty);
			}
			set
			{
				// Writing the id through SetRefId keeps it in the same slot that the FinInspBill
				// navigation is registered against.
				SetRefId(FinInspBillIdProperty, value);
			} 
		}

		/// <summary>
		/// 成品检验记录。
		/// </summary>
		public static readonly RefEntityProperty<DataTraceFinInspBill> FinInspBillProperty = P<DataTraceFinInspBillDtl>.RegisterRef<DataTraceFinInspBill>(e => e.FinInspBill,FinInspBillIdProperty);
		/// <summary>
		/// Navigation to the parent bill, registered with FinInspBillIdProperty, so the entity and
		/// the numeric id describe the same parent.
		/// </summary>
		public DataTraceFinInspBill FinInspBill
		{ 
			get
			{
				return GetRefEntity<DataTraceFinInspBill>(FinInspBillProperty);
			}
			set
			{
				// Assigning an entity goes through SetRefEntity on the property that is tied to
				// FinInspBillIdProperty.
				SetRefEntity(FinInspBillProperty, value);
			} 
		}

		/// <summary>
		/// 样本编号/序列号。
		/// </summary>
		[Label("样本编号/序列号")]
		public static readonly Property<string> SampleCodeProperty = P<DataTraceFinInspBillDtl>.Register<string>(e => e.SampleCode);
		public string SampleCode
		{
			get
			{
				return GetProperty(SampleCodeProperty);
			}
			set
			{
				SetProperty(SampleCodeProperty, value);
			}
		}

		/// <summary>
		/// 检验项目。
		/// </summary>
		[Label("检验项目")]
		public static readonly Property<string> InspectionItemProperty = P<DataTraceFinInspBillDtl>.Register<string>(e => e.InspectionItem);
		public string InspectionItem
		{
			get
			{
				return GetProperty(InspectionItemProperty);
			}
			set
			{
				SetProperty(InspectionItemProperty, value);
			}
		}

		/// <summary>
		/// 检验时间。
		/// </summary>
		[Label("检验时间")]
		public static readonly Property<DateTime> InspectionDateProperty = P<DataTraceFinInspBillDtl>.Register<DateTime>(e => e.InspectionDate);
		public DateTime InspectionDate
		{
			get
			{
				return GetProperty(InspectionDateProperty);
			}
			set
			{
				SetProperty(InspectionDateProperty, value);
			}
		}

		/// <summary>
		/// 检验数值。
		/// </summary>
		[Label("检验数值")]
		public static readonly Property<decimal?> CheckValueProperty = P<DataTraceFinInspBillDtl>.Register<decimal?>(e => e.CheckValue);
		/// <summary>
		/// Nullable, so a detail can exist with no numeric reading at all, for example an item
		/// judged only by pass or fail.
		/// </summary>
		public decimal? CheckValue
		{
			get
			{
				return GetProperty(CheckValueProperty);
			}
			set
			{
				SetProperty(CheckValueProperty, value);
			}
		}

		/// <summary>
		/// 检验结果。
		/// </summary>
		[Label("检验结果")]
		public static readonly Property<InspectionResult?> InspectionResultProperty = P<DataTraceFinInspBillDtl>.Register<InspectionResult?>(e => e.InspectionResult);
		/// <summary>
		/// Nullable result for the inspection item; null means no result has been recorded for this
		/// row yet.
		/// </summary>
		public InspectionResult? InspectionResult
		{
			get
			{
				return GetProperty(InspectionResultProperty);
			}
			set
			{
				SetProperty(InspectionResultProperty, value);
			}
		}

		/// <summary>
		/// 条码检验结果。
		/// </summary>
		[Label("条码检验结果")]
		public static readonly Property<InspectionResult?> SampleResultProperty = P<DataTraceFinInspBillDtl>.Register<InspectionResult?>(e => e.SampleResult);
		/// <summary>
		/// A second nullable result kept apart from InspectionResult, labelled as the barcode
		/// (sample) result, so the two can differ on the same row.
		/// </summary>
		public InspectionResult? SampleResult
		{
			get
			{
				return GetProperty(SampleResultProperty);
			}
			set
			{
				SetProperty(SampleResultProperty, value);
			}
		}

		/// <summary>
		/// 结果类型。
		/// </summary>
		[Label("结果类型")]
		public static readonly Property<CheckTag> CheckTagProperty = P<DataTraceFinInspBillDtl>.Register<CheckTag>(e => e.CheckTag);
		/// <summary>
		/// Non-nullable, so a row that never sets it still carries the enum's default value rather
		/// than null.
		/// </summary>
		public CheckTag CheckTag
		{
			get
			{
				return GetProperty(CheckTagProperty);
			}
			set
			{
				SetProperty(CheckTagProperty, value);
			}
		}

		/// <summary>
		/// 检验类别。
		/// </summary>
		[Label("检验类别")]
		public static readonly Property<string> InspectItemClassesProperty = P<DataTraceFinInspBillDtl>.Register<string>(e => e.InspectItemClasses);
		public string InspectItemClasses
		{
			get
			{
				return GetProperty(InspectItemClassesProperty);
			}
			set
			{
				SetProperty(InspectItemClassesProperty, value);
			}
		}

		/// <summary>
		/// 技术要求。
		/// </summary>
		[Label("技术要求")]
		public static readonly Property<string> TechnicalRequirementsProperty = P<DataTraceFinInspBillDtl>.Register<string>(e => e.TechnicalRequirements);
		public string TechnicalRequirements
		{
			get
			{
				return GetProperty(TechnicalRequirementsProperty);
			}
			set
			{
				SetProperty(TechnicalRequirementsProperty, value);
			}
		}

		/// <summary>
		/// 检验依据。
		/// </summary>
		[Label("检验依据")]
		public static readonly Property<string> InspectionBasisProperty = P<DataTraceFinInspBillDtl>.Register<string>(e => e.InspectionBasis);
		public string InspectionBasis
		{
			get
			{
				return GetProperty(InspectionBasisProperty);
			}
			set
			{
				SetProperty(InspectionBasisProperty, value);
			}
		}

		/// <summary>
		/// 检测设备。
		/// </summary>
		[Label("检测设备")]
		public static readonly Property<string> CheckEquipCodesProperty = P<DataTraceFinInspBillDtl>.Register<string>(e => e.CheckEquipCodes);
		public string CheckEquipCodes
		{
			get
			{
				return GetProperty(CheckEquipCodesProperty);
			}
			set
			{
				SetProperty(CheckEquipCodesProperty, value);
			}
		}

		/// <summary>
		/// 设备名称。
		/// </summary>
		[Label("设备名称")]
		public static readonly Property<string> CheckEquipNamesProperty = P<DataTraceFinInspBillDtl>.Register<string>(e => e.CheckEquipNames);
		public string CheckEquipNames
		{
			get
			{
				return GetProperty(CheckEquipNamesProperty);
			}
			set
			{
				SetProperty(CheckEquipNamesProperty, value);
			}
		}

		/// <summary>
		/// 分类检验明细排序。
		/// </summary>
		[Label("分类检验明细排序")]
		public static readonly Property<int> SortIndexProperty = P<DataTraceFinInspBillDtl>.Register<int>(e => e.SortIndex);
		/// <summary>
		/// Plain int order within the row's inspection category; unset rows default to 0 and tie
		/// with one another.
		/// </summary>
		public int SortIndex
		{
			get
			{
				return GetProperty(SortIndexProperty);
			}
			set
			{
				SetProperty(SortIndexProperty, value);
			}
		}

		/// <summary>
		/// 问题描述备注。
		/// </summary>
		[Label("问题描述备注")]
		public static readonly Property<string> CommentProperty = P<DataTraceFinInspBillDtl>.Register<string>(e => e.Comment);
		public string Comment
		{
			get
			{
				return GetProperty(CommentProperty);
			}
			set
			{
				SetProperty(CommentProperty, value);
			}
		}
		#endregion

	}
	#pragma warning restore 660,661

	#region ORM

	/// <summary>
	/// 实体元数据。
	/// </summary>
	internal class DataTraceFinInspBillDtlConfig : EntityConfig<DataTraceFinInspBillDtl>
	{

		protected override void ConfigMeta()
		{
			// MapAllProperties turns every property registered above into a column, so a new
			// registered property also needs a matching column.
			Meta.MapTable("DTRC_FIN_BILL_DTL").MapAllProperties();
			// Index on the parent-id column, the column used to find the details that belong to
			// one bill.
			Meta.Property(DataTraceFinInspBillDtl.FinInspBillIdProperty).ColumnMeta.HasIndex();
			Meta.EnableInvOrg();
		}
	}

	#endregion
}
