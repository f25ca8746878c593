/*
 * Represents a secondary-resource barcode as a root entity. It holds a code, an optional validity
 * window from StartTime to EndTime, a state, and a normal reference to the SubResource it belongs
 * to, with that resource's name exposed as a read-only view. SubResourceBarConfig checks that a
 * window with both ends set runs forwards and maps the entity to its table. SubResourceBarCriteria
 * is its condition query type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.SubResources
{
    [Serializable, RootEntity, ConditionQueryType(typeof(SubResourceBarCriteria)), Label("副资源条码")]
    public class SubResourceBar : DataEntity, IStateEntity
    {
        /// <summary>
        /// Stamps creator and updater with the current identity and local time at construction.
        /// </summary>
        public SubResourceBar()
        {
            this.CreateBy = AppRuntime.IdentityId;
            this.CreateDate = DateTime.Now;
            this.UpdateBy = AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;
        }

        /// <summary>
        /// 副资源条码
        /// </summary>
        [Required, NotDuplicate, MaxLength(80), Label("副资源条码")]
        public static readonly Property<string> CodeProperty = P<SubResourceBar>.Register<string>(e => e.Code);
        /// <summary>
        /// The attribute allows 80 characters, while SubResourceBarConfig gives the column a length
        /// of 160.
        /// </summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        [Label("开始日期")]
        public static readonly Property<DateTime?> StartTimeProperty = P<SubResourceBar>.Register<DateTime?>(e => e.StartTime);
        /// <summary>
        /// Nullable, so either end of the window may be left open. The ordering check in
        /// SubResourceBarConfig runs only when both ends are set.
        /// </summary>
        public DateTime? StartTime
        {
            get { return this.GetProperty(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value); }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        [Label("结束日期")]
        public static readonly Property<DateTime?> EndTimeProperty = P<SubResourceBar>.Register<DateTime?>(e => e.EndTime);
        public DateTime? EndTime
        {
            get { return this.GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<SubResourceBar>.Register<State>(e => e.State);
        public State State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 副资源
        /// </summary>
        [Label("副资源")]
        public static readonly IRefIdProperty SubResourceIdProperty = P<SubResourceBar>.RegisterRefId<double>(e => e.SubResourceId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the normal reference to SubResource; SubResourceProperty below is registered
        /// against this id property.
        /// </summary>
        public double SubResourceId
        {
            get { return GetRefId(SubResourceIdProperty); }
            set { SetRefId(SubResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<SubResource> SubResourceProperty = P<SubResourceBar>.RegisterRef<SubResource>(e => e.SubResource, SubResourceIdProperty);
        public SubResource SubResource
        {
            get { return GetRefEntity(SubResourceProperty); }
            set { SetRefEntity(SubResourceProperty, value); }
        }

        /// <summary>
        /// 副资源名称
        /// </summary>
        [Label("副资源名称")]
        public static readonly Property<string> SubResourceNameProperty = P<SubResourceBar>.RegisterView(e => e.SubResourceName, p => p.SubResource.Name);
        /// <summary>
        /// Getter only, read through the view path SubResource.Name.
        /// </summary>
        public string SubResourceName
        {
            get { return this.GetProperty(SubResourceNameProperty); }
        }
    }
}
