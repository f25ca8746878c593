/*
 * Describes a persisted, queryable root entity that stores placement-day settings for curved wire
 * (曲丝), described by specification model, gram weight, season and item code, with a minimum,
 * maximum and relax day count. The nested config class maps every property to the
 * CurvedPlacementDate table, adds an index on the season column and turns on the framework's
 * phantom support.
 */
using System;

using CYVIVO;
using CYVIVO.Core;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 曲丝摆放天数配置表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("曲丝摆放天数配置表")]
    public class CurvedPlacementDate : DataEntity
    {
        /// <summary>
        /// The specification model is capped at 240 characters by MaxLength.
        /// </summary>
        [Label("规格型号")]
        [MaxLength(240)]
        public static readonly Property<string> SpecificationModelProperty = P<CurvedPlacementDate>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }



        /// <summary>
        /// Gram weight is held as a string rather than a number, so any comparison on it is
        /// textual.
        /// </summary>
        [Label("克重")]
        public static readonly Property<string> GramWeightProperty = P<CurvedPlacementDate>.Register(e => e.GramWeight);
        public string GramWeight
        {
            get { return GetProperty(GramWeightProperty); }
            set { SetProperty(GramWeightProperty, value); }
        }


        /// <summary>
        /// The maximum and minimum day counts are independent integer fields, and nothing in this
        /// class keeps one above the other, so writers of this entity must keep that order
        /// themselves.
        /// </summary>
        [Label("最大摆放天数")]
        public static readonly Property<int> MaxPlacementDateProperty = P<CurvedPlacementDate>.Register(e => e.MaxPlacementDate);
        public int MaxPlacementDate
        {
            get { return GetProperty(MaxPlacementDateProperty); }
            set { SetProperty(MaxPlacementDateProperty, value); }
        }


        [Label("最小摆放天数")]
        public static readonly Property<int> MinPlacementDateProperty = P<CurvedPlacementDate>.Register(e => e.MinPlacementDate);
        public int MinPlacementDate
        {
            get { return GetProperty(MinPlacementDateProperty); }
            set { SetProperty(MinPlacementDateProperty, value); }
        }


        /// <summary>
        /// Season is the only column given an index in ConfigMeta, so lookups that filter by season
        /// can use it.
        /// </summary>
        [Label("季节")]
        public static readonly Property<SeasonEnum> SeasonProperty = P<CurvedPlacementDate>.Register(e => e.Season);
        public SeasonEnum Season
        {
            get { return GetProperty(SeasonProperty); }
            set { SetProperty(SeasonProperty, value); }
        }


        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CurvedPlacementDate>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// The relax day count is stored on its own, next to the two day bounds.
        /// </summary>
        [Label("放宽天数")]
        public static readonly Property<int> RelaxDayProperty = P<CurvedPlacementDate>.Register(e => e.RelaxDay);
        public int RelaxDay
        {
            get { return GetProperty(RelaxDayProperty); }
            set { SetProperty(RelaxDayProperty, value); }
        }
    }

    internal class CurvedPlacementDateConfig : EntityConfig<CurvedPlacementDate>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps each registered property of the entity to a column of the
            // CurvedPlacementDate table.
            this.Meta.MapTable("CurvedPlacementDate").MapAllProperties();
            Meta.Property(CurvedPlacementDate.SeasonProperty).ColumnMeta.HasIndex();
            this.Meta.EnablePhantoms();
        }
    }
}
