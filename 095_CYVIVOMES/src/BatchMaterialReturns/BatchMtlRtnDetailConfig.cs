/*
 * Validates the detail row by requiring LineNo and giving ReturnQty a minimum of 0. It also maps
 * every property to table MTL_RTN_BATCH_DTL and enables phantoms.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.BatchMaterialReturns
{
    internal class BatchMtlRtnDetailConfig : EntityConfig<BatchMtlRtnDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.AddRule(BatchMtlRtnDetail.LineNoProperty, new RequiredRule());
            rules.AddRule(BatchMtlRtnDetail.ReturnQtyProperty, new NumberRangeRule() { Min = 0 });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("MTL_RTN_BATCH_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
