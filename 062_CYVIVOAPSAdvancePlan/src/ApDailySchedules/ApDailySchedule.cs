/*
 * Defines a root data entity for one production entry against a process tech order: the production
 * date, a quantity, the hours consumed, an optional shift and a free-text remark. Each value is
 * stored through a static property descriptor registered with P<ApDailySchedule>, and the instance
 * properties only read and write through GetProperty and SetProperty. The shift and the process
 * tech order are each held as an id property plus a reference property registered on that id, so
 * the entity and its id are linked through the same descriptor pair.
 */
using CYVIVO.Domain;
using System;

namespace CYVIVO.APS.AdvancePlan.ApDailySchedules
{
    /// <summary>
    /// 工艺单生产进度
    /// </summary>
    [Serializable]
    [RootEntity]
    [ObjectModel.Label("工艺单生产进度")]
    public class ApDailySchedule : DataEntity
    {
        /// <summary>
        /// Only the production date carries Required; quantity, hours, shift and remark have no
        /// such attribute.
        /// </summary>
        [Required]
        [ObjectModel.Label("生产日期")]
        public static readonly Property<DateTime> ProductionDateProperty =
            P<ApDailySchedule>.Register(e => e.ProductionDate);

        public DateTime ProductionDate
        {
            get { return this.GetProperty(ProductionDateProperty); }
            set { this.SetProperty(ProductionDateProperty, value); }
        }

        [ObjectModel.Label("数量")]
        public static readonly Property<decimal> QtyProperty =
            P<ApDailySchedule>.Register(e => e.Qty);

        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Hours spent on this entry; the controller copies it into each progress-report line
        /// beside the entry's quantity.
        /// </summary>
        [ObjectModel.Label("消耗工时")]
        public static readonly Property<decimal> CostHourProperty =
            P<ApDailySchedule>.Register(e => e.CostHour);

        public decimal CostHour
        {
            get { return this.GetProperty(CostHourProperty); }
            set { this.SetProperty(CostHourProperty, value); }
        }

        #region 班次

        /// <summary>
        /// Registered as a Weak reference with a nullable id, so a schedule row may have no shift
        /// at all; the getter casts the stored id to Double?.
        /// </summary>
        public static readonly IRefIdProperty ShiftIdProperty =
                       P<ApDailySchedule>.RegisterRefId(e => e.ShiftId, ReferenceType.Weak);
        public Double? ShiftId
        {
            get
            {
                return (Double?)this.GetRefNullableId(ShiftIdProperty);
            }
            set
            {
                this.SetRefNullableId(ShiftIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<Resources.ShiftTypes.Shift> ShiftProperty =
            P<ApDailySchedule>.RegisterRef(e => e.Shift, ShiftIdProperty);

        public Resources.ShiftTypes.Shift Shift
        {
            get { return this.GetRefEntity(ShiftProperty); }
            set { this.SetRefEntity(ShiftProperty, value); }
        }
        #endregion

        /// <summary>
        /// The 4000 limit matches the column length that ApDailyScheduleConfig sets for this
        /// property.
        /// </summary>
        [MaxLength(4000)]
        [ObjectModel.Label("备注")]
        public static readonly Property<string> RemarkProperty =
            P<ApDailySchedule>.Register(e => e.Remark);

        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        #region 工艺单

        /// <summary>
        /// Unlike the shift, this id is registered without the Weak option and exposed as a
        /// non-nullable double, with the getter casting straight to double.
        /// </summary>
        public static readonly IRefIdProperty ProcessTechOrderIdProperty =
                       P<ApDailySchedule>.RegisterRefId(e => e.ProcessTechOrderId);
        public double ProcessTechOrderId
        {
            get
            {
                return (double)this.GetRefId(ProcessTechOrderIdProperty);
            }
            set
            {
                this.SetRefId(ProcessTechOrderIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<APS.ProcessTechOrders.ProcessTechOrder> ProcessTechOrderProperty =
            P<ApDailySchedule>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);

        public APS.ProcessTechOrders.ProcessTechOrder ProcessTechOrder
        {
            get { return this.GetRefEntity(ProcessTechOrderProperty); }
            set { this.SetRefEntity(ProcessTechOrderProperty, value); }
        }
        #endregion
    }
}
