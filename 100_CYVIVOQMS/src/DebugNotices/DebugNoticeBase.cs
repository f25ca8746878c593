/*
 * Holds the header of an exception-debugging notice as an abstract root entity, with Details left
 * for each subclass to supply as its own detail list. Every value lives in the framework's
 * property store: each field is a registered static Property read and written through GetProperty
 * and SetProperty. Each link to another entity is two registered properties, an id stored on the
 * notice and an entity property registered against that id, so both sides name the same link. The
 * labelled stages (phenomenon description, production, process and maintenance analyses,
 * improvement confirmation) each carry text, an Employee reference and a time, plus a separate
 * YesNo flag. ContractNo and CustShortName are read-only views drawn through ProductionNote.
 */
#region using
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Common;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Resources.Employees;
#endregion

namespace CYVIVO.QMS.DebugNotices
{
    #region 异常调试通知单基类
    /// <summary>
	/// 异常调试通知单基类。
	/// </summary>
	[Serializable]
    [RootEntity]
    [Label("异常调试通知单基类")]
    public abstract class DebugNoticeBase : DataEntity
    {
        #region 明细集合实体 抽象属性
        /// <summary>
        /// 明细集合。
        /// </summary>
        public abstract EntityList Details { get; }
        #endregion

        #region 属性
        #region 调试单号
        /// <summary>
        /// 调试单号 DebugNo
        /// </summary>
        [Label("调试单号")]
        public static readonly Property<string> DebugNoProperty =
            P<DebugNoticeBase>.Register(e => e.DebugNo);
        /// <summary>
		/// 调试单号
		/// </summary>
		public string DebugNo
        {
            // Reads through DebugNoProperty from the framework's property store, so the value is
            // whatever was last loaded or assigned through that registered property; there is no
            // backing field.
            get { return GetProperty(DebugNoProperty); }
            // Writing through SetProperty keeps the value in the same store the getter reads;
            // assigning any other way would not be seen by GetProperty or by anything else using
            // DebugNoProperty.
            set { SetProperty(DebugNoProperty, value); }
        }
        #endregion 调试单号

        #region 生产通知单

