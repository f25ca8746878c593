/*
 * Defines a quality record for one retest of a fixture inspection detail, together with the
 * mapping that stores it in a database table. The record points to its parent detail through a
 * reference id and a paired entity property. It holds up to ten measured test values and derives a
 * read-only average from those that are filled in. Its limit, status and solution fields are read
 * through the linked detail, and the status through that detail's parent bill, so they have no
 * setters here. The config class further down maps every registered property to one table.
 */
namespace CYVIVO.PQC.Fixtures
{
	using CYVIVO.Core.Lib;
	using CYVIVO.Core.Lib.Extent;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using CYVIVO.QMS.Common;
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	/// Registered as a root entity, so it is looked up and saved on its own rather than only as a
	/// child inside another aggregate.
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("工装拔脱力复测明细")]
	public class FixtureBillReTest : DataEntity
	{
		#region 测试明细
		/// <summary>
		/// Holds the key of the parent detail that this retest belongs to; the entity property
		/// below resolves the same link into an object.
		/// </summary>
		[Label("测试明细")]
		public static readonly IRefIdProperty FixtureBillDetailIdProperty = P<FixtureBillReTest>.RegisterRefId(e => e.FixtureBillDetailId, ReferenceType.Strong);
		public double FixtureBillDetailId
		{
			get => (double)GetRefId(FixtureBillDetailIdProperty);
			set => SetRefId(FixtureBillDetailIdProperty, value);
		}
		
		/// <summary>
		/// Built on FixtureBillDetailIdProperty, so setting either the id or the entity describes
		/// the same link; every view property below reads through this reference.
		/// </summary>
		public static readonly RefEntityProperty<FixtureBillDetail> FixtureBillDetailProperty = P<FixtureBillReTest>.RegisterRef(e => e.FixtureBillDetail, FixtureBillDetailIdProperty);
		public FixtureBillDetail FixtureBillDetail
		{
			get => GetRefEntity(FixtureBillDetailProperty);
			set => SetRefEntity(FixtureBillDetailProperty, value);
		}
		#endregion 测试明细
		
		[Label("取样位置")]
		public static readonly Property<string> SampleLocationProperty =
		    P<FixtureBillReTest>.Register(e => e.SampleLocation);
		public string SampleLocation
		{
		    get { return GetProperty(SampleLocationProperty); }
		    set { SetProperty(SampleLocationProperty, value); }
		}
		
		/// <summary>
		/// A stored input value that nothing in this class reads; it takes no part in the average.
		/// </summary>
		[Label("干胶量")]
		public static readonly Property<decimal?> DryGlueQtyProperty =
		    P<FixtureBillReTest>.Register(e => e.DryGlueQty);
		public decimal? DryGlueQty
		{
		    get { return GetProperty(DryGlueQtyProperty); }
		    set { SetProperty(DryGlueQtyProperty, value); }
		}
		
		[Label("整卷干胶量")]
		public static readonly Property<decimal?> AllDryGlueQtyProperty =
		    P<FixtureBillReTest>.Register(e => e.AllDryGlueQty);
		public decimal? AllDryGlueQty
		{
		    get { return GetProperty(AllDryGlueQtyProperty); }
		    set { SetProperty(AllDryGlueQtyProperty, value); }
		}
		
		/// <summary>
		/// TestValue1 to TestValue10 are optional slots; any of them may stay null, and only filled
		/// slots count toward AvgValue.
		/// </summary>
		[Label("测试值1")]
		public static readonly Property<decimal?> TestValue1Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue1);
		public decimal? TestValue1
		{
		    get { return GetProperty(TestValue1Property); }
		    set { SetProperty(TestValue1Property, value); }
		}
		
		[Label("测试值2")]
		public static readonly Property<decimal?> TestValue2Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue2);
		public decimal? TestValue2
		{
		    get { return GetProperty(TestValue2Property); }
		    set { SetProperty(TestValue2Property, value); }
		}
		
		[Label("测试值3")]
		public static readonly Property<decimal?> TestValue3Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue3);
		public decimal? TestValue3
		{
		    get { return GetProperty(TestValue3Property); }
		    set { SetProperty(TestValue3Property, value); }
		}
		
		[Label("测试值4")]
		public static readonly Property<decimal?> TestValue4Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue4);
		public decimal? TestValue4
		{
		    get { return GetProperty(TestValue4Property); }
		    set { SetProperty(TestValue4Property, value); }
		}
		
		[Label("测试值5")]
		public static readonly Property<decimal?> TestValue5Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue5);
		public decimal? TestValue5
		{
		    get { return GetProperty(TestValue5Property); }
		    set { SetProperty(TestValue5Property, value); }
		}
		
		[Label("测试值6")]
		public static readonly Property<decimal?> TestValue6Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue6);
		public decimal? TestValue6
		{
		    get { return GetProperty(TestValue6Property); }
		    set { SetProperty(TestValue6Property, value); }
		}
		
		[Label("测试值7")]
		public static readonly Property<decimal?> TestValue7Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue7);
		public decimal? TestValue7
		{
		    get { return GetProperty(TestValue7Property); }
		    set { SetProperty(TestValue7Property, value); }
		}
		
		[Label("测试值8")]
		public static readonly Property<decimal?> TestValue8Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue8);
		public decimal? TestValue8
		{
		    get { return GetProperty(TestValue8Property); }
		    set { SetProperty(TestValue8Property, value); }
		}
		
		[Label("测试值9")]
		public static readonly Property<decimal?> TestValue9Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue9);
		public decimal? TestValue9
		{
		    get { return GetProperty(TestValue9Property); }
		    set { SetProperty(TestValue9Property, value); }
		}
		
		[Label("测试值10")]
		public static readonly Property<decimal?> TestValue10Property =
		    P<FixtureBillReTest>.Register(e => e.TestValue10);
		public decimal? TestValue10
		{
		    get { return GetProperty(TestValue10Property); }
		    set { SetProperty(TestValue10Property, value); }
		}
		
		/// <summary>
		/// Stored separately from AvgValue: this class never derives the flag from the average or
		/// from the limits, so callers must set it themselves.
		/// </summary>
		[Label("平均值判定")]
		public static readonly Property<bool> AvgJudgeProperty =
		    P<FixtureBillReTest>.Register(e => e.AvgJudge);
		public bool AvgJudge
		{
		    get { return GetProperty(AvgJudgeProperty); }
		    set { SetProperty(AvgJudgeProperty, value); }
		}
		
		/// <summary>
		/// Registered read-only with GetAvgValue as its source, so it has no setter and its value
		/// comes from the ten test values, not from a stored field.
		/// </summary>
		[Label("平均值")]
		public static readonly Property<decimal?> AvgValueProperty =
		    P<FixtureBillReTest>.RegisterReadOnly(e => e.AvgValue, e => e.GetAvgValue());
		public decimal? AvgValue
		{
		    get { return GetProperty(AvgValueProperty); }
		}
		
		/// <summary>
		/// Collects the ten slots in order and keeps only the non-null ones, so an unfilled slot is
		/// never counted as zero. For example, with only TestValue1 = 12 and TestValue4 = 18 set,
		/// the list passed on holds two entries, not ten.
		/// </summary>
		private decimal? GetAvgValue()
		{
		    // 有值的列表
		    var list = (new List<decimal?>() { TestValue1, TestValue2, TestValue3, TestValue4, TestValue5,
		            TestValue6, TestValue7, TestValue8, TestValue9, TestValue10 }).FindAll(p => p.HasValue);
		    // With no measured value at all, the method returns null instead of calling ToAvgValue
		    // on an empty list, so the average shows as empty rather than zero.
		    if (list.Count == 0)
		        return null;
		
		    // 求平均值
		    return list.ToAvgValue();
		}

		/// <summary>
		/// Unlike AvgValue, this average is stored and set from outside; it is not computed from
		/// TestValue1 to TestValue10.
		/// </summary>
		[Label("在线拔脱力平均值")]
		public static readonly Property<decimal?> GlueAvgValueProperty =
		  P<FixtureBillReTest>.Register(e => e.GlueAvgValue);
		public decimal? GlueAvgValue
		{
			get { return GetProperty(GlueAvgValueProperty); }
			set { SetProperty(GlueAvgValueProperty, value); }
		}

		
		[Label("备注")]
		public static readonly Property<string> RemarkProperty =
		    P<FixtureBillReTest>.Register(e => e.Remark);
		public string Remark
		{
		    get { return GetProperty(RemarkProperty); }
		    set { SetProperty(RemarkProperty, value); }
		}
		
		/// <summary>
		/// This and the limit properties below come from the linked FixtureBillDetail and are not
		/// stored on this record. They change when the detail changes, and they cannot be set here.
		/// </summary>
		[Label("胶量上限")]
		public static readonly Property<decimal?> GlueMaxLimitProperty =
		  P<FixtureBillReTest>.RegisterView(e => e.GlueMaxLimit, p => p.FixtureBillDetail.GlueMaxLimit);
		public decimal? GlueMaxLimit
		{
		  get { return GetProperty(GlueMaxLimitProperty); }
		  
		}
		
		[Label("胶量下限")]
		public static readonly Property<decimal?> GlueMinLimitProperty =
		  P<FixtureBillReTest>.RegisterView(e => e.GlueMinLimit, p => p.FixtureBillDetail.GlueMinLimit);
		public decimal? GlueMinLimit
		{
		  get { return GetProperty(GlueMinLimitProperty); }
		  
		}
		
		/// <summary>
		/// The single-limit pair is declared as non-nullable decimal, while the glue and tufting
		/// limits are nullable, so the types follow the matching fields on the detail.
		/// </summary>
		[Label("单根单丝上限")]
		public static readonly Property<decimal> SingleMaxLimitProperty =
		  P<FixtureBillReTest>.RegisterView(e => e.SingleMaxLimit, p => p.FixtureBillDetail.SingleMaxLimit);
		public decimal SingleMaxLimit
		{
			get { return GetProperty(SingleMaxLimitProperty); }
			
		}
		
		[Label("单根单丝下限")]
		public static readonly Property<decimal> SingleMinLimitProperty =
		  P<FixtureBillReTest>.RegisterView(e => e.SingleMinLimit, p => p.FixtureBillDetail.SingleMinLimit);
		public decimal SingleMinLimit
		{
			get { return GetProperty(SingleMinLimitProperty); }

		}
		
		[Label("单簇单丝上限")]
		public static readonly Property<decimal?> TuftingMaxLimitProperty =
		  P<FixtureBillReTest>.RegisterView(e => e.TuftingMaxLimit, p => p.FixtureBillDetail.TuftingMaxLimit);
		public decimal? TuftingMaxLimit
		{
			get { return GetProperty(TuftingMaxLimitProperty); }

		}
		
		[Label("单簇单丝下限")]
		public static readonly Property<decimal?> TuftingMinLimitProperty =
		  P<FixtureBillReTest>.RegisterView(e => e.TuftingMinLimit, p => p.FixtureBillDetail.TuftingMinLimit);
		public decimal? TuftingMinLimit
		{
			get { return GetProperty(TuftingMinLimitProperty); }

		}

		/// <summary>
		/// Reaches two links away, through the detail to its FixtureBill, so the status reflects
		/// the whole bill and not this retest alone.
		/// </summary>
		[Label("订单状态")]
		public static readonly Property<InspectionStatus?> BillStatusProperty =
		  P<FixtureBillReTest>.RegisterView(e => e.BillStatus, p => p.FixtureBillDetail.FixtureBill.BillStatus);
		public InspectionStatus? BillStatus
		{
		  get { return GetProperty(BillStatusProperty); }

		}

		/// <summary>
		/// The handling plan is read from the linked detail, so every retest under the same detail
		/// shows the same value.
		/// </summary>
		[Label("处理方案")]
		public static readonly Property<FixtureSolutionType?> SolutionTypeProperty =
		  P<FixtureBillReTest>.RegisterView(e => e.SolutionType, p => p.FixtureBillDetail.SolutionType);
		public FixtureSolutionType? SolutionType
		{
			get { return GetProperty(SolutionTypeProperty); }

		}
	}
}


namespace CYVIVO.PQC.Fixtures
{
	using global::CYVIVO.MetaModel;
	using global::System;
	
	/// <summary>
	/// Supplies the persistence metadata for FixtureBillReTest and is picked up through its
	/// EntityConfig base class rather than being called directly.
	/// </summary>
	internal class FixtureBillReTestConfig : EntityConfig<FixtureBillReTest>
	{
	    protected override void ConfigMeta()
	    {
	        // Binds the entity to table PQC_FIXTRURE_INSP_RETEST, and MapAllProperties maps the
	        // registered properties to columns without listing them one by one. The table name
	        // must stay spelled exactly as in the database.
	        Meta.MapTable("PQC_FIXTRURE_INSP_RETEST").MapAllProperties();
	        Meta.EnablePhantoms();
	    }
	}
}
