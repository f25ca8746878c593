/*
 * Defines the forecast offset project, a root entity that holds identifying text, an ordering
 * number, two optional offsets with a unit, and an ATO flag. Each value lives in a registered
 * static property and is read or written through GetProperty and SetProperty, so the public
 * properties keep no state of their own. The internal config class at the end maps every
 * registered property to table APS_FORECAST_PROJECT and enables phantoms for this entity.
 */
using System;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ForecastProjects
{
    /// <summary>
    /// 预测冲销方案数据实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("预测冲销方案")]
    public class ForecastProject : DataEntity
    {
        /// <summary>
        /// 方案编码
        /// </summary>		
        [Label("方案编码")]
        [Required, NotDuplicate]
        public static readonly Property<string> CodeProperty = P<ForecastProject>.Register(e => e.Code);
        /// <summary>
        /// The attributes on CodeProperty mark the code as required and not to be duplicated across
        /// projects, while NameProperty below is only marked required.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 方案名称
        /// </summary>		
        [Label("方案名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<ForecastProject>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 显示顺序
        /// </summary>		
        [Label("显示顺序")]
        public static readonly Property<int> DisplayOrderProperty = P<ForecastProject>.Register(e => e.DisplayOrder);
        public int DisplayOrder
        {
            get { return GetProperty(DisplayOrderProperty); }
            set { SetProperty(DisplayOrderProperty, value); }
        }

        /// <summary>
        /// 向前偏移量
        /// </summary>		
        [Label("向前偏移量")]
        public static readonly Property<int?> ForwardOffsetProperty = P<ForecastProject>.Register(e => e.ForwardOffset);
        /// <summary>
        /// Both offsets are nullable ints, unlike DisplayOrder, so a project can leave either
        /// offset unset.
        /// </summary>
        public int? ForwardOffset
        {
            get { return GetProperty(ForwardOffsetProperty); }
            set { SetProperty(ForwardOffsetProperty, value); }
        }

        /// <summary>
        /// 向后偏移量
        /// </summary>		
        [Label("向后偏移量")]
        public static readonly Property<int?> BackwardOffsetProperty = P<ForecastProject>.Register(e => e.BackwardOffset);
        public int? BackwardOffset
        {
            get { return GetProperty(BackwardOffsetProperty); }
            set { SetProperty(BackwardOffsetProperty, value); }
        }

        /// <summary>
        /// ATO预测冲销
        /// </summary>		
        [Label("ATO预测冲销")]
        public static readonly Property<bool> IsAtoProperty = P<ForecastProject>.Register(e => e.IsAto);
        public bool IsAto
        {
            get { return GetProperty(IsAtoProperty); }
            set { SetProperty(IsAtoProperty, value); }
        }

        /// <summary>
        /// 偏移量单位
        /// </summary>		
        [Label("偏移量单位")]
        public static readonly Property<CYVIVO.APS.Kitting.ForecastProjects.Enums.OffsetUnit> OffsetUnitProperty = P<ForecastProject>.Register(e => e.OffsetUnit);
        public CYVIVO.APS.Kitting.ForecastProjects.Enums.OffsetUnit OffsetUnit
        {
            get { return GetProperty(OffsetUnitProperty); }
            set { SetProperty(OffsetUnitProperty, value); }
        }
    }

    /// <summary>
    /// Internal, so only this assembly sees the storage mapping for ForecastProject.
    /// </summary>
    internal class ForecastProjectConfig : EntityConfig<ForecastProject>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_FORECAST_PROJECT").MapAllProperties();
            // Phantoms are enabled here, the opposite of the setting on SaleOrderFore and
            // SaleOrderForeDetail.
            Meta.EnablePhantoms();
        }
    }
}
