/*
 * Holds one requirement row that links a production note and a process to a free-text matter, a
 * free-text requirement and three separate confirmation flags. Each value is stored in a managed
 * property that is registered once as a static field. The instance property for each value only
 * forwards to the base class's get and set calls, keyed by that registration. Each reference is
 * registered twice: once as an id property, and once as an entity property built on that id, so
 * both describe the same link. The flags are independent; this class enforces no order in which
 * production, process and quality confirm.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes
{
    /// <summary>
    /// 生产要求SupGrassRequirement
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产要求")]
    public class SupGrassRequirement : DataEntity
    {
        #region 关联关系属性

        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<SupGrassRequirement>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Normal);
        /// <summary>
        /// The stored reference id is cast to double in the getter. Code that assigns or compares
        /// this id must therefore use a double, not an integer or a string key.
        /// </summary>
        public double ProductionNoteId
        {
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// This property is built on ProductionNoteIdProperty, so the navigable note and
        /// ProductionNoteId are two views of one link, not two stored values.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<SupGrassRequirement>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            // The note is resolved through the registered reference property, not held in a field
            // of this class.
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }


        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<SupGrassRequirement>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// This is the same double-typed id pattern as ProductionNoteId, here for the linked
        /// process.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// This property is paired with ProcessIdProperty the same way ProductionNoteProperty is
        /// paired with ProductionNoteIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<SupGrassRequirement>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        #endregion

        #region 属性

        /// <summary>
        /// 具体事项
        /// </summary>
        [Label("具体事项")]
        public static readonly Property<string> MatterProperty = P<SupGrassRequirement>.Register(e => e.Matter);
        /// <summary>
        /// This is free text describing the item concerned; Requirement below carries the detailed
        /// requirement for it.
        /// </summary>
        public string Matter
        {
            get { return GetProperty(MatterProperty); }
            set { SetProperty(MatterProperty, value); }
        }

        /// <summary>
        /// 具体要求
        /// </summary>
        [Label("具体要求")]
        public static readonly Property<string> RequirementProperty = P<SupGrassRequirement>.Register(e => e.Requirement);
        public string Requirement
        {
            get { return GetProperty(RequirementProperty); }
            set { SetProperty(RequirementProperty, value); }
        }

        /// <summary>
        /// 生产确认
        /// </summary>
        [Label("生产确认")]
        public static readonly Property<bool> ProductionConfirmProperty = P<SupGrassRequirement>.Register(e => e.ProductionConfirm);
        /// <summary>
        /// This is the first of three bool confirmations. Each is set on its own, and none is
        /// checked against the others here.
        /// </summary>
        public bool ProductionConfirm
        {
            get { return GetProperty(ProductionConfirmProperty); }
            set { SetProperty(ProductionConfirmProperty, value); }
        }

        /// <summary>
        /// 工艺确认
        /// </summary>
        [Label("工艺确认")]
        public static readonly Property<bool> ProcessConfirmProperty = P<SupGrassRequirement>.Register(e => e.ProcessConfirm);
        /// <summary>
        /// The process confirmation is stored separately, so it can be true while ProductionConfirm
        /// is still false.
        /// </summary>
        public bool ProcessConfirm
        {
            get { return GetProperty(ProcessConfirmProperty); }
            set { SetProperty(ProcessConfirmProperty, value); }
        }

        /// <summary>
        /// 质量确认
        /// </summary>
        [Label("质量确认")]
        public static readonly Property<bool> QualityConfirmProperty = P<SupGrassRequirement>.Register(e => e.QualityConfirm);
        /// <summary>
        /// Quality confirmation is the third independent flag; no setter here reacts to the other
        /// two.
        /// </summary>
        public bool QualityConfirm
        {
            get { return GetProperty(QualityConfirmProperty); }
            set { SetProperty(QualityConfirmProperty, value); }
        }
        #endregion
    }
}
