/*
 * Defines a stored root entity for an overtime period that belongs to a shift, together with its
 * table mapping. The entity keeps a strong reference to its shift as an id property, with an
 * entity property layered on that id, plus a begin time, an end time and a description. The config
 * maps every registered property to one table and turns off data sync for this entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ShiftTypes;

namespace CYVIVO.APS.Common.ShiftTypes
{
    /// <summary>
    /// 班次加班时段：班次内的一段加班时间（只取时分）。
    /// </summary>
    [Serializable]
    [Label("班次加班")]
    [RootEntity]
    public class ShiftOverTime : DataEntity
    {
        /// <summary>
        /// ShiftProperty below is registered on top of this id property, so both work on the same
        /// stored shift reference.
        /// </summary>
        [Label("班次")]
        public static readonly IRefIdProperty ShiftIdProperty = P<ShiftOverTime>.RegisterRefId(e => e.ShiftId, ReferenceType.Strong);
        public double ShiftId
        {
            get { return GetRefId<double>(ShiftIdProperty); }
            set { SetRefId(ShiftIdProperty, value); }
        }

        public static readonly RefEntityProperty<Shift> ShiftProperty = P<ShiftOverTime>.RegisterRef(e => e.Shift, ShiftIdProperty);
        public Shift Shift
        {
            get { return GetRefEntity(ShiftProperty); }
            set { SetRefEntity(ShiftProperty, value); }
        }

        [Label("开始时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<ShiftOverTime>.Register(e => e.BeginTime);
        public DateTime BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }

        [Label("结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<ShiftOverTime>.Register(e => e.EndTime);
        public DateTime EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }

        [Label("加班说明")]
        public static readonly Property<string> DescriptionProperty = P<ShiftOverTime>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
    }

    internal class ShiftOverTimeConfig : EntityConfig<ShiftOverTime>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties also maps the ShiftId reference to a column, and DisableDataSync
            // leaves this entity out of data sync.
            Meta.MapTable("APS_SHIFT_OVERTIME").MapAllProperties();
            Meta.DisableDataSync();
        }
    }
}
