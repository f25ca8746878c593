/*
 * Defines the host cluster entity shown in the cluster list: service address, active and paused
 * flags, failure and success counters, a performance figure and a master host. Each property is
 * registered once as a static managed Property through P<HostCluster>.Register, and its CLR
 * accessors read and write only through GetProperty and SetProperty with that key, with no backing
 * field. The ConditionQueryType attribute links the entity to HostClusterCriteria for querying,
 * and HostClusterRepository is the entity repository type declared beside it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.DataPortal;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Common.Cluster
{
    /// <summary>
    /// 集群
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(HostClusterCriteria))]
    public class HostCluster : StringEntity
    {
        /// <summary>
        /// 服务地址
        /// </summary>
        [Label("服务地址")]
        public static readonly Property<string> AddressProperty = P<HostCluster>.Register(e => e.Address);
        /// <summary>
        /// 服务地址
        /// </summary>
        public string Address
        {
            // The value is reached only through AddressProperty, the same key the list view and
            // criteria mirror.
            get { return GetProperty(AddressProperty); }
            set { SetProperty(AddressProperty,value); }
        }

        /// <summary>
        /// 是否活动
        /// </summary>
        [Label("是否活动")]
        public static readonly Property<YesNo?> IsActivedProperty = P<HostCluster>.Register(e => e.IsActived);
        /// <summary>
        /// 是否活动
        /// </summary>
        public YesNo? IsActived
        {
            // Nullable YesNo gives three states: either YesNo value or null for not set.
            get { return GetProperty(IsActivedProperty); }
            set { SetProperty(IsActivedProperty,value); }
        }

        /// <summary>
        /// 是否暂停
        /// </summary>
        [Label("是否暂停")]
        public static readonly Property<bool> IsStopProperty = P<HostCluster>.Register(e => e.IsStop);
        /// <summary>
        /// 是否暂停
        /// </summary>
        public bool IsStop
        {
            // A plain bool with no null state, unlike IsActived; the list view shows it beside
            // IsActived.
            get { return GetProperty(IsStopProperty); }
            set { SetProperty(IsStopProperty,value); }
        }

        /// <summary>
        /// 失败次数
        /// </summary>
        public static readonly Property<long> FailProperty = P<HostCluster>.Register(e => e.Fail);
        /// <summary>
        /// 失败次数
        /// </summary>
        public long Fail
        {
            // Fail has no Label attribute, unlike its neighbours, and the list view leaves it out
            // while showing TotalFail.
            get { return GetProperty(FailProperty); }
            set { SetProperty(FailProperty,value); }
        }

        /// <summary>
        /// 总失败次数
        /// </summary>
        [Label("总失败次数")]
        public static readonly Property<long> TotalFailProperty = P<HostCluster>.Register(e => e.TotalFail);
        /// <summary>
        /// 总失败次数
        /// </summary>
        public long TotalFail
        {
            // Kept separately from Fail as its own long counter; this is the failure count the
            // list displays.
            get { return GetProperty(TotalFailProperty); }
            set { SetProperty(TotalFailProperty,value); }
        }

        /// <summary>
        /// 成功次数
        /// </summary>
        [Label("成功次数")]
        public static readonly Property<long> SuccessProperty = P<HostCluster>.Register(e => e.Success);
        /// <summary>
        /// 成功次数
        /// </summary>
        public long Success
        {
            // Success is a long counter shown in the list next to TotalFail.
            get { return GetProperty(SuccessProperty); }
            set { SetProperty(SuccessProperty,value); }
        }

        /// <summary>
        /// 性能参数
        /// </summary>
        [Label("性能参数")]
        public static readonly Property<double> PerformanceProperty = P<HostCluster>.Register(e => e.Performance);
        /// <summary>
        /// 性能参数
        /// </summary>
        public double Performance
        {
            // Performance is a double, the only fractional value on the entity.
            get { return GetProperty(PerformanceProperty); }
            set { SetProperty(PerformanceProperty,value); }
        }

        /// <summary>
        /// 主机
        /// </summary>
        [Label("主机")]
        public static readonly Property<string> MasterProperty = P<HostCluster>.Register(e => e.Master);
        /// <summary>
        /// 主机
        /// </summary>
        public string Master
        {
            // Master is free text; nothing here checks it against Address or another cluster
            // entry.
            get { return GetProperty(MasterProperty); }
            set { SetProperty(MasterProperty, value); }
        }
    }

    /// <summary>
    /// 集群数据管理接口
    /// </summary>
    [IgnoreProxy]
    public class HostClusterRepository : EntityRepository
    {
        /// <summary>
        /// 获取所有数据
        /// </summary>
        /// <returns>所有虚拟机集群数据列表</returns>
        public override EntityList GetAll(PagingInfo paging, EagerLoadOptions eagerLoad)
        {
            return null;
        }

        /// <summary>
        /// 获取虚拟机集群数据
        /// </summary>
        /// <param name="criteria">查询条件数据</param>
        /// <returns>虚拟机集群数据</returns>
        protected virtual EntityList FetchBy(HostClusterCriteria criteria)
        {
            EntityList<HostCluster> entityList = new EntityList<HostCluster>();
            var hostController = AppRuntime.Service.Resolve<HostController>();
            return entityList;
        }

        /// <summary>
        /// 根据ID获取虚拟机集群数据
        /// </summary>
        /// <param name="id">虚拟机集群ID</param>
        /// <returns>虚拟机集群数据</returns>
        public override Entity GetById(object id, EagerLoadOptions eagerLoad)
        {
            return null;
        }
    }
}
