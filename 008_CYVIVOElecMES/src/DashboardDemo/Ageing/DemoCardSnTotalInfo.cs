/*
 * Defines the per-equipment card-slot summary stored in DEMO_AGEING_CARD_TOTAL, which is looked up
 * by equipment Code. Its counts are stored as imported and read as one record per equipment.
 * Nothing here computes them from the card-slot rows.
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
    /// 卡位信息统计
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("卡位信息统计")]
    public class DemoCardSnTotalInfo: Entity<double>
    {
        #region Entity属性

		/// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码"), MaxLength(100)]
        public static readonly Property<string> CodeProperty = P<DemoCardSnTotalInfo>.Register(e => e.Code);

		/// <summary>
        /// 卡位总数
        /// </summary>
        [Label("卡位总数")]
        public static readonly Property<int> TotalQtyProperty = P<DemoCardSnTotalInfo>.Register(e => e.TotalQty);

		/// <summary>
        /// 使用中数量
        /// </summary>
        [Label("使用中数量")]
        public static readonly Property<int> UseQtyProperty = P<DemoCardSnTotalInfo>.Register(e => e.UseQty);

		/// <summary>
        /// 闲置数量
        /// </summary>
        [Label("闲置数量")]
        public static readonly Property<int> UnusedQtyProperty = P<DemoCardSnTotalInfo>.Register(e => e.UnusedQty);

		/// <summary>
        /// 异常数量
        /// </summary>
        [Label("异常数量")]
        public static readonly Property<int> AbnormalQtyProperty = P<DemoCardSnTotalInfo>.Register(e => e.AbnormalQty);



        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码"), MaxLength(100)]
        public string Code
        {
            // Lookups take the first record with a matching Code, so if the sheet holds two rows
            // for one equipment, only one of them is shown.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 卡位总数
        /// </summary>
        [Label("卡位总数")]
        public int TotalQty
        {
            // TotalQty is not checked against the other counts. With TotalQty 10, UseQty 6 and
            // UnusedQty 4, the figures agree only because the sheet said so.
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// 使用中数量
        /// </summary>
        [Label("使用中数量")]
        public int UseQty
        {
            get { return GetProperty(UseQtyProperty); }
            set { SetProperty(UseQtyProperty, value); }
        }

        /// <summary>
        /// 闲置数量
        /// </summary>
        [Label("闲置数量")]
        public int UnusedQty
        {
            get { return GetProperty(UnusedQtyProperty); }
            set { SetProperty(UnusedQtyProperty, value); }
        }

        /// <summary>
        /// 异常数量
        /// </summary>
        [Label("异常数量")]
        public int AbnormalQty
        {
            // AbnormalQty is stored on its own; no sum or relation to the other counts is
            // enforced.
            get { return GetProperty(AbnormalQtyProperty); }
            set { SetProperty(AbnormalQtyProperty, value); }
        }
       
        #endregion Entity属性
    }
    
    /// <summary>
    /// 卡位信息统计
    /// </summary>
    internal class DemoCardSnTotalInfoConfig : EntityConfig<DemoCardSnTotalInfo>
    {
        protected override void ConfigMeta()
        {
            // Every registered property maps to a column of DEMO_AGEING_CARD_TOTAL.
            Meta.MapTable("DEMO_AGEING_CARD_TOTAL").MapAllProperties();
        }
    }
}
