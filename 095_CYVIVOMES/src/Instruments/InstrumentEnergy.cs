/*
 * Defines a root data entity holding one energy figure: the process and unit it refers to, the
 * energy type, a monitoring circuit number, a statistics date and a nullable consumption amount.
 * Each value is a registered managed property. InstrumentEnergyConfig maps all of these properties
 * to the EQU_Instrument_Energy table and then enables phantoms on the entity's metadata.
 */
using CYVIVO.Domain;
namespace CYVIVO.MES.Instruments
{
    using CYVIVO.Items;
    using CYVIVO.MES.Instruments.Enum;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Tech.Processs;
    using System;

    /// <summary>
    /// 仪表能源
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("仪表能源")]
    public class InstrumentEnergy : DataEntity
    {
        #region 工序

        /// <summary>
        /// The process id is a nullable double with a Normal reference, so a record can be stored
        /// without a process.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<InstrumentEnergy>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return this.GetRefNullableId(ProcessIdProperty); }
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty =
            P<InstrumentEnergy>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        #endregion

        /// <summary>
        /// A non-nullable enum, so every record carries an EnergyType value, unlike the free string
        /// that InstrumentCriteria uses for filtering.
        /// </summary>
        [Label("能源类型")]
        public static readonly Property<EnergyType> EnergyTypeProperty =
            P<InstrumentEnergy>.Register<EnergyType>(e => e.EnergyType);
        public EnergyType EnergyType
        {
            get { return this.GetProperty(EnergyTypeProperty); }
            set { this.SetProperty(EnergyTypeProperty, value); }
        }

        #region 单位

        /// <summary>
        /// Like the process, the unit reference is a nullable double id, so the unit may be left
        /// empty.
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty =
            P<InstrumentEnergy>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Normal);
        public double? UnitId
        {
            get { return this.GetRefNullableId(UnitIdProperty); }
            set { this.SetRefNullableId(UnitIdProperty, value); }
        }

        /// <summary>
        /// Carries the same label as UnitIdProperty, so the id and the entity show the same
        /// caption.
        /// </summary>
        [Label("单位")]
        public static readonly RefEntityProperty<Unit> UnitProperty =
            P<InstrumentEnergy>.RegisterRef<Unit>(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return this.GetRefEntity(UnitProperty); }
            set { this.SetRefEntity(UnitProperty, value); }
        }
        #endregion

        [Label("监测回路编号")]
        public static readonly Property<string> CircuitNoProperty =
            P<InstrumentEnergy>.Register<string>(e => e.CircuitNo);
        public string CircuitNo
        {
            get { return this.GetProperty(CircuitNoProperty); }
            set { this.SetProperty(CircuitNoProperty, value); }
        }

        /// <summary>
        /// The metadata sets DateTimePart to Date, which marks the statistics date as a calendar
        /// day rather than a full timestamp.
        /// </summary>
        [Label("统计日期")]
        public static readonly Property<DateTime> CalculateDateProperty =
            P<InstrumentEnergy>.Register<DateTime>(e => e.CalculateDate,
                new PropertyMetadata<DateTime>() { DateTimePart = ObjectModel.DateTimePart.Date });
        public DateTime CalculateDate
        {
            get { return this.GetProperty(CalculateDateProperty); }
            set { this.SetProperty(CalculateDateProperty, value); }
        }

        /// <summary>
        /// Nullable decimal, so a missing consumption figure stays distinct from a recorded zero.
        /// </summary>
        [Label("能耗")]
        public static readonly Property<decimal?> EnergyProperty =
            P<InstrumentEnergy>.Register<decimal?>(e => e.Energy);
        public decimal? Energy
        {
            get { return this.GetProperty(EnergyProperty); }
            set { this.SetProperty(EnergyProperty, value); }
        }
    }

    #region Config

    internal class InstrumentEnergyConfig : EntityConfig<InstrumentEnergy>
    {
        #region methodï¼Œprotect
        protected override void ConfigMeta()
        {
            // MapAllProperties covers every property registered on InstrumentEnergy, so a property
            // added later is mapped into this table along with the others.
            Meta
                .MapTable("EQU_Instrument_Energy")
                .MapAllProperties();
            // Called after the table mapping, this adds phantom support on top of the same
            // metadata.
            Meta.EnablePhantoms();
        }
        #endregion
    }

    #endregion
}
