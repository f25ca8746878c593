/*
 * Defines the per-mould link to a production resource (WipResource). Each row is a child of
 * SubResource: it reaches its owner through the MouldId parent reference and is listed in
 * SubResource.MouldResourceList. A row carries a priority, a remark, the referenced resource's id
 * and entity, and two read-only view values taken from that resource and its workshop.
 * MouldResourceRule adds the priority check and per-mould uniqueness of the resource, and
 * MouldResourceConfig maps the row to storage.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.SubResources
{
    [Serializable, ChildEntity, Label("机模配")]
    public class MouldResource : DataEntity
    {
        /// <summary>
        /// Stamps both creator and updater with the current identity and local time. Each
        /// DateTime.Now is read separately, so the two stamps can differ by a few ticks.
        /// </summary>
        public MouldResource()
        {
            this.CreateBy = AppRuntime.IdentityId;
            this.CreateDate = DateTime.Now;
            this.UpdateBy = AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;
        }

		/// <summary>
        /// 优先级
        /// </summary>
        [MinValue(0), Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<MouldResource>.Register<int>(e => e.Priority);
        /// <summary>
        /// MinValue(0) admits zero, but MouldResourceRule requires Priority &gt; 0. So a value of 0
        /// passes this attribute yet is still reported broken by that rule.
        /// </summary>
        public int Priority
        {
            get { return this.GetProperty(PriorityProperty); }
            set { this.SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000), Label("备注")]
        public static readonly Property<string> RemarkProperty = P<MouldResource>.Register<string>(e => e.Remark);
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

		/// <summary>
        /// 生产资源
        /// </summary>
        [Label("生产资源")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<MouldResource>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Normal);
        /// <summary>
        /// Id half of the normal reference to WipResource; WipResourceProperty below is registered
        /// against this id property.
        /// </summary>
        public double WipResourceId
        {
            get { return GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<Resources.WipResources.WipResource> WipResourceProperty = P<MouldResource>.RegisterRef<Resources.WipResources.WipResource>(e => e.WipResource, WipResourceIdProperty);
        public Resources.WipResources.WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// 生产资源名称
        /// </summary>
        [Label("生产资源名称")]
        public static readonly Property<string> WipResourceNameProperty = P<MouldResource>.RegisterView(e => e.WipResourceName, p => p.WipResource.Name);
        /// <summary>
        /// Getter only: the value is read through the view path WipResource.Name, not stored as a
        /// field of this row.
        /// </summary>
        public string WipResourceName
        {
            get { return this.GetProperty(WipResourceNameProperty); }
        }


		/// <summary>
        /// 所属车间
        /// </summary>
        [Label("所属车间")]
        public static readonly Property<string> WorkShopNameProperty = P<MouldResource>.RegisterView(e => e.WorkShopName, p => p.WipResource.WorkShop.Name);
        public string WorkShopName
        {
            get { return this.GetProperty(WorkShopNameProperty); }
        }



		/// <summary>
        /// 机模
        /// </summary>
        public static readonly IRefIdProperty MouldIdProperty = P<MouldResource>.RegisterRefId<double>(e => e.MouldId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, this links back to the owning SubResource.
        /// Together with WipResourceId it forms the pair that MouldResourceNotDuplicate keeps
        /// unique.
        /// </summary>
        public double MouldId
        {
            get { return GetRefId(MouldIdProperty); }
            set { SetRefId(MouldIdProperty, value); }
        }

        public static readonly RefEntityProperty<SubResource> MouldProperty = P<MouldResource>.RegisterRef<SubResource>(e => e.Mould, MouldIdProperty);
        public SubResource Mould
        {
            get { return GetRefEntity(MouldProperty); }
            set { SetRefEntity(MouldProperty, value); }
        }
    }
}
