/*
 * Maps CustomerBillDetail to table OQC_CUSTOMER_BILL_DTL, then excludes TestResult from column
 * mapping and enables phantoms.
 */
namespace CYVIVO.OQC.CustomerBills
{
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;

    internal class CustomerBillDetailConfig : EntityConfig<CustomerBillDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("OQC_CUSTOMER_BILL_DTL").MapAllProperties();
            Meta.Property(e => e.TestResult).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
