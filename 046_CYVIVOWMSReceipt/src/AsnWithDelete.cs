/*
 * Maps an Asn subtype onto the existing "Asn" table and adds a string IsPhantom property. Its
 * config class maps every property, sets two column lengths and leaves three properties without
 * columns.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Configs;

namespace CYVIVO.WMS.Receipt
{
    [Serializable, RootEntity, EntityWithConfig(typeof(AsnNoConfig)), EntityWithConfig(typeof(DepartmentConfig)), EntityWithConfig(typeof(AsnIsEnabelConfig)), ConditionQueryType(typeof(AsnCriteria))]
    [DisplayMember("No"), ObjectModel.Label("ASN管理")]
    public class AsnWithDelete : Asn
    {
        public AsnWithDelete()
        {
        }

        [ObjectModel.Label("幽灵属性")]
        public static readonly Property<string> IsPhantomProperty = P<AsnWithDelete>.Register(e => e.IsPhantom);

        public string IsPhantom
        {
            get { return this.GetProperty(IsPhantomProperty); }
            set { this.SetProperty(IsPhantomProperty, value); }
        }
    }

    internal class AsnWithDeleteConfig : EntityConfig<AsnWithDelete>
    {
        protected override void ConfigMeta()
        {
            // Inherited properties are mapped too, so the following lines only adjust or remove
            // individual mappings.
            this.Meta.MapTable("Asn")
                .MapAllProperties();
            this.Meta.Property(AsnWithDelete.ShipperNameProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(AsnWithDelete.RemarkProperty).ColumnMeta.HasLength(4000);

            // These three properties get no column and are not stored in the Asn table.
            this.Meta.Property(AsnWithDelete.HasDetailProperty).DontMapColumn();
            this.Meta.Property(AsnWithDelete.HasDeliveryProperty).DontMapColumn();
            this.Meta.Property(AsnWithDelete.TransactionNameProperty).DontMapColumn();
            // IsPhantom stays mapped as an ordinary column through MapAllProperties even though
            // phantoms are disabled.
            this.Meta.DisablePhantoms();
        }
    }
}
