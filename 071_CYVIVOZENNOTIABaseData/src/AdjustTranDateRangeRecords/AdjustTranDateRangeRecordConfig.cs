/*
 * Declares the validation and the storage for the date range record. Both dates are required, and
 * a handler rule checks their order. All properties map to table ADJ_TRANDATE_REC.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.ZENNOTIA.BaseData.AdjustTranDateRangeRecords
{
    /// <summary>
    /// EntityConfig : AdjustTranDateRangeRecordConfig
    /// </summary>
    internal class AdjustTranDateRangeRecordConfig : EntityConfig<AdjustTranDateRangeRecord>
    {
        /// <summary>
        /// 加载验证规则
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            //必输验证
            rules.Add(AdjustTranDateRangeRecord.BeginDateProperty, new RequiredRule());
            rules.Add(AdjustTranDateRangeRecord.EndDateProperty, new RequiredRule());

            // The order check runs only for new or modified records. The test is >=, so begin and
            // end values that are the same instant fail too, not only a begin that comes later.
            rules.AddRule(new HandlerRule()
            {
                Handler = (o, e) =>
                {
                    // The handler receives the entity as an untyped object, so it is cast before
                    // its dates are read.
                    var entity = o.CastTo<AdjustTranDateRangeRecord>();
                    if (entity.BeginDate >= entity.EndDate)
                    {
                        e.BrokenDescription = "[开始时间]应该小于[结束时间]!".L10N();
                    }
                }
            },
             new RuleMeta { Scope = EntityStatusScopes.New | EntityStatusScopes.Modified });
            // The base rules are added after this class's own rules.
            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            //Table： ADJ_TRANDATE_REC
            Meta.MapTable("ADJ_TRANDATE_REC").
                MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
