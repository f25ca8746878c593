/*
 * Maps CustomerBill onto the OQC_CUSTOMER_BILL table and adjusts individual properties.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.OQC.CustomerBills
{
    class CustomerBillConfig : EntityConfig<CustomerBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("OQC_CUSTOMER_BILL").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.Property(CustomerBill.OAIDProperty).ColumnMeta.HasIndex();        
            // Comes after MapAllProperties, so ConfirmRollNumber is taken back out of the column
            // mapping that call set up.
            Meta.Property(CustomerBill.ConfirmRollNumberProperty).DontMapColumn();
        }
    }
}
