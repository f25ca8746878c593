/*
 * Declares the adhesive-backing production note as a root entity that inherits everything from
 * ProductionNote and adds four string properties. Each property is registered once as a static key
 * through P<AdhesiveBackNote>.Register. Its getter and setter go only through GetProperty and
 * SetProperty with that key. AdhesiveBackNoteConfig maps the class to the PROD_NOTE_ORDER table
 * and marks all four properties with DontMapColumn, so they are carried on the entity without
 * their own columns.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// 生产通知单-背胶
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(AdhesiveBackNoteCriteria))]
    [EntityWithConfig(typeof(LabelGenerationConfig))]
    [Label("生产通知单-背胶")]
    public class AdhesiveBackNote : ProductionNote
    {
        #region 属性

        /// <summary>
        /// 工单号集合
        /// </summary>
        [Label("工单号集合")]
        public static readonly Property<string> WorkOrderNosDontMapProperty = P<AdhesiveBackNote>.Register(e => e.WorkOrderNosDontMap);
        /// <summary>
        /// Has no backing field; the value lives in the property store under
        /// WorkOrderNosDontMapProperty.
        /// </summary>
        public string WorkOrderNosDontMap
        {
            get { return GetProperty(WorkOrderNosDontMapProperty); }
            set { SetProperty(WorkOrderNosDontMapProperty, value); }
        }

        /// <summary>
        /// 背胶分类
        /// </summary>
        [Label("背胶分类")]
        public static readonly Property<string> BackAdheWayDontMapProperty = P<AdhesiveBackNote>.Register(e => e.BackAdheWayDontMap);
        /// <summary>
        /// Like the other three properties declared here, it is excluded from column mapping in
        /// AdhesiveBackNoteConfig.
        /// </summary>
        public string BackAdheWayDontMap
        {
            get { return GetProperty(BackAdheWayDontMapProperty); }
            set { SetProperty(BackAdheWayDontMapProperty, value); }

        }

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductTypeDontMapProperty = P<AdhesiveBackNote>.Register(e => e.ProductTypeDontMap);
        public string ProductTypeDontMap
        {
            get { return GetProperty(ProductTypeDontMapProperty); }
            set { SetProperty(ProductTypeDontMapProperty, value); }
        }

        /// <summary>
        /// 簇绒排产
        ///  <para>中文含义：簇绒排产</para>
        /// </summary>
        [Label("簇绒排产")]
        public static readonly Property<string> TuftingScheduDontMapProperty = P<AdhesiveBackNote>.Register(e => e.TuftingScheduDontMap);
        /// <summary>
        /// The getter and setter must use the same registered key, TuftingScheduDontMapProperty, or
        /// reads will not see writes.
        /// </summary>
        public string TuftingScheduDontMap
        {
            get { return GetProperty(TuftingScheduDontMapProperty); }
            set { SetProperty(TuftingScheduDontMapProperty, value); }
        }

        #endregion
    }
}
