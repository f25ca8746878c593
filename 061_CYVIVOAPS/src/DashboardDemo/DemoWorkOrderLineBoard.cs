/*
 * Defines a demo entity for one bar of an equipment plan Gantt chart: a resource name, a work
 * order number and a planned start and end time. Each value is read and written through a managed
 * property registered with P<T>, and the config class maps all of them to one table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.DashboardDemo
{
    ///<summary>
    ///设备计划甘特图
    ///</summary>
    [Serializable]
    [CriteriaQuery]
    [RootEntity]
    [ObjectModel.Label("设备计划甘特图")]
    public partial class DemoWorkOrderLineBoard : DataEntity
    {
        /// <summary>
        /// The resource is kept as its name in plain text; nothing in this class links it to a
        /// resource entity by id.
        /// </summary>
        [ObjectModel.Label("生产资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<DemoWorkOrderLineBoard>.Register(e => e.ResourceName);
        public string ResourceName
        {
            get { return GetProperty<string>(ResourceNameProperty); }
            set { SetProperty(ResourceNameProperty, value); }
        }

        [ObjectModel.Label("工单编号")]
        public static readonly Property<string> WorkNoProperty = P<DemoWorkOrderLineBoard>.Register(e => e.WorkNo);
        public string WorkNo
        {
            get { return GetProperty<string>(WorkNoProperty); }
            set { SetProperty(WorkNoProperty, value); }
        }

        /// <summary>
        /// StartTime and EndTime are non-nullable DateTime values, so a row always carries both;
        /// nothing in this class checks their order.
        /// </summary>
        [ObjectModel.Label("计划开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<DemoWorkOrderLineBoard>.Register(e => e.StartTime);
        public DateTime StartTime
        {
            get { return GetProperty<DateTime>(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }
        }

        [ObjectModel.Label("计划结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<DemoWorkOrderLineBoard>.Register(e => e.EndTime);
        public DateTime EndTime
        {
            get { return GetProperty<DateTime>(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }
    }

    internal class DemoWorkOrderLineBoardConfig : EntityConfig<DemoWorkOrderLineBoard>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered above to a column of this table, so
            // a new property needs no extra mapping line here.
            Meta.MapTable("Demo_ApsWorkOrderLineBoard")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
