/*
 * Defines a stored test record that belongs, as a child, to one FixtureBillDetail. It holds a
 * sample location, glue quantities, up to ten test readings, a stored average judgement flag and
 * an online pull-off average. The average of the readings is not stored; it is worked out on read
 * from whichever readings are filled in. The limits and the bill status are read-only view values
 * taken through the parent detail, and through its FixtureBill for the status, so they follow the
 * parent and cannot be set here. FixtureBillTestConfig binds the entity to its table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.Fixtures
{
    /// <summary>
    /// 测试数据
    /// </summary>
    [Serializable, RootEntity]
    [Label("测试数据")]
    public class FixtureBillTest : DataEntity
    {
        #region Domain
        /// <summary>
        /// Parent reference, so each test belongs to exactly one fixture bill detail.
        /// </summary>
        [Label("测试明细")]
        public static readonly IRefIdProperty FixtureBillDetailIdProperty = P<FixtureBillTest>.RegisterRefId(e => e.FixtureBillDetailId, ReferenceType.Parent);
        /// <summary>
        /// The id is exposed as a double, and the getter casts whatever GetRefId returns to double.
        /// </summary>
        public double FixtureBillDetailId
        {
            get { return (double)GetRefId(FixtureBillDetailIdProperty); }
            set { SetRefId(FixtureBillDetailIdProperty, value); }
        }
        /// <summary>
        /// Navigation to the parent detail over the same id, and the source that every view limit
        /// and the bill status below read from.
        /// </summary>
        public static readonly RefEntityProperty<FixtureBillDetail> FixtureBillDetailProperty = P<FixtureBillTest>.RegisterRef(e => e.FixtureBillDetail, FixtureBillDetailIdProperty);
        public FixtureBillDetail FixtureBillDetail
        {
            get { return GetRefEntity(FixtureBillDetailProperty); }
            set { SetRefEntity(FixtureBillDetailProperty, value); }
        }

        [Label("取样位置")]
        public static readonly Property<string> SampleLocationProperty =
            P<FixtureBillTest>.Register(e => e.SampleLocation);
        public string SampleLocation { get { return GetProperty(SampleLocationProperty); } set { this.SetProperty(SampleLocationProperty, value); } }

        /// <summary>
        /// Dry glue quantity for this sample, kept separate from the whole-roll figure below. Both
        /// may be null.
        /// </summary>
        [Label("干胶量")]
        public static readonly Property<decimal?> DryGlueQtyProperty =
            P<FixtureBillTest>.Register(e => e.DryGlueQty);
        public decimal? DryGlueQty { get { return GetProperty(DryGlueQtyProperty); } set { this.SetProperty(DryGlueQtyProperty, value); } }

        [Label("整卷干胶量")]
        public static readonly Property<decimal?> AllDryGlueQtyProperty =
            P<FixtureBillTest>.Register(e => e.AllDryGlueQty);
        public decimal? AllDryGlueQty { get { return GetProperty(AllDryGlueQtyProperty); } set { this.SetProperty(AllDryGlueQtyProperty, value); } }

        /// <summary>
        /// Ten nullable readings; any of them may stay empty, and only the filled ones count toward
        /// AvgValue.
        /// </summary>
        [Label("测试值1")]
        public static readonly Property<decimal?> TestValue1Property =
            P<FixtureBillTest>.Register(e => e.TestValue1);
        public decimal? TestValue1 { get { return GetProperty(TestValue1Property); } set { this.SetProperty(TestValue1Property, value); } }


        [Label("测试值2")]
        public static readonly Property<decimal?> TestValue2Property =
            P<FixtureBillTest>.Register(e => e.TestValue2);
        public decimal? TestValue2 { get { return GetProperty(TestValue2Property); } set { this.SetProperty(TestValue2Property, value); } }

        [Label("测试值3")]
        public static readonly Property<decimal?> TestValue3Property =
            P<FixtureBillTest>.Register(e => e.TestValue3);
        public decimal? TestValue3 { get { return GetProperty(TestValue3Property); } set { this.SetProperty(TestValue3Property, value); } }

        [Label("测试值4")]
        public static readonly Property<decimal?> TestValue4Property =
            P<FixtureBillTest>.Register(e => e.TestValue4);
        public decimal? TestValue4 { get { return GetProperty(TestValue4Property); } set { this.SetProperty(TestValue4Property, value); } }

        [Label("测试值5")]
        public static readonly Property<decimal?> TestValue5Property =
            P<FixtureBillTest>.Register(e => e.TestValue5);
        public decimal? TestValue5 { get { return GetProperty(TestValue5Property); } set { this.SetProperty(TestValue5Property, value); } }

        [Label("测试值6")]
        public static readonly Property<decimal?> TestValue6Property =
            P<FixtureBillTest>.Register(e => e.TestValue6);
        public decimal? TestValue6 { get { return GetProperty(TestValue6Property); } set { this.SetProperty(TestValue6Property, value); } }

        [Label("测试值7")]
        public static readonly Property<decimal?> TestValue7Property =
            P<FixtureBillTest>.Register(e => e.TestValue7);
        public decimal? TestValue7 { get { return GetProperty(TestValue7Property); } set { this.SetProperty(TestValue7Property, value); } }

        [Label("测试值8")]
        public static readonly Property<decimal?> TestValue8Property =
            P<FixtureBillTest>.Register(e => e.TestValue8);
        public decimal? TestValue8 { get { return GetProperty(TestValue8Property); } set { this.SetProperty(TestValue8Property, value); } }

        [Label("测试值9")]
        public static readonly Property<decimal?> TestValue9Property =
            P<FixtureBillTest>.Register(e => e.TestValue9);
        public decimal? TestValue9 { get { return GetProperty(TestValue9Property); } set { this.SetProperty(TestValue9Property, value); } }

        [Label("测试值10")]
        public static readonly Property<decimal?> TestValue10Property =
            P<FixtureBillTest>.Register(e => e.TestValue10);
        public decimal? TestValue10 { get { return GetProperty(TestValue10Property); } set { this.SetProperty(TestValue10Property, value); } }

        /// <summary>
        /// Stored flag, set from outside this class; nothing here works it out from AvgValue or the
        /// limits.
        /// </summary>
        [Label("平均值判定")]
        public static readonly Property<bool> AvgJudgeProperty =
            P<FixtureBillTest>.Register(e => e.AvgJudge);
        public bool AvgJudge { get { return GetProperty(AvgJudgeProperty); } set { this.SetProperty(AvgJudgeProperty, value); } }

        /// <summary>
        /// Read-only computed property: its value comes from GetAvgValue and cannot be assigned.
        /// </summary>
        [Label("平均值")]
        public static readonly Property<decimal?> AvgValueProperty = P<FixtureBillTest>.RegisterReadOnly(e => e.AvgValue, e => e.GetAvgValue());
        public decimal? AvgValue { get { return GetProperty(AvgValueProperty); } }
        /// <summary>
        /// Gathers the ten readings in order, drops the nulls and hands the rest to ToAvgValue.
        /// </summary>
        private decimal? GetAvgValue()
        {
            List<decimal?> dataList = new List<decimal?>(){
            TestValue1,
            TestValue2,
            TestValue3,
            TestValue4,
            TestValue5,
            TestValue6,
            TestValue7,
            TestValue8,
            TestValue9,
            TestValue10
        };
            // For example, with TestValue1 = 2, TestValue3 = 4 and the rest null, two values
            // remain and only those go to ToAvgValue.
            var datas = dataList.FindAll(p => p.HasValue);
            // When every reading is null, the method returns null and ToAvgValue is never called
            // on an empty list.
            if (datas.Count == 0) return null;
            else return datas.ToAvgValue();
        }

        /// <summary>
        /// Stored separately and not derived from the ten readings, unlike AvgValue.
        /// </summary>
        [Label("在线拔脱力平均值")]
        public static readonly Property<decimal?> GlueAvgValueProperty =
            P<FixtureBillTest>.Register(e => e.GlueAvgValue);
        public decimal? GlueAvgValue { get { return GetProperty(GlueAvgValueProperty); } set { this.SetProperty(GlueAvgValueProperty, value); } }


        /// <summary>
        /// View property: the upper glue limit is read from the parent detail, not kept on the test
        /// row.
        /// </summary>
        [Label("胶量上限")]
        public static readonly Property<decimal?> GlueMaxLimitProperty = P<FixtureBillTest>.RegisterView(e => e.GlueMaxLimit, p => p.FixtureBillDetail.GlueMaxLimit);
        public decimal? GlueMaxLimit
        {
            get { return GetProperty(GlueMaxLimitProperty); }
        }

        [Label("胶量下限")]
        public static readonly Property<decimal?> GlueMinLimitProperty = P<FixtureBillTest>.RegisterView(e => e.GlueMinLimit, p => p.FixtureBillDetail.GlueMinLimit);
        public decimal? GlueMinLimit
        {
            get { return GetProperty(GlueMinLimitProperty); }
        }

        /// <summary>
        /// Unlike the glue and tufting limits, the single-filament limits are non-nullable
        /// decimals.
        /// </summary>
        [Label("单根单丝上限")]
        public static readonly Property<decimal> SingleMaxLimitProperty = P<FixtureBillTest>.RegisterView(e => e.SingleMaxLimit, p => p.FixtureBillDetail.SingleMaxLimit);
        public decimal SingleMaxLimit
        {
            get { return GetProperty(SingleMaxLimitProperty); }
        }

        [Label("单根单丝下限")]
        public static readonly Property<decimal> SingleMinLimitProperty = P<FixtureBillTest>.RegisterView(e => e.SingleMinLimit, p => p.FixtureBillDetail.SingleMinLimit);
        public decimal SingleMinLimit
        {
            get { return GetProperty(SingleMinLimitProperty); }
        }

        /// <summary>
        /// Tufting limits are nullable views of the parent detail, like the glue limits.
        /// </summary>
        [Label("单簇单丝上限")]
        public static readonly Property<decimal?> TuftingMaxLimitProperty = P<FixtureBillTest>.RegisterView(e => e.TuftingMaxLimit, p => p.FixtureBillDetail.TuftingMaxLimit);
        public decimal? TuftingMaxLimit
        {
            get { return GetProperty(TuftingMaxLimitProperty); }
        }

        [Label("单簇单丝下限")]
        public static readonly Property<decimal?> TuftingMinLimitProperty = P<FixtureBillTest>.RegisterView(e => e.TuftingMinLimit, p => p.FixtureBillDetail.TuftingMinLimit);
        public decimal? TuftingMinLimit
        {
            get { return GetProperty(TuftingMinLimitProperty); }
        }

        /// <summary>
        /// Reaches two levels up, through the detail to its FixtureBill, so the test shows the
        /// status of the whole bill.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<InspectionStatus?> BillStatusProperty = P<FixtureBillTest>.RegisterView(e => e.BillStatus, p => p.FixtureBillDetail.FixtureBill.BillStatus);
        public InspectionStatus? BillStatus
        {
            get { return GetProperty(BillStatusProperty); }
        }
        #endregion
    }

    /// <summary>
    /// Maps FixtureBillTest to storage for the entity framework used here.
    /// </summary>
    internal class FixtureBillTestConfig : EntityConfig<FixtureBillTest>
    {
        protected override void ConfigMeta()
        {
            // The table name must match the database exactly as spelled. All properties are mapped
            // onto that table.
            Meta.MapTable("PQC_FIXTRURE_INSP_TEST").MapAllProperties();
            // Turns on the framework's phantom support for this entity.
            Meta.EnablePhantoms();
        }
    }
}