        /// <summary>
        /// 生产通知单 生产通知单Id
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.ProductionNoteId);
        /// <summary>
		/// 生产通知单 生产通知单Id
		/// </summary>
		public double ProductionNoteId
        {
            // The id is held as a nullable ref id but exposed as a plain double, so the cast needs
            // a value to be present when this is read; ProcessId, FactoryId and the Employee ids
            // instead cast to double? and read back null.
            get { return (double)GetRefNullableId(ProductionNoteIdProperty); }
            // Writes the id slot that ProductionNoteProperty was registered against, so assigning
            // a different id here changes which ProductionNote the entity getter below resolves.
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }
        /// <summary>
		/// 生产通知单
		/// </summary>
		public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
		/// 生产通知单
		/// </summary>
		public ProductionNote ProductionNote
        {
            // Resolves the production note from the id held in ProductionNoteIdProperty, the id
            // property this ref property was registered with; ContractNo and CustShortName are
            // also read through this link.
            get { return GetRefEntity(ProductionNoteProperty); }
            // Assigns through the ref-entity property registered with ProductionNoteIdProperty,
            // the same id slot that ProductionNoteId reads and writes.
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
        #endregion 生产通知单

        #region 工序

        /// <summary>
        /// 工序 工序Id
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.ProcessId);
        /// <summary>
		/// 工序 工序Id
		/// </summary>
		public double? ProcessId
        {
            // Cast to double?, so a notice with no process reads back null here instead of needing
            // an id, unlike ProductionNoteId.
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
		/// 工序
		/// </summary>
		public static readonly RefEntityProperty<Process> ProcessProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
		/// 工序
		/// </summary>
		public Process Process
        {
            // Resolves the Process through ProcessIdProperty; when ProcessId is null there is no
            // id to resolve from.
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        #endregion 工序

        #region 机台

        /// <summary>
        /// 机台 机台Id
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.WipResourceId);
        /// <summary>
		/// 机台 机台Id
		/// </summary>
		public double WipResourceId
        {
            // Uses the same non-nullable cast as ProductionNoteId, so the machine id (labelled 机台)
            // has to be set before this getter is used.
            get { return (double)GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }
        /// <summary>
		/// 机台
		/// </summary>
		public static readonly RefEntityProperty<WipResource> WipResourceProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        /// <summary>
		/// 机台
		/// </summary>
		public WipResource WipResource
        {
            // Resolves the machine entity through WipResourceIdProperty, the id property it was
            // registered with, so this and WipResourceId name the same machine.
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }
        #endregion 机台

        #region 班组

        /// <summary>
        /// 班组 班组Id
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.WorkGroupId);
        /// <summary>
		/// 班组 班组Id
		/// </summary>
		public double WorkGroupId
        {
            // Reads through a non-nullable cast as well, which puts the work group with
            // ProductionNoteId and WipResourceId as the references this type exposes as plain
            // doubles.
            get { return (double)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
		/// 班组
		/// </summary>
		public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
		/// 班组
		/// </summary>
		public WorkGroup WorkGroup
        {
            // Resolves the WorkGroup from WorkGroupIdProperty; the Shift value that follows sits
            // in the same region but is a plain value, not part of this reference.
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        #region 班次
        /// <summary>
        /// 班次 Shift
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> ShiftProperty =
            P<DebugNoticeBase>.Register(e => e.Shift);
        /// <summary>
		/// 班次
		/// </summary>
		public WorkShift? Shift
        {
            // Shift is a nullable WorkShift stored as a value rather than a reference; null means
            // no shift has been recorded, and nothing here ties it to WorkGroup.
            get { return GetProperty(ShiftProperty); }
            set { SetProperty(ShiftProperty, value); }
        }
        #endregion 班次
        #endregion 班组

        #region 异常数量
        /// <summary>
        /// 异常数量  ExceptionQty
        /// </summary>
        [Label("异常数量")]
        public static readonly Property<decimal?> ExceptionQtyProperty =
            P<DebugNoticeBase>.Register(e => e.ExceptionQty);
        /// <summary>
		/// 异常数量
		/// </summary>
		public decimal? ExceptionQty
        {
            // ExceptionQty is a nullable decimal, so null (quantity not entered) stays distinct
            // from an explicit zero.
            get { return GetProperty(ExceptionQtyProperty); }
            set { SetProperty(ExceptionQtyProperty, value); }
        }
        #endregion 异常数量

        #region 检验员

        /// <summary>
        /// 检验员 检验员Id
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.InspectorId);
        /// <summary>
		/// 检验员 检验员Id
		/// </summary>
		public double? InspectorId
        {
            // InspectorId and PhInspectorId both refer to Employee and share the label 检验员, but
            // they are separate registered properties; setting one leaves the other unchanged.
            get { return (double?)GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        /// <summary>
		/// 检验员
		/// </summary>
        [Label("检验员")]
        public static readonly RefEntityProperty<Employee> InspectorProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
		/// 检验员
		/// </summary>
		public Employee Inspector
        {
            // Resolves the inspector through InspectorIdProperty only; PhInspector resolves
            // through its own id property.
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }
        #endregion 检验员

        #region 检验时间
        /// <summary>
        /// 检验时间 Inspectime
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectimeProperty =
            P<DebugNoticeBase>.Register(e => e.Inspectime);
        /// <summary>
		/// 检验时间
		/// </summary>
		public DateTime? Inspectime
        {
            // Inspectime is nullable and stored on its own; nothing in this type fills it when the
            // inspector is set.
            get { return GetProperty(InspectimeProperty); }
            set { SetProperty(InspectimeProperty, value); }
        }
        #endregion 检验时间

        #region 单据状态
        /// <summary>
        /// 单据状态 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<InspectionStatusEnum> InspectionStatusProperty =
            P<DebugNoticeBase>.Register(e => e.InspectionStatus);
        /// <summary>
		/// 单据状态
		/// </summary>
		public InspectionStatusEnum InspectionStatus
        {
            // InspectionStatus is the only enum here that is not nullable, so it has no null state
            // and reads back a status value even on a notice nothing has assigned one to.
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }
        #endregion 单据状态

        #region 工厂

        /// <summary>
        /// 工厂 工厂Id
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.FactoryId);
        /// <summary>
		/// 工厂 工厂Id
		/// </summary>
		public double? FactoryId
        {
            // FactoryId is nullable, so a notice may carry no factory; Factory then has no id to
            // resolve from.
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        /// <summary>
		/// 工厂
		/// </summary>
		public static readonly RefEntityProperty<Enterprise> FactoryProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
		/// 工厂
		/// </summary>
		public Enterprise Factory
        {
            // Resolves the Enterprise referenced as the factory through FactoryIdProperty.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }
        #endregion 工厂

        #region 异常现象描述
        /// <summary>
        /// 异常现象描述 异常现象描述
        /// </summary>
        [Label("异常现象描述")]
        public static readonly Property<string> PhDescriptionProperty =
            P<DebugNoticeBase>.Register(e => e.PhDescription);
        /// <summary>
		/// 异常现象描述
		/// </summary>
		public string PhDescription
        {
            // PhDescription has no MaxLength attribute, unlike DefectCodes just below.
            get { return GetProperty(PhDescriptionProperty); }
            set { SetProperty(PhDescriptionProperty, value); }
        }
        #endregion 异常现象描述

        #region 缺陷代码
        /// <summary>
        /// 缺陷代码 DefectCodes
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty =
            P<DebugNoticeBase>.Register(e => e.DefectCodes);
        /// <summary>
		/// 缺陷代码
		/// </summary>
		public string DefectCodes
        {
            // DefectCodes is the only property in this type declaring MaxLength, set on its
            // registration at 2000 characters.
            get { return GetProperty(DefectCodesProperty); }
            set { SetProperty(DefectCodesProperty, value); }
        }
        #endregion 缺陷代码

        #region 缺陷代码
        /// <summary>
        /// 缺陷代码 JoinDefectCodes
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty =
            P<DebugNoticeBase>.Register(e => e.JoinDefectCodes);
        /// <summary>
		/// 缺陷代码
		/// </summary>
		public string JoinDefectCodes
        {
            // JoinDefectCodes shares the 缺陷代码 label with DefectCodes but is a separately
            // registered property with its own storage; writing one does not change the other.
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }
        #endregion 缺陷代码

        #region 缺陷代码描述
        /// <summary>
        /// 缺陷代码描述 JoinDefectCodeDescriptions
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty =
            P<DebugNoticeBase>.Register(e => e.JoinDefectCodeDescriptions);
        /// <summary>
		/// 缺陷代码描述
		/// </summary>
		[Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            // Unlike the neighbouring Join properties, this CLR property also carries its own
            // Label attribute, matching the label on JoinDefectCodeDescriptionsProperty.
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }
        #endregion 缺陷代码描述

        #region 缺陷分类描述
        /// <summary>
        /// 缺陷分类描述 JoinCategoryDescriptions
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescriptionsProperty =
            P<DebugNoticeBase>.Register(e => e.JoinCategoryDescriptions);
        /// <summary>
		/// 缺陷分类描述
		/// </summary>
		public string JoinCategoryDescriptions
        {
            // JoinCategoryDescriptions is a plain string with no declared length limit, stored
            // independently of the defect code fields above.
            get { return GetProperty(JoinCategoryDescriptionsProperty); }
            set { SetProperty(JoinCategoryDescriptionsProperty, value); }
        }
        #endregion 缺陷分类描述

        #region 检验员

        /// <summary>
        /// 检验员 检验员Id
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty PhInspectorIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.PhInspectorId);
        /// <summary>
		/// 检验员 检验员Id
		/// </summary>
		public double? PhInspectorId
        {
            // Stored apart from InspectorId even though both reference Employee; this pair sits
            // with PhDescription and PhInspectime in the phenomenon-description group.
            get { return (double?)GetRefNullableId(PhInspectorIdProperty); }
            set { SetRefNullableId(PhInspectorIdProperty, value); }
        }
        /// <summary>
		/// 检验员
		/// </summary>
        [Label("检验员")]
        public static readonly RefEntityProperty<Employee> PhInspectorProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.PhInspector, PhInspectorIdProperty);
        /// <summary>
		/// 检验员
		/// </summary>
		public Employee PhInspector
        {
            // Resolves through PhInspectorIdProperty, so PhInspector and Inspector can name
            // different employees on the same notice.
            get { return GetRefEntity(PhInspectorProperty); }
            set { SetRefEntity(PhInspectorProperty, value); }
        }
        #endregion 检验员

        #region 检验时间
        /// <summary>
        /// 检验时间 PhInspectime
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> PhInspectimeProperty =
            P<DebugNoticeBase>.Register(e => e.PhInspectime);
        /// <summary>
		/// 检验时间
		/// </summary>
		public DateTime? PhInspectime
        {
            // PhInspectime is nullable and independent of PhInspectorId; nothing here sets it when
            // the inspector changes.
            get { return GetProperty(PhInspectimeProperty); }
            set { SetProperty(PhInspectimeProperty, value); }
        }
        #endregion 检验时间

        #region 生产分析
        /// <summary>
        /// 生产分析 ProductAnalysis
        /// </summary>
        [Label("生产分析")]
        public static readonly Property<string> ProductAnalysisProperty =
            P<DebugNoticeBase>.Register(e => e.ProductAnalysis);
        /// <summary>
		/// 生产分析
		/// </summary>
		public string ProductAnalysis
        {
            // ProductAnalysis opens the first of four stage groups (ProductAnalysis,
            // ProcessAnalysis, PreservatAnalysis, ImproveEffect), each a text followed by an
            // Employee reference labelled 现场值班 and a time labelled 处理时间.
            get { return GetProperty(ProductAnalysisProperty); }
            set { SetProperty(ProductAnalysisProperty, value); }
        }
        #endregion 生产分析

        #region 现场值班

        /// <summary>
        /// 现场值班 现场值班Id
        /// </summary>
        [Label("现场值班")]
        public static readonly IRefIdProperty ProductTorIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.ProductTorId);
        /// <summary>
		/// 现场值班 现场值班Id
		/// </summary>
		public double? ProductTorId
        {
            // Each of the four 现场值班 ids is its own registered property, so ProductTorId,
            // ProcessTorId, PreservatTorId and ImproveTorId can point at different employees or
            // the same one.
            get { return (double?)GetRefNullableId(ProductTorIdProperty); }
            set { SetRefNullableId(ProductTorIdProperty, value); }
        }
        /// <summary>
		/// 现场值班
		/// </summary>
        [Label("现场值班")]
        public static readonly RefEntityProperty<Employee> ProductTorProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.ProductTor, ProductTorIdProperty);
        /// <summary>
		/// 现场值班
		/// </summary>
		public Employee ProductTor
        {
            // Resolves the employee recorded for the production-analysis group through
            // ProductTorIdProperty.
            get { return GetRefEntity(ProductTorProperty); }
            set { SetRefEntity(ProductTorProperty, value); }
        }
        #endregion 现场值班

        #region 处理时间
        /// <summary>
        /// 处理时间 ProductTime
        /// </summary>
        [Label("处理时间")]
        public static readonly Property<DateTime?> ProductTimeProperty =
            P<DebugNoticeBase>.Register(e => e.ProductTime);
        /// <summary>
		/// 处理时间
		/// </summary>
		public DateTime? ProductTime
        {
            // ProductTime is nullable and is not set by assigning ProductTor or ProductAnalysis.
            get { return GetProperty(ProductTimeProperty); }
            set { SetProperty(ProductTimeProperty, value); }
        }
        #endregion 处理时间

        #region 工艺分析
        /// <summary>
        /// 工艺分析 ProcessAnalysis
        /// </summary>
        [Label("工艺分析")]
        public static readonly Property<string> ProcessAnalysisProperty =
            P<DebugNoticeBase>.Register(e => e.ProcessAnalysis);
        /// <summary>
		/// 工艺分析
		/// </summary>
		public string ProcessAnalysis
        {
            // ProcessAnalysis is the text of the second stage group, stored independently of
            // ProductAnalysis.
            get { return GetProperty(ProcessAnalysisProperty); }
            set { SetProperty(ProcessAnalysisProperty, value); }
        }
        #endregion 工艺分析

        #region 现场值班

        /// <summary>
        /// 现场值班 现场值班Id
        /// </summary>
        [Label("现场值班")]
        public static readonly IRefIdProperty ProcessTorIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.ProcessTorId);
        /// <summary>
		/// 现场值班 现场值班Id
		/// </summary>
		public double? ProcessTorId
        {
            // Nullable id; a notice whose process-analysis group has no employee reads back null
            // here.
            get { return (double?)GetRefNullableId(ProcessTorIdProperty); }
            set { SetRefNullableId(ProcessTorIdProperty, value); }
        }
        /// <summary>
		/// 现场值班
		/// </summary>
        [Label("现场值班")]
        public static readonly RefEntityProperty<Employee> ProcessTorProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.ProcessTor, ProcessTorIdProperty);
        /// <summary>
		/// 现场值班
		/// </summary>
		public Employee ProcessTor
        {
            // Resolves through ProcessTorIdProperty, the id registered for this group only.
            get { return GetRefEntity(ProcessTorProperty); }
            set { SetRefEntity(ProcessTorProperty, value); }
        }
        #endregion 现场值班

