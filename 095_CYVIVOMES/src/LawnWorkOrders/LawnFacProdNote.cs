/*
 * Extends ProductionNote with four string properties for the lawn plan note, adding no behaviour
 * of its own. Each property is registered once as a static Property<string> field and read or
 * written through GetProperty/SetProperty, so its value lives in the entity's property store
 * rather than in a backing field. The class attributes link the entity to a criteria query type, a
 * printable type and several config types.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.MES.LawnWorkOrders.Printables;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using System;
using CYVIVO.Domain;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 计划签单-草坪
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(LawnFacProdNoteCriteria))]
    [EntityWithConfig(typeof(LabelGenerationConfig))]
    [EntityWithConfig(typeof(ProductionNoteNoConfig))]
    [EntityWithConfig(typeof(ProductNoteBatchWhConfig))]
    [BillPrintable(typeof(LawnFacProdNotePrintable))]
    [EntityWithConfig(typeof(LawnFacProdNoteTemplateConfig))]
    [Label("计划签单-草坪")]
    public class LawnFacProdNote : ProductionNote
    {
        /// <summary>
        /// 属性 工单号集合
        /// </summary>
        [Label("工单号集合")]
        public static readonly Property<string> WorkOrderNosDontMapProperty = P<LawnFacProdNote>.Register(e => e.WorkOrderNosDontMap);

        /// <summary>
        /// 属性 工单号集合
        /// </summary>
        public string WorkOrderNosDontMap
        {
            // Reads from the property store keyed by WorkOrderNosDontMapProperty, so the getter
            // and setter must name the same static field; a value that was never set comes back as
            // the store's default.
            get { return GetProperty(WorkOrderNosDontMapProperty); }
            set { SetProperty(WorkOrderNosDontMapProperty, value); }
        }


        /// <summary>
        /// 属性 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecModelDontMapProperty = P<LawnFacProdNote>.Register(e => e.SpecModelDontMap);

        /// <summary>
        /// 属性 规格型号
        /// </summary>
        public string SpecModelDontMap
        {
            // The accessors follow the same pattern, keyed by SpecModelDontMapProperty.
            get { return GetProperty(SpecModelDontMapProperty); }
            set { SetProperty(SpecModelDontMapProperty, value); }
        }


        /// <summary>
        /// 属性 背胶分类
        /// </summary>
        [Label("背胶分类")]
        public static readonly Property<string> BackAdheWayDontMapProperty = P<LawnFacProdNote>.Register(e => e.BackAdheWayDontMap);

        /// <summary>
        /// 属性 背胶分类
        /// </summary>
        public string BackAdheWayDontMap
        {
            // Keyed by BackAdheWayDontMapProperty; the value is plain text, and nothing here
            // checks it against a fixed set of values.
            get { return GetProperty(BackAdheWayDontMapProperty); }
            set { SetProperty(BackAdheWayDontMapProperty, value); }
        }

        /// <summary>
        /// 属性 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductTypeDontMapProperty = P<LawnFacProdNote>.Register(e => e.ProductTypeDontMap);

        /// <summary>
        /// 属性 产品型号
        /// </summary>
        public string ProductTypeDontMap
        {
            // Keyed by ProductTypeDontMapProperty, like the three string properties above it.
            get { return GetProperty(ProductTypeDontMapProperty); }
            set { SetProperty(ProductTypeDontMapProperty, value); }
        }
    }
}
