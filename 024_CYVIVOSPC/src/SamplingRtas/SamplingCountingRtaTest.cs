/*
 * Defines a root data entity for one counting-type sampling inspection record, held in a mapped
 * table. The record holds a document number, material and supplier codes, the inspection item, the
 * inspector, the nonconforming, defect and sample counts, and the check time. Each value is stored
 * in a registered managed property, and each CLR property only routes get and set through
 * GetProperty and SetProperty. ConditionQueryType ties the entity to
 * SamplingCountingRtaTestCriteria, whose Fetch asks SamplingRtaController for filtered, paged
 * lists of these rows. SamplingCountingRtaTestConfig maps every registered property to table
 * SPC_SAMPLING_C_RTA_TEST.
 */
using System;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.SPC.SamplingRtas;

namespace CYVIVO.SPC.SamplingRtas
{
    /// <summary>
    /// No is the display member, so the inspection number is the text that represents a record. The
    /// condition query type is the criteria class that builds this entity's lists.
    /// </summary>
    [RootEntity]
    [DisplayMember("No")]
    [Serializable]
    [ConditionQueryType(typeof(SamplingCountingRtaTestCriteria))]
    [Label("SPC实时抽样（计数）测试数据表")]
    public class SamplingCountingRtaTest : DataEntity
    {
        #region 属性

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<SamplingCountingRtaTest>.Register(e => e.No);
        /// <summary>
        /// The controller does not filter on No, so the inspection number can be shown but not
        /// searched through the criteria.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SamplingCountingRtaTest>.Register(e => e.ItemCode);
        /// <summary>
        /// SamplingCountingRtaTestCriteria filters ItemCode by substring match, so a stored code
        /// "XA12" is found by the search text "A1".
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<SamplingCountingRtaTest>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> ItemNameProperty = P<SamplingCountingRtaTest>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> UserCodeProperty = P<SamplingCountingRtaTest>.Register(e => e.UserCode);
        public string UserCode
        {
            get { return GetProperty(UserCodeProperty); }
            set { SetProperty(UserCodeProperty, value); }
        }

        /// <summary>
        /// 不合格数
        /// </summary>
        [Label("不合格数")]
        public static readonly Property<int?> NgQtyProperty = P<SamplingCountingRtaTest>.Register(e => e.NgQty);
        /// <summary>
        /// The three counts are nullable, so an unset count reads as null and not 0; callers must
        /// handle null before doing arithmetic, such as dividing NgQty by SampleQty.
        /// </summary>
        public int? NgQty
        {
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        /// <summary>
        /// 缺陷数
        /// </summary>
        [Label("缺陷数")]
        public static readonly Property<int?> FaultQtyProperty = P<SamplingCountingRtaTest>.Register(e => e.FaultQty);
        public int? FaultQty
        {
            get { return GetProperty(FaultQtyProperty); }
            set { SetProperty(FaultQtyProperty, value); }
        }

        /// <summary>
        /// 样本数
        /// </summary>
        [Label("样本数")]
        public static readonly Property<int?> SampleQtyProperty = P<SamplingCountingRtaTest>.Register(e => e.SampleQty);
        public int? SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime> CheckedTimeProperty = P<SamplingCountingRtaTest>.Register(e => e.CheckedTime);
        /// <summary>
        /// CheckedTime is not nullable, so an unset value is default(DateTime); the criteria's date
        /// range compares against this column with inclusive bounds.
        /// </summary>
        public DateTime CheckedTime
        {
            get { return GetProperty(CheckedTimeProperty); }
            set { SetProperty(CheckedTimeProperty, value); }
        }

        #endregion

        #region 附加属性

        #endregion

        #region 方法

        #endregion
    }

    /// <summary>
    /// 对象关系映射配置
    /// </summary>
    internal class SamplingCountingRtaTestConfig : EntityConfig<SamplingCountingRtaTest>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered Property, so a new Register call on this
            // entity also needs a matching column in this table.
            Meta.MapTable("SPC_SAMPLING_C_RTA_TEST").MapAllProperties();

            this.Meta.EnablePhantoms();            
        }
    }
}
