/*
 * Maps FixtureBill onto the PQC_FIXTRURE_INSP_BILL table. MapAllProperties gives every registered
 * property a column, then the DontMapColumn calls take the seven *All product fields back out.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.Fixtures
{
    internal class FixtureBillConfig : EntityConfig<FixtureBill>
    {

        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_FIXTRURE_INSP_BILL").MapAllProperties();
            //视图排除
            Meta.Property(FixtureBill.ModelAllProperty).DontMapColumn();
            Meta.Property(FixtureBill.ItemNameAllProperty).DontMapColumn();
            Meta.Property(FixtureBill.ItemStitchRateAllProperty).DontMapColumn();
            Meta.Property(FixtureBill.ItemGaugeAllProperty).DontMapColumn();
            Meta.Property(FixtureBill.SilkColorAllProperty).DontMapColumn();
            Meta.Property(FixtureBill.VolumeNoAllProperty).DontMapColumn();
            Meta.Property(FixtureBill.ItemCodeAllProperty).DontMapColumn();

            // Turns on the framework's phantom support for this entity after the column mapping is
            // set.
            Meta.EnablePhantoms();
        }

    }
}
