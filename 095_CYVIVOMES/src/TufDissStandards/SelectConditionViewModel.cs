/*
 * Describes one row of consumption selection conditions, listed through queries built with
 * SelectConditionCritreia. Each field is a framework-registered property whose getter and setter
 * go through the entity's property store. A row ties a process and a condition to a dissipation
 * variable, its value, unit and type, a reference count, an extra amount in kilograms and a way.
 * The dissipation is held as a reference: an id property and an entity property registered
 * together, so both describe the same link.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.TufDissStandards;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TufDissStandards
{
    /// <summary>
    /// 耗用选择条件明细
    /// </summary>
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(SelectConditionCritreia))]
    [Label("选择条件明细")]
    [Serializable]
    public class SelectConditionViewModel : ViewModel
    {
        /// <summary>
        /// Id
        /// </summary>
        [Label("Id")]
        public readonly static Property<double> IdGProperty = P<SelectConditionViewModel>.Register(e => e.IdG);
        /// <summary>
        /// Id
        /// </summary>
        public double IdG
        {
            // IdG is kept as its own double property; nothing in this class ties it to the
            // Dissipation reference id.
            get { return GetProperty(IdGProperty); }
            set { SetProperty(IdGProperty, value); }
        }



        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public readonly static Property<SchedulingProcess> ProcessProperty =
            P<SelectConditionViewModel>.Register(e => e.Process);
        /// <summary>
        /// 工序
        /// </summary>
        public SchedulingProcess Process
        {
            // Declared without the ? used on the criteria's Process, so a row carries a process
            // while the filter may be left empty.
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        /// <summary>
        /// 条件(1-开 2-关 3-从 0-计算)
        /// </summary>
        [Label("条件")]
        public readonly static Property<DCondition> ConditionProperty =
            P<SelectConditionViewModel>.Register(e => e.Condition);
        /// <summary>
        /// 条件(1-开 2-关 3-从 0-计算)
        /// </summary>
        public DCondition Condition
        {
            get { return GetProperty(ConditionProperty); }
            set { SetProperty(ConditionProperty, value); }
        }


        /// <summary>
        /// 变量Id
        /// </summary>
        [Label("变量")]
        public readonly static IRefIdProperty DissipationIdProperty = P<SelectConditionViewModel>.RegisterRefId(e => e.DissipationId);

        /// <summary>
        /// 变量
        /// </summary>
        public readonly static RefEntityProperty<Dissipation> DissipationProperty = P<SelectConditionViewModel>.RegisterRef(e => e.Dissipation, DissipationIdProperty);

        /// <summary>
        /// 变量Id
        /// </summary>
        public double DissipationId
        {
            // The ref id comes back as an object and is cast to double, so the stored id has to be
            // a boxed double for this getter to succeed.
            get { return (double)GetRefId(DissipationIdProperty); }
            set { SetRefId(DissipationIdProperty, value); }
        }

        /// <summary>
        /// 变量
        /// </summary>
        public Dissipation Dissipation
        {
            // Reads or writes the entity side of the same reference that DissipationId holds,
            // because DissipationProperty was registered with DissipationIdProperty.
            get { return GetRefEntity(DissipationProperty); }
            set { SetRefEntity(DissipationProperty, value); }
        }

        /// <summary>
        /// 变量值
        /// </summary>
        [Label("变量值")]
        public readonly static Property<string> DissipationValueProperty = P<SelectConditionViewModel>.Register(e => e.DissipationValue);
        /// <summary>
        /// 变量值
        /// </summary>
        public string DissipationValue
        {
            // DissipationValue is stored as a string whatever the DissipationType is.
            get { return GetProperty(DissipationValueProperty); }
            set { SetProperty(DissipationValueProperty, value); }
        }

        /// <summary>
        /// 引用次数
        /// </summary>
        [Label("引用次数")]
        public readonly static Property<int> CitationsQtyProperty = P<SelectConditionViewModel>.Register(e => e.CitationsQty);
        /// <summary>
        /// 引用次数
        /// </summary>
        public int CitationsQty
        {
            // CitationsQty is an int count; nothing in this class computes or limits it.
            get { return GetProperty(CitationsQtyProperty); }
            set { SetProperty(CitationsQtyProperty, value); }
        }

        /// <summary>
        /// 变量
        /// </summary>
        [Label("变量")]
        public readonly static Property<string> VariableProperty = P<SelectConditionViewModel>.Register(e => e.Variable);
        /// <summary>
        /// 变量
        /// </summary>
        public string Variable
        {
            // Variable is a separate string kept alongside the Dissipation reference; this class
            // does not keep the two in step.
            get { return GetProperty(VariableProperty); }
            set { SetProperty(VariableProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public readonly static Property<string> UnitNameProperty = P<SelectConditionViewModel>.Register(e => e.UnitName);
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            // UnitName and UnitCode are two independent strings; setting one does not change the
            // other.
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 单位编码
        /// </summary>
        [Label("单位编码")]
        public readonly static Property<string> UnitCodeProperty = P<SelectConditionViewModel>.Register(e => e.UnitCode);
        /// <summary>
        /// 单位编码
        /// </summary>
        public string UnitCode
        {
            get { return GetProperty(UnitCodeProperty); }
            set { SetProperty(UnitCodeProperty, value); }
        }

        /// <summary>
        /// 变量类型
        /// </summary>
        [Label("变量类型")]
        public readonly static Property<DissipationType> DissipationTypeProperty =
            P<SelectConditionViewModel>.Register(e => e.DissipationType);
        /// <summary>
        /// 变量类型
        /// </summary>
        public DissipationType DissipationType
        {
            // DissipationType is stored on the row itself rather than read through the Dissipation
            // reference.
            get { return GetProperty(DissipationTypeProperty); }
            set { SetProperty(DissipationTypeProperty, value); }
        }

        /// <summary>
        /// 额外增加(kg)
        /// </summary>
        [Label("额外增加(kg)")]
        public readonly static Property<decimal> AdditionalProperty = P<SelectConditionViewModel>.Register(e => e.Additional);
        /// <summary>
        /// 额外增加(kg)
        /// </summary>
        public decimal Additional
        {
            // Additional is a decimal amount in kilograms, per its label; this class applies no
            // range check, so it accepts negative values.
            get { return GetProperty(AdditionalProperty); }
            set { SetProperty(AdditionalProperty, value); }
        }
        
        /// <summary>
        /// 方式
        /// </summary>
        [Label("方式")]
        public readonly static Property<Way> WayProperty = P<SelectConditionViewModel>.Register(e => e.Way);
        /// <summary>
        /// 方式
        /// </summary>
        public Way Way
        {
            // Like the other fields, Way is set from outside; no logic here derives it.
            get { return GetProperty(WayProperty); }
            set { SetProperty(WayProperty, value); }
        }
    }

}
