/*
 * Defines the workstation entity stored in TECH_STATION. It has a required code marked
 * NotDuplicate and a required name. It also holds optional references to a production-line
 * resource and to one process, and two child lists: the processes the station can perform and the
 * devices bound to it. StationConfig maps every property to that table and turns on phantoms.
 * StationController reads stations through both the single ProcessId and the process list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Stations
{
    /// <summary>
    /// 工位（产线上的作业位置，表 TECH_STATION）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工位")]
    [DisplayMember(nameof(Name))]
    public class Station : DataEntity
    {
        #region 属性

        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Station>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [MaxLength(200)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Station>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 所属资源（产线）
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<Station>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a station need not belong to any resource; StationProcess.StationId, by
        /// contrast, is not nullable.
        /// </summary>
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> ResourceProperty = P<Station>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public CYVIVO.Resources.WipResources.WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 工序（工位所做的工序）
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<Station>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// This single ProcessId is separate from StationProcessList.
        /// StationController.GetStation(resourceId, processId) filters on this column while
        /// GetStations checks the child list, so the two calls can return different stations for
        /// the same arguments.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<Station>.RegisterRef(e => e.Process, ProcessIdProperty);
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("工位工序")]
        public static readonly ListProperty<EntityList<StationProcess>> StationProcessListProperty = P<Station>.RegisterList(e => e.StationProcessList);
        /// <summary>
        /// 工位可做的工序
        /// </summary>
        public EntityList<StationProcess> StationProcessList
        {
            // GetLazyList loads the children on first access, not together with the station.
            // StationController asks for both lists through EagerLoadOptions when it wants them
            // loaded with the query.
            get { return GetLazyList(StationProcessListProperty); }
        }

        [Label("绑定设备")]
        public static readonly ListProperty<EntityList<StationBindDevice>> StationBindDeviceListProperty = P<Station>.RegisterList(e => e.StationBindDeviceList);
        /// <summary>
        /// 允许登入工位的设备
        /// </summary>
        public EntityList<StationBindDevice> StationBindDeviceList
        {
            get { return GetLazyList(StationBindDeviceListProperty); }
        }

        #endregion
    }

    /// <summary>
    /// 工位表映射
    /// </summary>
    internal class StationConfig : EntityConfig<Station>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_STATION").MapAllProperties();
            // Phantom support is switched on for stations; StationProcessConfig does not enable it
            // for its rows.
            Meta.EnablePhantoms();
        }
    }
}
