/*
 * Defines a stored threshold row that pairs a minute count with a score, and configures its table
 * mapping, sorting, phantom support and validation. LessThanMinute is declared Required and
 * NotDuplicate, so every row needs a threshold and two rows may not share one. TotalScore holds
 * the score that goes with that threshold.
 */
using Newtonsoft.Json.Linq;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.EMS.Repairs.Norms
{
    /// <summary>
    /// <para>维修响应参考得分</para>
    /// <para>响应时长得分参考</para>
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("维修响应参考得分")]
    [Serializable]
    public class RepairResponseScore : DataEntity
    {
        #region properties

        /// <summary>
        /// 属性：少于(?)分钟
        /// </summary>
        [Label("少于(?)分钟")]
        [Required]
        [NotDuplicate]
        public static readonly Property<int> LessThanMinuteProperty = P<RepairResponseScore>.Register(e => e.LessThanMinute);
        public int LessThanMinute
        {
            get { return GetProperty(LessThanMinuteProperty); }
            set { this.SetProperty(LessThanMinuteProperty, value); }
        }

        /// <summary>
        /// 属性：得分(最高10分)
        /// </summary>
        [Label("得分(最高10分)")]
        [Required]
        public static readonly Property<decimal> TotalScoreProperty = P<RepairResponseScore>.Register(e => e.TotalScore);
        public decimal TotalScore
        {
            get { return GetProperty(TotalScoreProperty); }
            set { this.SetProperty(TotalScoreProperty, value); }
        }

        #endregion
    }

    class RepairResponseScoreConfig : EntityConfig<RepairResponseScore>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_REAPIR_RESP_SCORE").MapAllProperties();

            Meta.EnableSort();
            Meta.EnablePhantoms();
            Meta.EnableSort();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The rule rejects a LessThanMinute of zero or less and a negative TotalScore, while a
            // score of exactly 0 passes. Both checks write to the same BrokenDescription, so when
            // both fail, the score message is the one reported because it is assigned last.
            rules.Add((o, e) =>
            {
                var j = o as RepairResponseScore;
                if (j.LessThanMinute <= 0)
                    e.BrokenDescription = "少于(?)分钟不能小于0！".L10N();
                if (j.TotalScore < 0)
                    e.BrokenDescription = "得分不能小于0！".L10N();
            });
        }
    }
}
