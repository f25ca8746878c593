/*
 * One entry in a repair's operation log. It records the stage name, a remark, the minutes spent
 * against the minutes required, an overtime flag and a master link to the owning Repair. Nothing
 * here compares UseMinutes with StandardMinutes, so IsOverTime is just whatever the caller stores.
 * The config maps the entity to table EMS_REAPIR_LOG, widens the remark column and enables
 * phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 维修操作日志
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("维修操作日志")]
    public class RepairLog : DataEntity
    {
        #region 持久化字段
        /// <summary>
        /// 环节
        /// </summary>
        [Label("环节")]
        public static readonly Property<string> PositionProperty = P<RepairLog>.Register(e => e.Position);
        /// <summary>
        /// 环节
        /// </summary>
        public string Position
        {
            // This is a free string naming the step of the repair this entry belongs to. It is not
            // a reference.
            get { return this.GetProperty(PositionProperty); }
            set { this.SetProperty(PositionProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<RepairLog>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // It also carries a MaxLength attribute, separate from the column width set in the
            // config.
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 耗时(分)
        /// </summary>
        [Label("耗时(分)")]
        public static readonly Property<int> UseMinutesProperty = P<RepairLog>.Register(e => e.UseMinutes);
        /// <summary>
        /// 耗时(分)
        /// </summary>
        public int UseMinutes
        {
            // This is a whole number of minutes, so fractions of a minute cannot be stored.
            get { return this.GetProperty(UseMinutesProperty); }
            set { this.SetProperty(UseMinutesProperty, value); }
        }
        /// <summary>
        /// 时间要求(分)
        /// </summary>
        [Label("时间要求(分)")]
        public static readonly Property<int> StandardMinutesProperty = P<RepairLog>.Register(e => e.StandardMinutes);
        /// <summary>
        /// 时间要求(分)
        /// </summary>
        public int StandardMinutes
        {
            // This is the time allowed for the step, in the same unit as UseMinutes, so the two
            // can be compared directly.
            get { return this.GetProperty(StandardMinutesProperty); }
            set { this.SetProperty(StandardMinutesProperty, value); }
        }
        /// <summary>
        /// 是否超时
        /// </summary>
        [Label("是否超时")]
        public static readonly Property<bool> IsOverTimeProperty = P<RepairLog>.Register(e => e.IsOverTime);
        /// <summary>
        /// 是否超时
        /// </summary>
        public bool IsOverTime
        {
            // It is stored, not derived. With UseMinutes 45 and StandardMinutes 30 it still reads
            // false unless the writer sets it.
            get { return this.GetProperty(IsOverTimeProperty); }
            set { this.SetProperty(IsOverTimeProperty, value); }
        }
        /// <summary>
        /// 所属维修申请单 Repair
        /// </summary>
        [Label("所属维修申请单 Repair")]
        public static readonly IRefIdProperty RepairIdProperty = P<RepairLog>.RegisterRefId<double>(e => e.RepairId, ReferenceType.Master);
        /// <summary>
        /// 所属维修申请单 Repair
        /// </summary>
        public static readonly RefEntityProperty<Repair> RepairProperty = P<RepairLog>.RegisterRef(e => e.Repair, RepairIdProperty);
        /// <summary>
        /// 所属维修申请单 Repair
        /// </summary>
        public double RepairId
        {
            // Registered as a Master reference, so every log entry belongs to one Repair. It is
            // read as a plain double, not nullable.
            get { return (double)base.GetRefId(RepairIdProperty); }
            set { base.SetRefId(RepairIdProperty, value); }
        }
        /// <summary>
        /// 所属维修申请单 Repair
        /// </summary>
        public Repair Repair
        {
            // It resolves through RepairProperty, which is bound to RepairIdProperty.
            get { return base.GetRefEntity<Repair>(RepairProperty); }
            set { base.SetRefEntity(RepairProperty, value); }
        }
        #endregion
    }

    internal class RepairLogConfig : EntityConfig<RepairLog>
    {
        protected override void ConfigMeta()
        {
            // The table name is used exactly as written here.
            Meta.MapTable("EMS_REAPIR_LOG").MapAllProperties();
            // The column width is set after MapAllProperties, so it applies to the already mapped
            // remark column.
            Meta.Property(RepairLog.RemarkProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}
