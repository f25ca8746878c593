/*
 * Maps the technical score rule to the EMS_REPAIR_TECH_SCORE table and adds one validation rule
 * over its five numeric fields. Phantoms and sorting are switched on for the entity.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;


namespace CYVIVO.EMS.Repairs.Norms
{
    internal class RepairTechScoreConfig : EntityConfig<RepairTechScore>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("EMS_REPAIR_TECH_SCORE").MapAllProperties();
            this.Meta.Property(RepairTechScore.RemarkProperty).ColumnMeta.HasLength(2000);

            this.Meta.EnablePhantoms();
            this.Meta.EnableSort();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Each check overwrites BrokenDescription, so when several fields fail only the last
            // message is kept. For example, StandardScore = 0 with MinuUnitScore = -1 reports only
            // the decreasing-score message. Zero fails each check, not just negatives.
            rules.Add((o, e) =>
            {

                var source = o as RepairTechScore;
                if(source.StandardFixHours <= 0.00M)
                {
                    e.BrokenDescription = "标准维修时长不能小于0！".L10N();
                }
                if (source.StandardScore <= 0.00M)
                {
                    e.BrokenDescription = "标准分数不能小于0！".L10N();
                }
                if (source.AdjustUnitHours <= 0.00M)
                {
                    e.BrokenDescription = "间隔系数不能小于0！".L10N();
                }
                if (source.AddUnitScore <= 0.00M)
                {
                    e.BrokenDescription = "递增分数不能小于0！".L10N();
                }
                if (source.MinuUnitScore <= 0.00M)
                {
                    e.BrokenDescription = "递减分数不能小于0！".L10N();
                }

            });
        }
    }
}
