/*
 * Defines the common persisted shape of an FMEA analysis element as a serializable root entity.
 * Each value is registered once as a static managed property, and the instance properties read and
 * write through GetProperty and SetProperty rather than backing fields. Links to an FmeaElement
 * and an FmeaRangePlan are each stored as an id property paired with an entity property registered
 * against that id. FmeaType is a read-only view value, reached through the plan's standard instead
 * of being stored on the element.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.FmeaElementCore
{
    /// <summary>
    /// 元素分析基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("分析元素基类")]
    public class FmeaElementAnalyseBase : DataEntity
    {
        /// <summary>
        /// 是否聚焦元素
        /// </summary>
        [Label("是否聚焦元素")]
        public static readonly Property<bool> IsFocusProperty = P<FmeaElementAnalyseBase>.Register(e => e.IsFocus);
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<FmeaElementAnalyseBase>.Register(e => e.Name);
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<FmeaElementAnalyseBase>.Register(e => e.Code);
        /// <summary>
        /// 是否可编辑
        /// </summary>
        [Label("是否可编辑")]
        public static readonly Property<bool> DisableEditProperty = P<FmeaElementAnalyseBase>.Register(e => e.DisableEdit);
        /// <summary>
        /// 第一轮是否已完成
        /// </summary>
        [Label("第一轮是否已完成")]
        public static readonly Property<bool> IsFinishedProperty = P<FmeaElementAnalyseBase>.Register(e => e.IsFinished);
        /// <summary>
        /// FMEA阶段
        /// </summary>
        [Label("FMEA阶段")]
        public static readonly Property<FMEAStage?> UpdateStageProperty = P<FmeaElementAnalyseBase>
            .Register(e => e.UpdateStage);
        /// <summary>
        /// 元素更新状态
        /// </summary>
        [Label("元素更新状态")]
        public static readonly Property<ElementUpdateStatus> ElementUpdateStatusProperty =
            P<FmeaElementAnalyseBase>.Register(e => e.ElementUpdateStatus);
        /// <summary>
        /// 被哪一个焦点元素修改
        /// </summary>
        public static readonly Property<double?> UpdateByFocusElementIdProperty =
            P<FmeaElementAnalyseBase>.Register(e => e.UpdateByFocusElementId);
        /// <summary>
        /// 被哪一个焦点元素修改-名称
        /// </summary>
        public static readonly Property<string> UpdateByFocusElementNameProperty =
            P<FmeaElementAnalyseBase>.Register(e => e.UpdateByFocusElementName);

        /// <summary>
        /// FmeaElementId and FmeaElement form one reference: the id property holds the key, and the
        /// entity property is registered against it, so both describe the same link.
        /// </summary>
        public static readonly IRefIdProperty FmeaElementIdProperty =
            P<FmeaElementAnalyseBase>.RegisterRefId(e => e.FmeaElementId);
        public static readonly RefEntityProperty<FmeaElement> FmeaElementProperty =
            P<FmeaElementAnalyseBase>.RegisterRef(e => e.FmeaElement, FmeaElementIdProperty);

        /// <summary>
        /// This is the same id-and-entity pairing, for the range plan the element belongs to.
        /// </summary>
        public static readonly IRefIdProperty FmeaRangePlanIdProperty =
            P<FmeaElementAnalyseBase>.RegisterRefId(e => e.FmeaRangePlanId);
        public static readonly RefEntityProperty<FmeaRangePlan> FmeaRangePlanProperty =
            P<FmeaElementAnalyseBase>.RegisterRef(e => e.FmeaRangePlan, FmeaRangePlanIdProperty);

        /// <summary>
        /// 节点关联明细
        /// </summary>
        [Label("节点关联明细")]
        public static readonly Property<double?> NodeRelationIdProperty =
            P<FmeaElementAnalyseBase>.Register(e => e.NodeRelationId);
        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> IndexProperty =
            P<FmeaElementAnalyseBase>.Register(e => e.Index);
        /// <summary>
        /// 选择的节点
        /// </summary>
        [Label("选择的节点")]
        public static readonly Property<int?> SelectNodeProperty =
            P<FmeaElementAnalyseBase>.Register(e => e.SelectNode);
        /// <summary>
        /// FMEA类别
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<Standards.FmeaType> FmeaTypeProperty =
            P<FmeaElementAnalyseBase>.RegisterView(e => e.FmeaType, p => p.FmeaRangePlan.FmeaStandard.FmeaType);
        /// <summary>
        /// 是否聚焦元素
        /// </summary>
        public bool IsFocus
        {
            // Like every property here, the value lives in the managed property store under
            // IsFocusProperty, not in a field of this class.
            get { return GetProperty(IsFocusProperty); }
            set { SetProperty(IsFocusProperty, value); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool DisableEdit
        {
            get { return this.GetProperty(DisableEditProperty); }
            set { this.SetProperty(DisableEditProperty, value); }
        }

        /// <summary>
        /// 第一轮是否已完成
        /// </summary>
        public bool IsFinished
        {
            get { return this.GetProperty(IsFinishedProperty); }
            set { this.SetProperty(IsFinishedProperty, value); }
        }

        /// <summary>
        /// FMEA阶段
        /// </summary>
        public FMEAStage? UpdateStage
        {
            get { return this.GetProperty(UpdateStageProperty); }
            set { this.SetProperty(UpdateStageProperty, value); }
        }
        /// <summary>
        /// 元素更新状态
        /// </summary>
        public ElementUpdateStatus ElementUpdateStatus
        {
            // Read alongside the two UpdateByFocusElement properties below, which identify the
            // focus element behind the change.
            get { return this.GetProperty(ElementUpdateStatusProperty); }
            set { this.SetProperty(ElementUpdateStatusProperty, value); }
        }
        /// <summary>
        /// 被哪一个焦点元素修改
        /// </summary>
        public double? UpdateByFocusElementId
        {
            // This is a plain nullable value property, not a registered reference, so no entity is
            // resolved from it; NodeRelationId works the same way.
            get { return this.GetProperty(UpdateByFocusElementIdProperty); }
            set { this.SetProperty(UpdateByFocusElementIdProperty, value); }
        }
        /// <summary>
        /// 被哪一个焦点元素修改-名称
        /// </summary>
        public string UpdateByFocusElementName
        {
            get { return this.GetProperty(UpdateByFocusElementNameProperty); }
            set { this.SetProperty(UpdateByFocusElementNameProperty, value); }
        }
        /// <summary>
        /// FmeaElement
        /// </summary>
        public double? FmeaElementId
        {
            // GetRefId returns the stored key, which is cast to double? so an element with no
            // linked FmeaElement reads as null.
            get { return (double?)GetRefId(FmeaElementIdProperty); }
            set { SetRefId(FmeaElementIdProperty, value); }
        }
        public FmeaElement FmeaElement
        {
            // This is the entity side of the FmeaElement reference; it shares
            // FmeaElementIdProperty with FmeaElementId as its key.
            get { return GetRefEntity(FmeaElementProperty); }
            set { SetRefEntity(FmeaElementProperty, value); }
        }
        public double FmeaRangePlanId
        {
            // The key is cast to a non-nullable double, unlike FmeaElementId, so the plan link is
            // treated as present whenever it is read.
            get { return (double)GetRefId(FmeaRangePlanIdProperty); }
            set { SetRefId(FmeaRangePlanIdProperty, value); }
        }
        public FmeaRangePlan FmeaRangePlan
        {
            get { return GetRefEntity(FmeaRangePlanProperty); }
            set { SetRefEntity(FmeaRangePlanProperty, value); }
        }

        /// <summary>
        /// 节点关联明细
        /// </summary>
        public double? NodeRelationId
        {
            get { return this.GetProperty(NodeRelationIdProperty); }
            set { this.SetProperty(NodeRelationIdProperty,value); }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get { return this.GetProperty(IndexProperty); }
            set { this.SetProperty(IndexProperty, value); }
        }
        /// <summary>
        /// 选择的节点
        /// </summary>
        public int? SelectNode
        {
            get { return this.GetProperty(SelectNodeProperty); }
            set { this.SetProperty(SelectNodeProperty, value); }
        }
        /// <summary>
        /// FMEA类别
        /// </summary>
        public FmeaType FmeaType
        {
            // FmeaType is registered with RegisterView along FmeaRangePlan.FmeaStandard.FmeaType,
            // so its value comes from the linked plan's standard and there is no setter.
            get { return this.GetProperty(FmeaTypeProperty); }
        }
    }
}