        #region 处理时间
        /// <summary>
        /// 处理时间 ProcessTime
        /// </summary>
        [Label("处理时间")]
        public static readonly Property<DateTime?> ProcessTimeProperty =
            P<DebugNoticeBase>.Register(e => e.ProcessTime);
        /// <summary>
		/// 处理时间
		/// </summary>
		public DateTime? ProcessTime
        {
            // ProcessTime shares the 处理时间 label with ProductTime, PreservatTime and ImproveTime,
            // but each is a separate registered property.
            get { return GetProperty(ProcessTimeProperty); }
            set { SetProperty(ProcessTimeProperty, value); }
        }
        #endregion 处理时间

        #region 保全分析
        /// <summary>
        /// 保全分析 PreservatAnalysis
        /// </summary>
        [Label("保全分析")]
        public static readonly Property<string> PreservatAnalysisProperty =
            P<DebugNoticeBase>.Register(e => e.PreservatAnalysis);
        /// <summary>
		/// 保全分析
		/// </summary>
		public string PreservatAnalysis
        {
            // PreservatAnalysis is the text of the maintenance-analysis group labelled 保全分析.
            get { return GetProperty(PreservatAnalysisProperty); }
            set { SetProperty(PreservatAnalysisProperty, value); }
        }
        #endregion 保全分析

