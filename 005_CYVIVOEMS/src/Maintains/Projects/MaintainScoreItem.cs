/*
 * Defines a maintenance score item: a project name, a check standard, a percentage rate and a
 * remark, stored in EMS_MAINTAIN_SCORE_ITEM. Attributes make the name required and not duplicated,
 * make the standard required and bound the rate to 0–100, and the config adds a rule that rejects
 * a rate of 0. The config also sets the text column lengths and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Projects {
    /// <summary>
    /// 保养评分项
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("保养评分项维护")]
    [CriteriaQuery]
    [DisplayMember("ProjectName")]
    public class MaintainScoreItem : DataEntity {
        /// <summary>
        /// 项目名称
        /// </summary>
        [Required,NotDuplicate]
        [Label("项目名称")]
        public static readonly Property<string> ProjectNameProperty = P<MaintainScoreItem>.Register(e => e.ProjectName);
        /// <summary>
        /// NotDuplicate together with Required means two items may not share a project name.
        /// </summary>
        public string ProjectName { get => GetProperty(ProjectNameProperty); set => SetProperty(ProjectNameProperty, value); }

        /// <summary>
        /// 检查标准
        /// </summary>
        [Required]
        [Label("检查标准")]
        public static readonly Property<string> CheckStandardProperty = P<MaintainScoreItem>.Register(e => e.CheckStandard);
        public string CheckStandard { get => GetProperty(CheckStandardProperty); set => SetProperty(CheckStandardProperty, value); }

        /// <summary>
        /// 分值比（%）
        /// </summary>
        [Required,MinValue(0),MaxValue(100)]
        [Label("分值比（%）")]
        public static readonly Property<decimal> RateProperty = P<MaintainScoreItem>.Register(e => e.Rate);
        /// <summary>
        /// The attributes allow 0 through 100, and the rule in the config also rejects 0, so a
        /// valid rate lies above 0 and at most 100: 0.5 and 100 pass, 0 and 101 fail.
        /// </summary>
        public decimal Rate { get => GetProperty(RateProperty); set => SetProperty(RateProperty, value); }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注"),MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<MaintainScoreItem>.Register(e => e.Remark);
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }
    }

    internal class MaintainScoreItemConfig : EntityConfig<MaintainScoreItem> {
        /// <summary>
        /// The base rules, including the attribute limits, are added first, then the zero-rate
        /// rule.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules) {
            base.AddValidations(rules);
            // Marks the object broken only when Rate is exactly 0, with the message passed through
            // L10N; a negative rate is left to the MinValue attribute.
            rules.Add((o, e) => {
                var obj = o as MaintainScoreItem;
                if (obj.Rate == 0) e.BrokenDescription = "分值比必须大于0".L10N();
            });
        }
        protected override void ConfigMeta() {
            Meta.MapTable("EMS_MAINTAIN_SCORE_ITEM").MapAllProperties();
            // The CheckStandard column is 2000 long.
            Meta.Property(MaintainScoreItem.CheckStandardProperty).ColumnMeta.HasLength(2000);
            // The Remark column is 4000 long; the MaxLength attribute on RemarkProperty limits
            // input to 2000.
            Meta.Property(MaintainScoreItem.RemarkProperty).ColumnMeta.HasLength(4000);
            // Phantom support is on for this table, as for the fixture-vehicle table.
            Meta.EnablePhantoms();
        }
    }
}
