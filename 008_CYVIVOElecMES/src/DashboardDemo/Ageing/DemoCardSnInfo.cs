/*
 * Defines the stored record for one card slot of one ageing equipment and maps it to table
 * DEMO_AGEING_CARD_INFO. Each value lives in a static Property<T> field and is read and written
 * through GetProperty and SetProperty, so the CLR properties hold no state of their own. The
 * dashboard import writes one record per sheet row, and records are read back by equipment Code.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.CSM;
using CYVIVO.CSM.Customers;

namespace CYVIVO.Elec.MES.DashboardDemo.Ageing
{
    /// <summary>
    /// 卡位信息
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("卡位信息")]
    public class DemoCardSnInfo: Entity<double>
    {
        #region Entity属性

		/// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码"), MaxLength(100)]
        public static readonly Property<string> CodeProperty = P<DemoCardSnInfo>.Register(e => e.Code);

		/// <summary>
        /// 卡位编码
        /// </summary>
        [Label("卡位编码"), MaxLength(100)]
        public static readonly Property<string> CardSnProperty = P<DemoCardSnInfo>.Register(e => e.CardSn);

		/// <summary>
        /// 使用状态
        /// </summary>
        [Label("使用状态（使用中、闲置）")]
        public static readonly Property<string> UseStateProperty = P<DemoCardSnInfo>.Register(e => e.UseState);

		/// <summary>
        /// 运行状态
        /// </summary>
        [Label("运行状态（正常、异常）")]
        public static readonly Property<string> RunStateProperty = P<DemoCardSnInfo>.Register(e => e.RunState);

		/// <summary>
        /// 异常信息
        /// </summary>
        [Label("异常信息"), MaxLength(100)]
        public static readonly Property<string> AbnormalProperty = P<DemoCardSnInfo>.Register(e => e.Abnormal);

		/// <summary>
        /// 剩余老化时间(小时)
        /// </summary>
        [Label("剩余老化时间(小时)")]
        public static readonly Property<decimal> SurplusTimeProperty = P<DemoCardSnInfo>.Register(e => e.SurplusTime);

		/// <summary>
        /// 剩余老化时间是否为负数
        /// </summary>
        [Label("剩余老化时间是否为负数")]
        public static readonly Property<bool> IsNegativeProperty = P<DemoCardSnInfo>.Register(e => e.IsNegative);

		/// <summary>
        /// SN条码
        /// </summary>
        [Label("SN条码"), MaxLength(100)]
        public static readonly Property<string> SnProperty = P<DemoCardSnInfo>.Register(e => e.Sn);

		/// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码"), MaxLength(100)]
        public static readonly Property<string> ItemCodeProperty = P<DemoCardSnInfo>.Register(e => e.ItemCode);



        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码"), MaxLength(100)]
        public string Code
        {
            // Code is the only link to the equipment. Card-slot lookups select every record whose
            // Code equals the equipment's code, so a record with a mistyped code is never returned
            // for any equipment.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 卡位编码
        /// </summary>
        [Label("卡位编码"), MaxLength(100)]
        public string CardSn
        {
            get { return GetProperty(CardSnProperty); }
            set { SetProperty(CardSnProperty, value); }
        }

        /// <summary>
        /// 使用状态
        /// </summary>
        [Label("使用状态（使用中、闲置）")]
        public string UseState
        {
            // Stored as free text. The label lists 使用中 and 闲置, but nothing in this class restricts
            // the value, so whatever the sheet cell holds is kept.
            get { return GetProperty(UseStateProperty); }
            set { SetProperty(UseStateProperty, value); }
        }

        /// <summary>
        /// 运行状态
        /// </summary>
        [Label("运行状态（正常、异常）")]
        public string RunState
        {
            // Free text like UseState; the label names 正常 and 异常 as the expected values.
            get { return GetProperty(RunStateProperty); }
            set { SetProperty(RunStateProperty, value); }
        }

        /// <summary>
        /// 异常信息
        /// </summary>
        [Label("异常信息"), MaxLength(100)]
        public string Abnormal
        {
            // Capped at 100 characters by MaxLength, like the codes; the state fields carry no
            // length attribute.
            get { return GetProperty(AbnormalProperty); }
            set { SetProperty(AbnormalProperty, value); }
        }

        /// <summary>
        /// 剩余老化时间(小时)
        /// </summary>
        [Label("剩余老化时间(小时)")]
        public decimal SurplusTime
        {
            // Hours are held as a decimal, so fractions such as 1.5 are kept. Negative values are
            // not rejected here.
            get { return GetProperty(SurplusTimeProperty); }
            set { SetProperty(SurplusTimeProperty, value); }
        }

        /// <summary>
        /// 剩余老化时间是否为负数
        /// </summary>
        [Label("剩余老化时间是否为负数")]
        public bool IsNegative
        {
            // Stored separately from SurplusTime and not derived from it, so a record can hold a
            // SurplusTime of -2 with IsNegative false unless the imported row sets both.
            get { return GetProperty(IsNegativeProperty); }
            set { SetProperty(IsNegativeProperty, value); }
        }

        /// <summary>
        /// SN条码
        /// </summary>
        [Label("SN条码"), MaxLength(100)]
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码"), MaxLength(100)]
        public string ItemCode
        {
            // Product code, capped at 100 characters by MaxLength.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
       
        #endregion Entity属性
    }
    
    /// <summary>
    /// 卡位信息
    /// </summary>
    internal class DemoCardSnInfoConfig : EntityConfig<DemoCardSnInfo>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property above into DEMO_AGEING_CARD_INFO, so
            // a property added to this class is persisted as well.
            Meta.MapTable("DEMO_AGEING_CARD_INFO").MapAllProperties();
        }
    }
}
