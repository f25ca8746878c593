/*
 * Defines a stored root entity that links a critical event flow to a process tech type, and
 * optionally to one process tech and one item. Each link is kept as an id property plus an entity
 * property registered against that id, so both describe the same reference. Read-only view
 * properties take codes and names from the linked flow, process tech and item, so a list of rules
 * can show them next to each rule. CriticalEventRuleController reads these rules filtered by
 * process tech type and by the flow's type.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Domain;
using CYVIVO.APS.CriticalEvents.Enums;
using CYVIVO.ObjectModel;
using CYVIVO.EventMessages;

namespace CYVIVO.APS.CriticalEvents
{
    /// <summary>
    /// 关键事件规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQueryAttribute]
    [Label("关键事件规则")]
    public class CriticalEventRule : DataEntity
    {
        #region ProcessTech

        /// <summary>
        /// Nullable reference: a rule can be saved without a process tech, and then the getter
        /// returns null.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechIdProperty = P<CriticalEventRule>.RegisterRefId(e => e.ProcessTechId, ReferenceType.Normal);

        /// <summary>
        /// 工艺Id
        /// </summary>
        public double? ProcessTechId
        {
            get { return (double?)this.GetRefNullableId(ProcessTechIdProperty); }
            set { this.SetRefNullableId(ProcessTechIdProperty, value); }
        }

        /// <summary>
        /// 工艺
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<CriticalEventRule>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        /// <summary>
        /// 工艺
        /// </summary>
        public ProcessTech ProcessTech
        {
            // Entity side of the process tech reference; reading it gives the ProcessTech whose id
            // is ProcessTechId.
            get { return this.GetRefEntity(ProcessTechProperty); }
            set { this.SetRefEntity(ProcessTechProperty, value); }
        }

        #endregion

        #region ProcessTechType

        /// <summary>
        /// Non-nullable, unlike ProcessTechId and ItemId: the getter casts GetRefId to double, so
        /// every rule carries a process tech type, which GetCriticalEventRules filters on.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<CriticalEventRule>.RegisterRefId(e => e.ProcessTechTypeId);
        /// <summary>
        /// 工艺类型Id
        /// </summary>
        public double ProcessTechTypeId
        {
            get { return (double)this.GetRefId(ProcessTechTypeIdProperty); }
            set { this.SetRefId(ProcessTechTypeIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<CriticalEventRule>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);
        /// <summary>
        /// 工艺类型
        /// </summary>
        public ProcessTechType ProcessTechType
        {
            get { return this.GetRefEntity(ProcessTechTypeProperty); }
            set { this.SetRefEntity(ProcessTechTypeProperty, value); }
        }
        #endregion

        #region Item

        /// <summary>
        /// Optional item reference, read through GetRefNullableId like ProcessTechId; null leaves
        /// the rule without an item.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<CriticalEventRule>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料
        /// </summary>
        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<CriticalEventRule>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        #endregion

        #region CriticalEventFlow

        /// <summary>
        /// Required link to the flow; every view property in this region reads through it, and the
        /// controller's flow-type filter joins on it.
        /// </summary>
        public static readonly IRefIdProperty CriticalEventFlowIdProperty = P<CriticalEventRule>.RegisterRefId(e => e.CriticalEventFlowId);
        public double CriticalEventFlowId
        {
            get { return (double)this.GetRefId(CriticalEventFlowIdProperty); }
            set { this.SetRefId(CriticalEventFlowIdProperty, value); }
        }

        public static readonly RefEntityProperty<CriticalEventFlow> CriticalEventFlowProperty = P<CriticalEventRule>.RegisterRef(e => e.CriticalEventFlow, CriticalEventFlowIdProperty);
        public CriticalEventFlow CriticalEventFlow
        {
            get { return this.GetRefEntity(CriticalEventFlowProperty); }
            set { this.SetRefEntity(CriticalEventFlowProperty, value); }
        }


        /// <summary>
        /// View property: the value comes from CriticalEventFlow.Code along the registered path
        /// rather than being set on the rule, so it has only a getter.
        /// </summary>
        [Label("关键事件流程编号")]
        public static readonly Property<string> CriticalEventFlowCodeProperty = P<CriticalEventRule>.RegisterView(e => e.CriticalEventFlowCode, p => p.CriticalEventFlow.Code);
        public string CriticalEventFlowCode
        {
            get { return this.GetProperty(CriticalEventFlowCodeProperty); }
        }

        [Label("关键事件流程名称")]
        public static readonly Property<string> CriticalEventFlowNameProperty = P<CriticalEventRule>.RegisterView(e => e.CriticalEventFlowName, p => p.CriticalEventFlow.Name);
        public string CriticalEventFlowName
        {
            get { return this.GetProperty(CriticalEventFlowNameProperty); }
        }

        /// <summary>
        /// Also a view of the flow, here its CriticalEventFlowType; unlike the other view
        /// properties it exposes a setter.
        /// </summary>
        [Label("流程类型")]
        public static readonly Property<CriticalEventFlowType> CriticalEventFlowTypeProperty = P<CriticalEventRule>.RegisterView(e => e.CriticalEventFlowType, p => p.CriticalEventFlow.CriticalEventFlowType);
        public CriticalEventFlowType CriticalEventFlowType
        {
            get { return this.GetProperty(CriticalEventFlowTypeProperty); }
            set { this.SetProperty(CriticalEventFlowTypeProperty, value); }
        }
        #endregion

        /// <summary>
        /// Process tech code and name follow the optional ProcessTech reference registered above.
        /// </summary>
        [Label("制程工艺编号")]
        public static readonly Property<string> ProcessTechCodeProperty = P<CriticalEventRule>.RegisterView(e => e.ProcessTechCode, p => p.ProcessTech.Code);
        public string ProcessTechCode
        {
            get { return this.GetProperty(ProcessTechCodeProperty); }
        }

        [Label("制程工艺名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<CriticalEventRule>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
        public string ProcessTechName
        {
            get { return this.GetProperty(ProcessTechNameProperty); }
        }

        #region Item


        /// <summary>
        /// Item code and name come from the optional Item reference through the same view
        /// mechanism.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CriticalEventRule>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CriticalEventRule>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        #endregion
    }
}
