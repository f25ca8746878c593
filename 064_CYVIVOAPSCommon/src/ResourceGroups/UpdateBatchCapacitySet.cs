/*
 * Holds the input for a batch capacity setting. It carries a resource group id, a year and a
 * required value. It also carries a required start and end date, one flag per weekday and one flag
 * for statutory holidays. Each value sits in a registered Property slot, read and written through
 * GetProperty and SetProperty, so the framework's labels and Required rules attach to it. The type
 * holds data only and has no logic of its own.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// 产能设定
    /// </summary>
    [Serializable]
    [Label("产能设定")]
    [RootEntity]
    public class UpdateBatchCapacitySet : DataEntity
    {
        /// <summary>
        /// 生产资源组ID
        /// </summary>		
        [Label("生产资源组ID")]
        public static readonly Property<double> ResourceGroupIDProperty = P<UpdateBatchCapacitySet>.Register(e => e.ResourceGroupID);
        /// <summary>
        /// This is a plain double with no reference property registered, so no group entity is
        /// loaded through this object.
        /// </summary>
        public double ResourceGroupID
        {
            get { return GetProperty(ResourceGroupIDProperty); }
            set { SetProperty(ResourceGroupIDProperty, value); }
        }

        /// <summary>
        /// 年份
        /// </summary>		
        [Label("年份")]
        public static readonly Property<string> YearProperty = P<UpdateBatchCapacitySet>.Register(e => e.Year);
        /// <summary>
        /// The year is held as a string, so this type does not check its format.
        /// </summary>
        public string Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// 值
        /// </summary>		
        [Required]
        [Label("值")]
        public static readonly Property<double?> ValueProperty = P<UpdateBatchCapacitySet>.Register(e => e.Value);
        /// <summary>
        /// The type is nullable so an empty input can be held, but the Required rule on
        /// ValueProperty makes a null value fail validation.
        /// </summary>
        public double? Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>		
        [Required]
        [Label("开始时间")]
        public static readonly Property<DateTime> StartDateProperty = P<UpdateBatchCapacitySet>.Register(e => e.StartDate);
        /// <summary>
        /// StartDate and EndDate are non-nullable DateTime values. An unset value reads as
        /// DateTime's default, not as null.
        /// </summary>
        public DateTime StartDate
        {
            get { return GetProperty(StartDateProperty); }
            set { SetProperty(StartDateProperty, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>		
        [Required]
        [Label("结束时间")]
        public static readonly Property<DateTime> EndDateProperty = P<UpdateBatchCapacitySet>.Register(e => e.EndDate);
        public DateTime EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        /// <summary>
        /// 星期一
        /// </summary>		
        [Label("星期一")]
        public static readonly Property<bool> MondayProperty = P<UpdateBatchCapacitySet>.Register(e => e.Monday);
        /// <summary>
        /// The seven weekday flags are independent bools that default to false, so a day counts as
        /// selected only when its flag is set.
        /// </summary>
        public bool Monday
        {
            get { return GetProperty(MondayProperty); }
            set { SetProperty(MondayProperty, value); }
        }

        /// <summary>
        /// 星期二
        /// </summary>		
        [Label("星期二")]
        public static readonly Property<bool> TuesdayProperty = P<UpdateBatchCapacitySet>.Register(e => e.Tuesday);
        public bool Tuesday
        {
            get { return GetProperty(TuesdayProperty); }
            set { SetProperty(TuesdayProperty, value); }
        }

        /// <summary>
        /// 星期三
        /// </summary>		
        [Label("星期三")]
        public static readonly Property<bool> WednesdayProperty = P<UpdateBatchCapacitySet>.Register(e => e.Wednesday);
        public bool Wednesday
        {
            get { return GetProperty(WednesdayProperty); }
            set { SetProperty(WednesdayProperty, value); }
        }

        /// <summary>
        /// 星期四
        /// </summary>		
        [Label("星期四")]
        public static readonly Property<bool> ThursdayProperty = P<UpdateBatchCapacitySet>.Register(e => e.Thursday);
        public bool Thursday
        {
            get { return GetProperty(ThursdayProperty); }
            set { SetProperty(ThursdayProperty, value); }
        }

        /// <summary>
        /// 星期五
        /// </summary>		
        [Label("星期五")]
        public static readonly Property<bool> FridayProperty = P<UpdateBatchCapacitySet>.Register(e => e.Friday);
        public bool Friday
        {
            get { return GetProperty(FridayProperty); }
            set { SetProperty(FridayProperty, value); }
        }

        /// <summary>
        /// 星期六
        /// </summary>		
        [Label("星期六")]
        public static readonly Property<bool> SaturdayProperty = P<UpdateBatchCapacitySet>.Register(e => e.Saturday);
        public bool Saturday
        {
            get { return GetProperty(SaturdayProperty); }
            set { SetProperty(SaturdayProperty, value); }
        }

        /// <summary>
        /// 星期日
        /// </summary>		
        [Label("星期日")]
        public static readonly Property<bool> SundayProperty = P<UpdateBatchCapacitySet>.Register(e => e.Sunday);
        public bool Sunday
        {
            get { return GetProperty(SundayProperty); }
            set { SetProperty(SundayProperty, value); }
        }

        /// <summary>
        /// 法定假期
        /// </summary>		
        [Label("法定假期")]
        public static readonly Property<bool> HolidayProperty = P<UpdateBatchCapacitySet>.Register(e => e.Holiday);
        /// <summary>
        /// This flag is kept apart from the weekday flags, so a holiday setting can be combined
        /// with any set of days.
        /// </summary>
        public bool Holiday
        {
            get { return GetProperty(HolidayProperty); }
            set { SetProperty(HolidayProperty, value); }
        }
    }

}
