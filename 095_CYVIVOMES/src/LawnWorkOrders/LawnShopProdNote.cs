/*
 * Declares the lawn-workshop production note, a root entity that takes its fields from
 * ProductionNote and adds six string properties registered through the managed-property system.
 * Each accessor reads and writes through its static Property field instead of a backing field, so
 * the value lives in the entity's property store. Queries for this entity go through
 * LawnShopProdNoteCriteria. LawnShopProdNoteConfig maps it to the PROD_NOTE_ORDER table and marks
 * all six added properties DontMapColumn, so none of them is saved.
 */
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using System;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Common.Configs;
using CYVIVO.MES.LawnWorkOrders.Configs;
namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 草坪生产车间生产通知单
    /// </summary>
	[Serializable, RootEntity]
	[ConditionQueryType(typeof(LawnShopProdNoteCriteria))]
    [EntityWithConfig(typeof(LabelGenerationConfig))]
    [Label("生产通知单-草坪")]
    public class LawnShopProdNote:ProductionNote
    {
        #region 属性
        /// <summary>
        /// Holds the work order numbers as one string. Like the other five properties here it has
        /// no column, so it carries a value only while code fills it on an object in memory, and it
        /// is not restored when a note is loaded again.
        /// </summary>
        [Label("工单号集合")]
        public static readonly Property<string> WorkOrderNosDontMapProperty = P<LawnShopProdNote>.Register(e => e.WorkOrderNosDontMap);
        public string WorkOrderNosDontMap
        {
           get { return GetProperty(WorkOrderNosDontMapProperty); }
           set { this.SetProperty(WorkOrderNosDontMapProperty, value); }
        }

        [Label("产品型号集合")]
        public static readonly Property<string> ProductTypeDontMapProperty = P<LawnShopProdNote>.Register(e => e.ProductTypeDontMap);
        public string ProductTypeDontMap
        {
           get { return GetProperty(ProductTypeDontMapProperty); }
           set { this.SetProperty(ProductTypeDontMapProperty, value); }
        }

        [Label("织距集合")]
        public static readonly Property<string> StitchRateDontMapProperty = P<LawnShopProdNote>.Register(e => e.StitchRateDontMap);
        public string StitchRateDontMap
        {
           get { return GetProperty(StitchRateDontMapProperty); }
           set { this.SetProperty(StitchRateDontMapProperty, value); }
        }

        [Label("幅宽集合")]
        public static readonly Property<string> ProdWidthDontMapProperty = P<LawnShopProdNote>.Register(e => e.ProdWidthDontMap);
        public string ProdWidthDontMap
        {
           get { return GetProperty(ProdWidthDontMapProperty); }
           set { this.SetProperty(ProdWidthDontMapProperty, value); }
        }

        [Label("编织方式集合")]
        public static readonly Property<string> WeavingTypesDontMapProperty = P<LawnShopProdNote>.Register(e => e.WeavingTypesDontMap);
        public string WeavingTypesDontMap
        {
           get { return GetProperty(WeavingTypesDontMapProperty); }
           set { this.SetProperty(WeavingTypesDontMapProperty, value); }
        }

        /// <summary>
        /// The label names a single category, not a set, yet this is a plain string like the
        /// others. LawnShopProdNoteConfig also leaves it without a column.
        /// </summary>
        [Label("背胶分类")]
        public static readonly Property<string> BackAdheWayDontMapProperty = P<LawnShopProdNote>.Register(e => e.BackAdheWayDontMap);
        public string BackAdheWayDontMap
        {
           get { return GetProperty(BackAdheWayDontMapProperty); }
           set { this.SetProperty(BackAdheWayDontMapProperty, value); }
        }
        #endregion
    }
}
