/*
 * Stores one computed slice of a shift's day as a root entity. Each slice has a start and end in
 * hours after midnight, an overtime flag, a note, the day it belongs to, and references to its
 * Shift and ShiftType. ShiftTypeExController builds these slices by splitting shifts around rests
 * and overtime, and it deletes and re-saves them whenever the shift type changes. Each value is
 * registered as a managed property through P<ShiftTimeInterval> and read or written only through
 * GetProperty/SetProperty or the ref-id helpers.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ShiftTypes;

namespace CYVIVO.APS.Common.ShiftTypes
{
    [Serializable]
    [Label("班次时段")]
    [RootEntity]
    public class ShiftTimeInterval : DataEntity
    {
        #region -----Fields-----
        /// <summary>
        /// The generator copies this text from the overtime record, and only on overtime slices.
        /// </summary>
        [Label("加班说明")]
        public static readonly Property<string> DescriptionProperty = P<ShiftTimeInterval>.Register(e => e.Description);

        /// <summary>
        /// The value is hours after midnight as a fraction, so 08:30 is stored as 8.5. The
        /// controller rounds it to 5 decimal places.
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<double> StartHourProperty = P<ShiftTimeInterval>.Register(e => e.StartHour);

        /// <summary>
        /// After the controller's overnight handling, the end is at most 24 and never less than
        /// StartHour for the slices it produces.
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<double> EndHourProperty = P<ShiftTimeInterval>.Register(e => e.EndHour);

        /// <summary>
        /// The value is true only for slices cut from an overtime period and false for working
        /// time.
        /// </summary>
        [Label("是否加班")]
        public static readonly Property<bool> IsOTProperty = P<ShiftTimeInterval>.Register(e => e.IsOT);

        /// <summary>
        /// This is a strong reference to the owning Shift. ShiftProperty resolves the entity
        /// through this id.
        /// </summary>
        public static readonly IRefIdProperty ShiftIdProperty = P<ShiftTimeInterval>.RegisterRefId(e => e.ShiftId, ReferenceType.Strong);

        public static readonly RefEntityProperty<Shift> ShiftProperty = P<ShiftTimeInterval>.RegisterRef(e => e.Shift, ShiftIdProperty);

        /// <summary>
        /// The value is Today for time on the shift's start day and LastDay for the part after
        /// midnight, which the controller moves back by 24 hours.
        /// </summary>
        [Label("时段归属类型")]
        public static readonly Property<TypeOfTime> TypeOfTimeProperty = P<ShiftTimeInterval>.Register(e => e.TypeOfTime);

        /// <summary>
        /// This reference is registered without a ReferenceType, unlike ShiftIdProperty. The
        /// controller filters and replaces slices by this id.
        /// </summary>
        public static readonly IRefIdProperty ShiftTypeIdProperty = P<ShiftTimeInterval>.RegisterRefId(e => e.ShiftTypeId);
        public static readonly RefEntityProperty<ShiftType> ShiftTypeProperty = P<ShiftTimeInterval>.RegisterRef(e => e.ShiftType, ShiftTypeIdProperty);



        #endregion
        #region -----Properties-----

        /// <summary>
        /// 加班说明
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        public double StartHour
        {
            get { return GetProperty(StartHourProperty); }
            set { SetProperty(StartHourProperty, value); }
        }

        public double EndHour
        {
            get { return GetProperty(EndHourProperty); }
            set { SetProperty(EndHourProperty, value); }
        }

        public bool IsOT
        {
            get { return GetProperty(IsOTProperty); }
            set { SetProperty(IsOTProperty, value); }
        }

        /// <summary>
        /// Reading and writing go through the ref-id helpers, so the value is the stored key rather
        /// than a loaded entity.
        /// </summary>
        public double ShiftId
        {
            get { return GetRefId<double>(ShiftIdProperty); }
            set { SetRefId(ShiftIdProperty, value); }
        }

        public Shift Shift
        {
            get { return GetRefEntity(ShiftProperty); }
            set { SetRefEntity(ShiftProperty, value); }
        }

        public TypeOfTime TypeOfTime
        {
            get { return GetProperty(TypeOfTimeProperty); }
            set { SetProperty(TypeOfTimeProperty, value); }
        }

        public double ShiftTypeId
        {
            get { return GetRefId<double>(ShiftTypeIdProperty); }
            set { SetRefId(ShiftTypeIdProperty, value); }
        }

        public ShiftType ShiftType
        {
            get { return GetRefEntity(ShiftTypeProperty); }
            set { SetRefEntity(ShiftTypeProperty, value); }
        }
        #endregion


    }
}