        #region 现场值班

        /// <summary>
        /// 现场值班 现场值班Id
        /// </summary>
        [Label("现场值班")]
        public static readonly IRefIdProperty PreservatTorIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.PreservatTorId);
        /// <summary>
		/// 现场值班 现场值班Id
		/// </summary>
		public double? PreservatTorId
        {
            // Nullable id for the maintenance-analysis group's employee, stored apart from the
            // other three 现场值班 ids.
            get { return (double?)GetRefNullableId(PreservatTorIdProperty); }
            set { SetRefNullableId(PreservatTorIdProperty, value); }
        }
        /// <summary>
		/// 现场值班
		/// </summary>
        [Label("现场值班")]
        public static readonly RefEntityProperty<Employee> PreservatTorProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.PreservatTor, PreservatTorIdProperty);
        /// <summary>
		/// 现场值班
		/// </summary>
		public Employee PreservatTor
        {
            // Resolves through PreservatTorIdProperty.
            get { return GetRefEntity(PreservatTorProperty); }
            set { SetRefEntity(PreservatTorProperty, value); }
        }
        #endregion 现场值班

        #region 处理时间
        /// <summary>
        /// 处理时间 PreservatTime
        /// </summary>
        [Label("处理时间")]
        public static readonly Property<DateTime?> PreservatTimeProperty =
            P<DebugNoticeBase>.Register(e => e.PreservatTime);
        /// <summary>
		/// 处理时间
		/// </summary>
		public DateTime? PreservatTime
        {
            // Nullable time for the maintenance-analysis group; it stays null until assigned.
            get { return GetProperty(PreservatTimeProperty); }
            set { SetProperty(PreservatTimeProperty, value); }
        }
        #endregion 处理时间

        #region 改善效果确认
        /// <summary>
        /// 改善效果确认 ImproveEffect
        /// </summary>
        [Label("改善效果确认")]
        public static readonly Property<string> ImproveEffectProperty =
            P<DebugNoticeBase>.Register(e => e.ImproveEffect);
        /// <summary>
		/// 改善效果确认
		/// </summary>
		public string ImproveEffect
        {
            // ImproveEffect holds the text labelled 改善效果确认; its outcome is kept separately in
            // EffectResult.
            get { return GetProperty(ImproveEffectProperty); }
            set { SetProperty(ImproveEffectProperty, value); }
        }
        #endregion 改善效果确认

        #region 现场值班

        /// <summary>
        /// 现场值班 现场值班Id
        /// </summary>
        [Label("现场值班")]
        public static readonly IRefIdProperty ImproveTorIdProperty =
            P<DebugNoticeBase>.RegisterRefId(e => e.ImproveTorId);
        /// <summary>
		/// 现场值班 现场值班Id
		/// </summary>
		public double? ImproveTorId
        {
            // Nullable id for the employee recorded against the improvement confirmation.
            get { return (double?)GetRefNullableId(ImproveTorIdProperty); }
            set { SetRefNullableId(ImproveTorIdProperty, value); }
        }
        /// <summary>
		/// 现场值班
		/// </summary>
        [Label("现场值班")]
        public static readonly RefEntityProperty<Employee> ImproveTorProperty =
            P<DebugNoticeBase>.RegisterRef(e => e.ImproveTor, ImproveTorIdProperty);
        /// <summary>
		/// 现场值班
		/// </summary>
		public Employee ImproveTor
        {
            // Resolves through ImproveTorIdProperty, independent of the other three 现场值班
            // references.
            get { return GetRefEntity(ImproveTorProperty); }
            set { SetRefEntity(ImproveTorProperty, value); }
        }
        #endregion 现场值班

        #region 处理时间
        /// <summary>
        /// 处理时间 ImproveTime
        /// </summary>
        [Label("处理时间")]
        public static readonly Property<DateTime?> ImproveTimeProperty =
            P<DebugNoticeBase>.Register(e => e.ImproveTime);
        /// <summary>
		/// 处理时间
		/// </summary>
		public DateTime? ImproveTime
        {
            // ImproveTime is nullable and is not derived from ImproveEffect or ImproveTor.
            get { return GetProperty(ImproveTimeProperty); }
            set { SetProperty(ImproveTimeProperty, value); }
        }
        #endregion 处理时间

        #region 验证结果
        /// <summary>
        /// 验证结果 EffectResult
        /// </summary>
        [Label("验证结果")]
        public static readonly Property<InspectionResult?> EffectResultProperty =
            P<DebugNoticeBase>.Register(e => e.EffectResult);
        /// <summary>
		/// 验证结果
		/// </summary>
		public InspectionResult? EffectResult
        {
            // EffectResult is a nullable InspectionResult, so null keeps "no result recorded"
            // apart from every actual result value.
            get { return GetProperty(EffectResultProperty); }
            set { SetProperty(EffectResultProperty, value); }
        }
        #endregion 验证结果

        #region 驳回节点
        /// <summary>
        /// 驳回节点 EffectRejectNode
        /// </summary>
        [Label("驳回节点")]
        public static readonly Property<InspectionStatusEnum?> EffectRejectNodeProperty =
            P<DebugNoticeBase>.Register(e => e.EffectRejectNode);
        /// <summary>
		/// 驳回节点
		/// </summary>
		public InspectionStatusEnum? EffectRejectNode
        {
            // EffectRejectNode uses InspectionStatusEnum, the same type as InspectionStatus, so it
            // holds a status value; as a nullable it reads null when no node is recorded.
            get { return GetProperty(EffectRejectNodeProperty); }
            set { SetProperty(EffectRejectNodeProperty, value); }
        }
        #endregion 驳回节点

        #region 已填现象描述
        /// <summary>
        /// 已填现象描述 IsPhenomenon
        /// </summary>
        [Label("已填现象描述")]
        public static readonly Property<YesNo?> IsPhenomenonProperty =
            P<DebugNoticeBase>.Register(e => e.IsPhenomenon);
        /// <summary>
		/// 已填现象描述
		/// </summary>
		public YesNo? IsPhenomenon
        {
            // The five YesNo? flags (IsPhenomenon, IsProduct, IsProcess, IsPreservation,
            // IsImprovement) are stored apart from the texts they are labelled after; nothing in
            // this type updates them when those texts change.
            get { return GetProperty(IsPhenomenonProperty); }
            set { SetProperty(IsPhenomenonProperty, value); }
        }
        #endregion 已填现象描述

        #region 已填生产分析
        /// <summary>
        /// 已填生产分析 IsProduct
        /// </summary>
        [Label("已填生产分析")]
        public static readonly Property<YesNo?> IsProductProperty =
            P<DebugNoticeBase>.Register(e => e.IsProduct);
        /// <summary>
		/// 已填生产分析
		/// </summary>
		public YesNo? IsProduct
        {
            // Null here differs from an explicit No; code checking the flag has to handle both
            // states.
            get { return GetProperty(IsProductProperty); }
            set { SetProperty(IsProductProperty, value); }
        }
        #endregion 已填生产分析

        #region 已填工艺分析
        /// <summary>
        /// 已填工艺分析 IsProcess
        /// </summary>
        [Label("已填工艺分析")]
        public static readonly Property<YesNo?> IsProcessProperty =
            P<DebugNoticeBase>.Register(e => e.IsProcess);
        /// <summary>
		/// 已填工艺分析
		/// </summary>
		public YesNo? IsProcess
        {
            get { return GetProperty(IsProcessProperty); }
            set { SetProperty(IsProcessProperty, value); }
        }
        #endregion 已填工艺分析

        #region 已填保全分析
        /// <summary>
        /// 已填保全分析 IsPreservation
        /// </summary>
        [Label("已填保全分析")]
        public static readonly Property<YesNo?> IsPreservationProperty =
            P<DebugNoticeBase>.Register(e => e.IsPreservation);
        /// <summary>
		/// 已填保全分析
		/// </summary>
		public YesNo? IsPreservation
        {
            get { return GetProperty(IsPreservationProperty); }
            set { SetProperty(IsPreservationProperty, value); }
        }
        #endregion 已填保全分析

        #region 已填效果确认
        /// <summary>
        /// 已填效果确认 IsImprovement
        /// </summary>
        [Label("已填效果确认")]
        public static readonly Property<YesNo?> IsImprovementProperty =
            P<DebugNoticeBase>.Register(e => e.IsImprovement);
        /// <summary>
		/// 已填效果确认
		/// </summary>
		public YesNo? IsImprovement
        {
            // Last of the five flags; like the others it is set only by direct assignment.
            get { return GetProperty(IsImprovementProperty); }
            set { SetProperty(IsImprovementProperty, value); }
        }
        #endregion 已填效果确认

        #region 合同号
        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty =
            P<DebugNoticeBase>.RegisterView(e => e.ContractNo, p => p.ProductionNote.ContractNo); 
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            // A view property registered over ProductionNote.ContractNo, so there is no setter;
            // the value follows the referenced production note rather than being written on this
            // notice.
            get { return GetProperty(ContractNoProperty); }
        }
        #endregion

        #region 客户简称
        /// <summary>
        /// 客户简称
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<string> CustShortNameProperty =
            P<DebugNoticeBase>.RegisterView(e => e.CustShortName, p => p.ProductionNote.CustShortName);
        /// <summary>
        /// 客户简称
        /// </summary>
        public string CustShortName
        {
            // Same view pattern as ContractNo, taken from ProductionNote.CustShortName; it changes
            // with the production note this notice points to.
            get { return GetProperty(CustShortNameProperty); }
       }
        #endregion 
        #endregion 属性

    }
    #endregion
}
