/*
 * Adds two row-level rules to SamplingValue: the lot size upper bound must exceed the lower bound,
 * and RE must exceed AC. It then maps rows to BD_SAMP_VAL without the AC1 column and indexes the
 * creation date column.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.QMS;
namespace CYVIVO.QMS.SamplingPlans
{
    internal class SamplingValueConfig : EntityConfig<SamplingValue>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.AddRule(new HandlerRule()
            {
                Handler = (e, t) =>
                {
                    var v = e as SamplingValue;
                    // Equal bounds also fail. A new row with both limits at their default of 0 is
                    // rejected until MaxLotSize is raised; for example, 0 to 50 passes.
                    if (v.MinLotSize >= v.MaxLotSize)
                    {
                        t.BrokenDescription = "批量上限要大于批量下限。".L10N();
                    }
                }
            });
            rules.AddRule(new HandlerRule()
            {
                Handler = (e, t) =>
                {
                    var v = e as SamplingValue;
                    if (v.RE <= v.AC)
                    {
                        t.BrokenDescription = "RE要大于AC。".L10N();
                    }
                }
            });
            base.AddValidations(rules);
        }
        protected override void ConfigMeta()
        {
            var table = Meta.MapTable("BD_SAMP_VAL");
            table.MapAllProperties();
            Meta.Property(SamplingValue.AC1Property).DontMapColumn();

            Meta.EnablePhantoms();
            Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }

    }
}
