/*
 * Defines a root data entity for one sampling inspection record that stores a single measured test
 * value instead of counts. It has the same identifying fields as the counting record: inspection
 * number, material, supplier, inspection item, inspector and check time. Properties are registered
 * managed properties read and written through GetProperty and SetProperty. SamplingRtaTestCriteria
 * is its query type and goes through SamplingRtaController for filtered, paged lists.
 * SamplingRtaTestConfig maps every property to table SPC_SAMPLING_RTA_TEST.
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
    /// No is the display member, so the inspection number is the text that represents a record.
    /// Lists are built through SamplingRtaTestCriteria.
    /// </summary>
    [RootEntity]
    [DisplayMember("No")]
    [Serializable]
    [ConditionQueryType(typeof(SamplingRtaTestCriteria))]
    [Label("SPC实时抽样测试数据表")]
    public class SamplingRtaTest : DataEntity
    {
        #region 属性

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<SamplingRtaTest>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SamplingRtaTest>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<SamplingRtaTest>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> ItemNameProperty = P<SamplingRtaTest>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> UserCodeProperty = P<SamplingRtaTest>.Register(e => e.UserCode);
        public string UserCode
        {
            get { return GetProperty(UserCodeProperty); }
            set { SetProperty(UserCodeProperty, value); }
        }

        /// <summary>
        /// 测试值
        /// </summary>
        [Label("测试值")]
        public static readonly Property<double> CheckValueProperty = P<SamplingRtaTest>.Register(e => e.CheckValue);
        /// <summary>
        /// CheckValue is a non-nullable double, so an unset value reads as 0.0 and looks the same
        /// as a real zero measurement.
        /// </summary>
        public double CheckValue
        {
            get { return GetProperty(CheckValueProperty); }
            set { SetProperty(CheckValueProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime> CheckedTimeProperty = P<SamplingRtaTest>.Register(e => e.CheckedTime);
        /// <summary>
        /// An unset CheckedTime is default(DateTime), which falls outside the criteria's default
        /// two-week window.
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
    internal class SamplingRtaTestConfig : EntityConfig<SamplingRtaTest>
    {
        protected override void ConfigMeta()
        {
            // Every registered property becomes a column of this table, so adding a property also
            // needs a schema column.
            Meta.MapTable("SPC_SAMPLING_RTA_TEST").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
