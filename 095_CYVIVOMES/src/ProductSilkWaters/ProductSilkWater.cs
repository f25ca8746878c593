/*
 * Defines the root entity for a finished silk water-deduction standard, identified by its category
 * enum and silk series, with WaterType used as the display member and criteria queries enabled.
 * Values live in registered managed properties. The seasonal deductions and hot-season dates are
 * nullable, so the importer can leave them null when a cell is blank.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MES;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductSilkWaters
{
		/// <summary>
		/// <para>描述：（Entity）</para><para>表：MES_P_Silk_Water - 成品草丝扣水标准</para>
		/// </summary>	
        [Serializable]
        [RootEntity]
        [CriteriaQuery]
        [DisplayMember("WaterType")]
        [Label("成品草丝扣水标准")]
        public class ProductSilkWater : DataEntity
        {    
            /// <summary>
			/// 分类
			/// </summary>		
			[Label("分类"),Required]
            public static readonly Property<WaterTypeEnum> WaterTypeProperty = P<ProductSilkWater>.Register(e => e.WaterType);
            /// <summary>
            /// Stored as WaterTypeEnum. The importer converts the sheet's label text through its
            /// label-to-enum map before assigning it.
            /// </summary>
            public WaterTypeEnum WaterType { get { return GetProperty(WaterTypeProperty); } set { SetProperty(WaterTypeProperty, value); } }//实体属性
            
            /// <summary>
			/// 草丝系列
			/// </summary>		
			[Label("草丝系列"),Required]
            public static readonly Property<string> SilkSeriesProperty = P<ProductSilkWater>.Register(e => e.SilkSeries);
            /// <summary>
            /// Together with WaterType, this forms the pair that the configuration and the importer
            /// both keep unique.
            /// </summary>
            public string SilkSeries { get { return GetProperty(SilkSeriesProperty); } set { SetProperty(SilkSeriesProperty, value); } }//实体属性
            
            /// <summary>
			/// 热季扣水
			/// </summary>		
			[Label("热季扣水")]
            public static readonly Property<decimal?> HotSeasonWaterProperty = P<ProductSilkWater>.Register(e => e.HotSeasonWater);
            /// <summary>
            /// Nullable, so an empty import cell is stored as no value rather than 0.
            /// </summary>
            public decimal? HotSeasonWater { get { return GetProperty(HotSeasonWaterProperty); } set { SetProperty(HotSeasonWaterProperty, value); } }//实体属性
            
            /// <summary>
			/// 冷季扣水
			/// </summary>		
			[Label("冷季扣水")]
            public static readonly Property<decimal?> ColdSeasonWaterProperty = P<ProductSilkWater>.Register(e => e.ColdSeasonWater);
            /// <summary>
            /// Same nullable handling as HotSeasonWater.
            /// </summary>
            public decimal? ColdSeasonWater { get { return GetProperty(ColdSeasonWaterProperty); } set { SetProperty(ColdSeasonWaterProperty, value); } }//实体属性
            
            /// <summary>
			/// 热季开始时间
			/// </summary>		
			[Label("热季开始时间")]
            public static readonly Property<DateTime?> HotSeasonStartTimeProperty = P<ProductSilkWater>.Register(e => e.HotSeasonStartTime);
            /// <summary>
            /// A nullable DateTime that the importer fills with Convert.ToDateTime from cell text.
            /// </summary>
            public DateTime? HotSeasonStartTime { get { return GetProperty(HotSeasonStartTimeProperty); } set { SetProperty(HotSeasonStartTimeProperty, value); } }//实体属性
            
            /// <summary>
			/// 热季结束时间
			/// </summary>		
			[Label("热季结束时间")]
            public static readonly Property<DateTime?> HotSeasonEndTimeProperty = P<ProductSilkWater>.Register(e => e.HotSeasonEndTime);
            /// <summary>
            /// The end of the hot season, nullable like the start.
            /// </summary>
            public DateTime? HotSeasonEndTime { get { return GetProperty(HotSeasonEndTimeProperty); } set { SetProperty(HotSeasonEndTimeProperty, value); } }//实体属性
            
            /// <summary>
			/// 备注
			/// </summary>		
			[Label("备注")]
            public static readonly Property<string> RemarkProperty = P<ProductSilkWater>.Register(e => e.Remark);
            /// <summary>
            /// Free text with no Required mark, so it may be null.
            /// </summary>
            public string Remark { get { return GetProperty(RemarkProperty); } set { SetProperty(RemarkProperty, value); } }//实体属性
            

        }
}
