/*
 * Read-only view entity that lists each resource-group detail row together with the outsourcing
 * flag of its production resource. The rows come from a query built in the config class, which
 * joins ResourceGroupDetail to WipResource on the resource id and maps the selected columns onto
 * the three properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Common.ResourceGroups
{
    [Serializable]
    [RootEntity]
    public class ResourceGroupDetailViewModel : Entity<double>
    {
        [Label("生产资源组Id")]
        public static readonly Property<double> ResourceGroupIdProperty = P<ResourceGroupDetailViewModel>.Register( e => e.ResourceGroupId);
        public double ResourceGroupId
        {
            get { return GetProperty(ResourceGroupIdProperty); }
            set { SetProperty(ResourceGroupIdProperty, value); }
        }

        [Label("生产资源Id")]
        public static readonly Property<double> WipResourceIdProperty = P<ResourceGroupDetailViewModel>.Register( e => e.WipResourceId);
        public double WipResourceId
        {
            get { return GetProperty(WipResourceIdProperty); }
            set { SetProperty(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// This value is taken from the joined WipResource row, not from the detail row.
        /// </summary>
        [Label("是否外协")]
        public static readonly Property<bool> IsOutMadeProperty = P<ResourceGroupDetailViewModel>.Register( e => e.IsOutMade);
        public bool IsOutMade
        {
            get { return GetProperty(IsOutMadeProperty); }
            set { SetProperty(IsOutMadeProperty, value); }
        }
    }

    internal class ResourceGroupDetailViewModelEntityConfig : EntityConfig<ResourceGroupDetailViewModel>
    {
        protected override void ConfigMeta()
        {
            // The inner join drops detail rows whose resource id matches no WipResource. The
            // anonymous member names become the view's columns, which MapAllProperties then maps
            // onto the entity's properties.
            Func<IQuery> query = () => DB.Query<ResourceGroupDetail>("a1")
                                        .Join<WipResource>("a2", (g, h) => g.WipResourceId == h.Id)
                                        .Select<WipResource>((g, h) => new { Id = g.Id, Resource_Group_Id = g.ResourceGroupId, Wip_Resource_Id = g.WipResourceId, Is_Out_Made = h.IsOutMade })
                                        .ToQuery();
            Meta.MapView(query).MapAllProperties();
            Meta.IsTreeEntity = false;
        }
    }

}
