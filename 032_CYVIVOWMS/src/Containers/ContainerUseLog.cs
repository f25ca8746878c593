/*
 * Defines an operation log entry that records which kind of action, a UseLogType value, was taken
 * on which container. The container is held as a double id with a paired reference property that
 * resolves the Container entity. ContainerUseLogConfig maps the entity to the CONTAINER_USE_LOG
 * table with phantom support on, in the same way ContainerRecordConfig does.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Containers
{
    /// <summary>
    /// 操作日志
    /// </summary>
    [Serializable, RootEntity, Label("操作日志")]
    public class ContainerUseLog : DataEntity
    {
        /// <summary>
        /// 操作
        /// </summary>	
        [Label("操作")]public static readonly Property<UseLogType> UseLogTypeProperty = P<ContainerUseLog>.Register(e => e.UseLogType);
        /// <summary>
        /// The log entry carries only the action type and the container. It has no quantity or item
        /// field of its own.
        /// </summary>
        [Label("操作")]public UseLogType UseLogType
        {
            get
            { return GetProperty(UseLogTypeProperty); }
            set
            { SetProperty(UseLogTypeProperty, value); }
        }

        /// <summary>
        /// 拣货箱ID
        /// </summary>	
        public static readonly IRefIdProperty ContainerIdProperty = P<ContainerUseLog>.RegisterRefId(e => e.ContainerId);
        public double ContainerId
        {
            get { return (double)GetRefId(ContainerIdProperty); }
            set { SetRefId(ContainerIdProperty, value); }
        }

        /// <summary>
        /// 拣货箱
        /// </summary>
        public static readonly RefEntityProperty<Container> ContainerProperty = P<ContainerUseLog>.RegisterRef(e => e.Container, ContainerIdProperty);
        /// <summary>
        /// Either Container or ContainerId can be set, since both go through the same
        /// ContainerIdProperty link.
        /// </summary>
        public Container Container
        {
            get { return GetRefEntity(ContainerProperty); }
            set { SetRefEntity(ContainerProperty, value); }
        }
    }
    internal class ContainerUseLogConfig : EntityConfig<ContainerUseLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("CONTAINER_USE_LOG").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
