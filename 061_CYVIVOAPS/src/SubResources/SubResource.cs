/*
 * Models a secondary resource as a root entity with a code, name, remark, state and a normal
 * reference to its SubResourceType. AlgorithmMarking mirrors the type's marking: it is registered
 * as a view over SubResourceType.AlgorithmMarking and is also rewritten by OnPropertyChanged
 * whenever the type reference or its id changes. Two child collections hang off it,
 * MouldMainItemList and MouldResourceList; the latter holds MouldResource rows whose MouldId
 * parent reference points back here. SubResourceConfig maps the entity to storage, and
 * SubResourceCriteria is its condition query type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.SubResources
{
    [Serializable, RootEntity, ConditionQueryType(typeof(SubResourceCriteria)), Label("副资源"), DisplayMember("Code")]
    public class SubResource : DataEntity, IStateEntity
    {
        public SubResource()
        {
            this.CreateBy = AppRuntime.IdentityId;
            this.CreateDate = DateTime.Now;
            this.UpdateBy = AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;

        }

		/// <summary>
        /// 副资源编码
        /// </summary>
        [Required, NotDuplicate, MaxLength(80), Label("副资源编码")]
        public static readonly Property<string> CodeProperty = P<SubResource>.Register<string>(e => e.Code);
        /// <summary>
        /// Required and marked NotDuplicate. The attribute caps input at 80 characters, while
        /// SubResourceConfig sizes the column at 160.
        /// </summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 副资源名称
        /// </summary>
        [Required, NotDuplicate, MaxLength(80), Label("副资源名称")]
        public static readonly Property<string> NameProperty = P<SubResource>.Register<string>(e => e.Name);
        /// <summary>
        /// Carries the same Required, NotDuplicate and 80-character attributes as Code, and
        /// SubResourceConfig likewise sizes its column at 160.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000), Label("备注")]
        public static readonly Property<string> RemarkProperty = P<SubResource>.Register<string>(e => e.Remark);
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

		/// <summary>
        /// 副资源类型
        /// </summary>
        [Label("副资源类型")]
        public static readonly IRefIdProperty SubResourceTypeIdProperty = P<SubResource>.RegisterRefId<double>(e => e.SubResourceTypeId, ReferenceType.Normal);
        /// <summary>
        /// Double-typed id of the normal reference to SubResourceType. A change under this
        /// property's name is one of the two that make OnPropertyChanged refresh AlgorithmMarking.
        /// </summary>
        public double SubResourceTypeId
        {
            get { return GetRefId(SubResourceTypeIdProperty); }
            set { SetRefId(SubResourceTypeIdProperty, value); }
        }

        public static readonly RefEntityProperty<SubResourceType> SubResourceTypeProperty = P<SubResource>.RegisterRef<SubResourceType>(e => e.SubResourceType, SubResourceTypeIdProperty);
        public SubResourceType SubResourceType
        {
            get { return GetRefEntity(SubResourceTypeProperty); }
            set { SetRefEntity(SubResourceTypeProperty, value); }
        }

        /// <summary>
        /// 副资源类型名称
        /// </summary>
        [Label("副资源类型名称")]
        public static readonly Property<string> SubResourceTypeNameProperty = P<SubResource>.RegisterView(e => e.SubResourceTypeName, p => p.SubResourceType.Name);
        public string SubResourceTypeName
        {
            get { return this.GetProperty(SubResourceTypeNameProperty); }
        }

        /// <summary>
        /// 算法(枚举值）
        /// </summary>
        [Label("算法类型")]
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty = P<SubResource>.RegisterView(e => e.AlgorithmMarking, p => p.SubResourceType.AlgorithmMarking);
        /// <summary>
        /// Although it is registered as a view of the type's marking, this property has a setter,
        /// and OnPropertyChanged uses that setter to copy the marking across.
        /// </summary>
        public AlgorithmMarking AlgorithmMarking
        {
            get { return this.GetProperty(AlgorithmMarkingProperty); }
            set { this.SetProperty(AlgorithmMarkingProperty, value); }
        }

        /// <summary>
        /// Base handling runs first. The copied value goes through the AlgorithmMarking setter; any
        /// change notice that raises carries AlgorithmMarking's own name, which matches neither
        /// test, so the handler does not call itself again.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Either name can change on its own, so both are checked. If the new type id points at
            // nothing, SubResourceType is null and the copy is skipped.
            if ((propertyName == SubResourceTypeProperty.Name || propertyName == SubResourceTypeIdProperty.Name) && this.SubResourceType != null)
                this.AlgorithmMarking = this.SubResourceType.AlgorithmMarking;
        }


        

        /// <summary>
        /// 工模料
        /// </summary>
        public static readonly ListProperty<EntityList<MouldMainItem>> MouldMainItemListProperty = P<SubResource>.RegisterList<EntityList<MouldMainItem>>(e => e.MouldMainItemList);
        /// <summary>
        /// 工模料
        /// </summary>
        public EntityList<MouldMainItem> MouldMainItemList
        {
            // Obtained through GetLazyList and exposed without a setter, so items are added to or
            // removed from the returned list rather than the list being replaced.
            get { return this.GetLazyList(MouldMainItemListProperty); }
        }

        /// <summary>
        /// 机模配
        /// </summary>
        public static readonly ListProperty<EntityList<MouldResource>> MouldResourceListProperty = P<SubResource>.RegisterList<EntityList<MouldResource>>(e => e.MouldResourceList);
        /// <summary>
        /// 机模配
        /// </summary>
        public EntityList<MouldResource> MouldResourceList
        {
            // Holds MouldResource rows whose MouldId refers back to this entity;
            // MouldResourceNotDuplicate keeps each mould and WipResource pair unique within them.
            get { return this.GetLazyList(MouldResourceListProperty); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<SubResource>.Register<State>(e => e.State);
        public State State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
    }
}
