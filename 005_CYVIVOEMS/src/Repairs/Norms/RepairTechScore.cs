/*
 * Defines the stored rule for one difficulty level: a display name, a standard repair time with
 * its score, a unit of time used for adjustment, and the score added or removed per unit. Each
 * value is a registered managed property, read and written through GetProperty and SetProperty, so
 * the framework tracks it instead of a backing field. RepairTechScoreConfig maps it to its table
 * and rejects any numeric value at or below zero. FixScoreViewModel refers to it as its difficulty
 * level.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.EMS.Repairs.Norms
{
    /// <summary>
    /// 技术评分规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember(nameof(LevelName))]
    [Label("技术评分规则")]
    public class RepairTechScore : DataEntity
    {
        /// <summary>
        /// 难度等级名称
        /// </summary>
        [Label("难度名称")]
        [NotDuplicate]
        public static readonly Property<string> LevelNameProperty = P<RepairTechScore>.Register(e => e.LevelName);
        /// <summary>
        /// Lists and pickers show this name for the entity, and the NotDuplicate attribute asks the
        /// framework to refuse a second rule with the same name.
        /// </summary>
        public string LevelName
        {
            get { return GetProperty(LevelNameProperty); }
            set { SetProperty(LevelNameProperty, value); }
        }

        /// <summary>
        /// 标准维修时长(分钟)
        /// </summary>
        [Label("标准维修时长")]
        [Required]
        public static readonly Property<decimal> StandardFixHoursProperty = P<RepairTechScore>.Register(e => e.StandardFixHours);
        /// <summary>
        /// Required only makes the value present. The config's rule also rejects 0 and negative
        /// values, so a standard time of 0 cannot be saved.
        /// </summary>
        public decimal StandardFixHours
        {
            get { return GetProperty(StandardFixHoursProperty); }
            set { SetProperty(StandardFixHoursProperty, value); }
        }


        /// <summary>
        /// 标准维修时长对应的维修得分
        /// </summary>
        [Label("标准分数")]
        [Required]
        public static readonly Property<decimal> StandardScoreProperty = P<RepairTechScore>.Register(e => e.StandardScore);
        public decimal StandardScore
        {
            get { return GetProperty(StandardScoreProperty); }
            set { SetProperty(StandardScoreProperty, value); }
        }


        /// <summary>
        /// 调整单位时间(分钟)
        /// </summary>
        [Label("间隔系数(分钟)")]
        [Required]
        public static readonly Property<decimal> AdjustUnitHoursProperty = P<RepairTechScore>.Register(e => e.AdjustUnitHours);
        /// <summary>
        /// Like the two unit scores below, this is required and must be greater than zero under the
        /// config's validation. A decimal left at its default of 0 fails that check.
        /// </summary>
        public decimal AdjustUnitHours
        {
            get { return GetProperty(AdjustUnitHoursProperty); }
            set { SetProperty(AdjustUnitHoursProperty, value); }
        }


        /// <summary>
        /// 增长单位时间得分
        /// </summary>
        [Label("递增分数")]
        [Required]
        public static readonly Property<decimal> AddUnitScoreProperty = P<RepairTechScore>.Register(e => e.AddUnitScore);
        public decimal AddUnitScore
        {
            get { return GetProperty(AddUnitScoreProperty); }
            set { SetProperty(AddUnitScoreProperty, value); }
        }


        /// <summary>
        /// 减少单位时间得分
        /// </summary>
        [Label("递减分数")]
        [Required]
        public static readonly Property<decimal> MinuUnitScoreProperty = P<RepairTechScore>.Register(e => e.MinuUnitScore);
        public decimal MinuUnitScore
        {
            get { return GetProperty(MinuUnitScoreProperty); }
            set { SetProperty(MinuUnitScoreProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<RepairTechScore>.Register(e => e.Remark);
        /// <summary>
        /// The attribute caps the text at 1000 characters, while the config sizes the database
        /// column at 2000.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }



    }
}
