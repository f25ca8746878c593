/*
 * Declares entity rules for TuftReturnBill: a batch number is required, all properties map to
 * table PQC_TUFT_BILL, and phantoms are enabled.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.TuftReturnBills {
    internal class TuftReturnBillConfig : EntityConfig<TuftReturnBill> {
        protected override void AddValidations(IValidationDeclarer rules) {
            // Keeps the base class rules before adding the batch number check.
            base.AddValidations(rules);
            rules.Add(TuftReturnBill.BatchNoProperty, new RequiredRule());
        }

        protected override void ConfigMeta() {
            Meta.MapTable("PQC_TUFT_BILL")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
