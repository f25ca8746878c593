/*
 * Defines the query conditions for host clusters, mirroring HostCluster's Address and IsActived
 * properties with their own managed Property keys registered on HostClusterCriteria. HostCluster
 * names this type in its ConditionQueryType attribute, which links the two.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.Common.Cluster
{
    /// <summary>
    /// 集群查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("集群查询")]
    public class HostClusterCriteria : Criteria
    {

        /// <summary>
        /// 服务地址
        /// </summary>
        [Label("服务地址")]
        public static readonly Property<string> AddressProperty = P<HostClusterCriteria>.Register(e => e.Address);

        /// <summary>
        /// 服务地址
        /// </summary>
        public string Address
        {
            get { return GetProperty(AddressProperty); }
            set { SetProperty(AddressProperty, value); }
        }

        /// <summary>
        /// 是否活动
        /// </summary>
        [Label("是否活动")]
        public static readonly Property<YesNo?> IsActivedProperty = P<HostClusterCriteria>.Register(e => e.IsActived);

        /// <summary>
        /// 是否活动
        /// </summary>
        public YesNo? IsActived
        {
            // Nullable like HostCluster.IsActived, so null is a valid state besides the two YesNo
            // values.
            get { return GetProperty(IsActivedProperty); }
            set { SetProperty(IsActivedProperty, value); }
        }
    }
}
