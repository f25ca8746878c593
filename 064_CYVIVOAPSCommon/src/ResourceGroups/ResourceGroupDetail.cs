/*
 * Defines the child row that ties one resource group (its parent reference) to one production
 * resource, stored in table APS_RESOURCE_GROUPDTL. Only the two reference ids are settable data.
 * The remaining properties are read-only view properties whose values are resolved through the
 * WipResource reference, some over two hops such as the workshop or scheme name.
 * ResourceGroupDetailConfig maps every registered property to the table and enables phantoms for
 * the entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// 资源组明细
    /// </summary>
    [ChildEntity]
    [Label("资源组明细表")]
    [Serializable]
    public class ResourceGroupDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// 资源组Id
        /// </summary>
        [Label("生产资源组Id")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<ResourceGroupDetail>.RegisterRefId(e => e.ResourceGroupId, ReferenceType.Parent);
        /// <summary>
        /// GetRefId's result is cast to double, and SetRefId stores the id directly.
        /// </summary>
        public double ResourceGroupId
        {
            get { return (double)GetRefId(ResourceGroupIdProperty); }
            set { SetRefId(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// Registered over ResourceGroupIdProperty, so this entity is the group identified by
        /// ResourceGroupId.
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<ResourceGroupDetail>.RegisterRef(e => e.ResourceGroup,ResourceGroupIdProperty);
        public ResourceGroup ResourceGroup
        {
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }


        /// <summary>
        /// 生产资源id
        /// </summary>
        [NotDuplicate]
        [Label("生产资源Id")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ResourceGroupDetail>.RegisterRefId(e => e.WipResourceId);
        /// <summary>
        /// Besides the NotDuplicate mark, ResourceGroupDetailDuplicateRule checks on add and update
        /// that the resource does not already appear in another group's detail rows.
        /// </summary>
        public double WipResourceId
        {
            get { return (double)GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// The WipResource reference is bound to WipResourceIdProperty. Every view property below
        /// reads through it.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ResourceGroupDetail>.RegisterRef(e => e.WipResource,WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> WipResourceNameProperty = P<ResourceGroupDetail>.RegisterView(e => e.WipResourceName, (p => p.WipResource.Name));
        /// <summary>
        /// View property with no setter. Its value comes from WipResource.Name, so renaming the
        /// resource changes what this row shows.
        /// </summary>
        public string WipResourceName
        {
            get { return GetProperty(WipResourceNameProperty); }
        }

        /// <summary>
        /// 资源来源类型
        /// </summary>
        [Label("资源类型")]
        public static readonly Property<SyncSourceType> WipResourceSourceTypeProperty = P<ResourceGroupDetail>.RegisterView(e => e.WipResourceSourceType, (p => p.WipResource.SourceType));
        /// <summary>
        /// Exposes the referenced resource's SourceType as a SyncSourceType.
        /// </summary>
        public SyncSourceType WipResourceSourceType
        {
            get { return GetProperty(WipResourceSourceTypeProperty); }
        }

        /// <summary>
        /// 车间名称
        /// </summary>
        [Label("所属车间")]
        public static readonly Property<string> WorkShopNameProperty = P<ResourceGroupDetail>.RegisterView(e => e.WorkShopName, (p => p.WipResource.WorkShop.Name));
        /// <summary>
        /// Follows two references, resource then workshop, to reach the workshop name.
        /// </summary>
        public string WorkShopName
        {
            get { return GetProperty(WorkShopNameProperty); }
        }

        /// <summary>
        /// 工艺类型
        /// </summary>
        [Label("制程工艺类型")]
        public static readonly Property<string> ProcessTechTypeNameProperty = P<ResourceGroupDetail>.RegisterView(e => e.ProcessTechTypeName, p => p.WipResource.ProcessTechType.Name);
        /// <summary>
        /// Resolved through the resource's ProcessTechType reference, not through the group's own
        /// process tech type.
        /// </summary>
        public string ProcessTechTypeName
        {
            get { return GetProperty(ProcessTechTypeNameProperty); }
        }

        /// <summary>
        /// 排版方案
        /// </summary>
        [Label("日历方案")]
        public static readonly Property<string> SchemeNameProperty = P<ResourceGroupDetail>.RegisterView(e => e.SchemeName, p => p.WipResource.Scheme.Name);
        
        /// <summary>
        /// Read from the scheme referenced by the resource. The label calls it the calendar scheme.
        /// </summary>
        public string SchemeName
        {
            get { return GetProperty(SchemeNameProperty); }
        }

        /// <summary>
        /// 资源数量
        /// </summary>
        [Label("资源数量")]
        public static readonly Property<int> WipResourceQtyProperty = P<ResourceGroupDetail>.RegisterView(e => e.WipResourceQty, p => p.WipResource.Qty);
        /// <summary>
        /// Mirrors the resource's Qty as an int. It is not a count of detail rows.
        /// </summary>
        public int WipResourceQty
        {
            get { return GetProperty(WipResourceQtyProperty); }
        }

        /// <summary>
        /// 是否外协
        /// </summary>
        [Label("是否外协")]
        public static readonly Property<bool> WipResourceIsOutMadeProperty = P<ResourceGroupDetail>.RegisterView(e => e.WipResourceIsOutMade, p => p.WipResource.IsOutMade);
        /// <summary>
        /// Mirrors the resource's IsOutMade flag. The label marks it as outsourcing.
        /// </summary>
        public bool WipResourceIsOutMade
        {
            get { return GetProperty(WipResourceIsOutMadeProperty); }
        }
        #endregion
    }

    internal class ResourceGroupDetailConfig : EntityConfig<ResourceGroupDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to APS_RESOURCE_GROUPDTL with every registered property included.
            Meta.MapTable("APS_RESOURCE_GROUPDTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
