/*
 * Models a display point on a resource and the processes it shows, maps both to tables, and
 * queries display points by criteria. DisplayPoint is a root entity that owns DisplayPointProcess
 * children through a lazily loaded list. Each child links back to its point by a parent reference
 * and points to one process. The controller first filters on the point's own columns, then narrows
 * by process through the child table.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using Process = CYVIVO.Core.Processs.Process;

namespace CYVIVO.ESop.Displays
{
    /// <summary>
    /// 看板显示点：一个资源（产线）上的显示位置及它显示的工序的作业指导书
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("显示点")]
    [DisplayMember(nameof(Name))]
    public class DisplayPoint : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<DisplayPoint>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<DisplayPoint>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// The id is a non-nullable double, unlike the nullable ResourceId in DisplayPointCriteria.
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<DisplayPoint>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        public double ResourceId
        {
            get { return (double)GetRefId(ResourceIdProperty); }
            set { SetRefId(ResourceIdProperty, value); }
        }
        /// <summary>
        /// Resolves the Enterprise entity from ResourceIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> ResourceProperty = P<DisplayPoint>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public Enterprise Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DisplayPoint>.Register(e => e.Remark);
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }

        /// <summary>
        /// 显示的工序
        /// </summary>
        public static readonly ListProperty<EntityList<DisplayPointProcess>> ProcessListProperty = P<DisplayPoint>.RegisterList(e => e.ProcessList);
        /// <summary>
        /// Loaded lazily, so this point's child rows are fetched on first access to the list.
        /// </summary>
        public EntityList<DisplayPointProcess> ProcessList => GetLazyList(ProcessListProperty);
    }

    /// <summary>
    /// 显示点的工序
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("显示点工序")]
    public class DisplayPointProcess : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent marks this as the child's link to its owning DisplayPoint, and that
        /// link is how ProcessList finds its rows.
        /// </summary>
        [Label("显示点")]
        public static readonly IRefIdProperty DisplayPointIdProperty = P<DisplayPointProcess>.RegisterRefId(e => e.DisplayPointId, ReferenceType.Parent);
        public double DisplayPointId
        {
            get { return (double)GetRefId(DisplayPointIdProperty); }
            set { SetRefId(DisplayPointIdProperty, value); }
        }
        public static readonly RefEntityProperty<DisplayPoint> DisplayPointProperty = P<DisplayPointProcess>.RegisterRef(e => e.DisplayPoint, DisplayPointIdProperty);
        public DisplayPoint DisplayPoint
        {
            get { return GetRefEntity(DisplayPointProperty); }
            set { SetRefEntity(DisplayPointProperty, value); }
        }

        /// <summary>
        /// A normal reference to a process. The controller's process filter matches on this id.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<DisplayPointProcess>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<DisplayPointProcess>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
    }

    internal class DisplayPointConfig : EntityConfig<DisplayPoint>
    {
        protected override void ConfigMeta()
        {
            // The table name is given explicitly, and MapAllProperties maps every registered
            // property.
            Meta.MapTable("ESOP_DISPLAY_POINT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    internal class DisplayPointProcessConfig : EntityConfig<DisplayPointProcess>
    {
        protected override void ConfigMeta()
        {
            // The child table is named separately from the parent's table.
            Meta.MapTable("ESOP_DISPLAY_POINT_PROC").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 显示点控制器
    /// </summary>
    public class DisplayPointController : DomainController
    {
        /// <summary>
        /// 按条件查询显示点：编码、名称包含，资源相同，显示的工序中有条件的工序
        /// </summary>
        public virtual EntityList<DisplayPoint> GetDisplayPointList(DisplayPointCriteria criteria)
        {
            // Starts an unfiltered query. Each condition below is added only when its criteria
            // value is set, so an empty criteria returns every display point, paged.
            var query = Query<DisplayPoint>();
            // A substring match: Code "L1" matches both "L1-01" and "XL1".
            if (criteria.Code.IsNotEmpty())
                query.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty())
                query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.ResourceId.HasValue)
                query.Where(p => p.ResourceId == criteria.ResourceId.Value);
            // The process filter is a two-step lookup. First the child rows with that process are
            // loaded and their parent ids are deduplicated. Then the main query keeps only points
            // with those ids.
            if (criteria.ProcessId.HasValue)
            {
                // ToList runs the child query before Select, so the projection and Distinct happen
                // in memory. For example, child rows for points 5, 5 and 7 give the ids 5 and 7.
                var pointIds = Query<DisplayPointProcess>().Where(p => p.ProcessId == criteria.ProcessId.Value).ToList().Select(p => p.DisplayPointId).Distinct().ToList();
                // When no point shows the process, an empty list is returned at once, so the main
                // query never runs with an empty id list.
                if (pointIds.Count == 0) return new EntityList<DisplayPoint>();
                query.Where(p => pointIds.Contains(p.Id));
            }
            // Sort order and paging are applied last, after all the filters.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, null);
        }
    }
}
