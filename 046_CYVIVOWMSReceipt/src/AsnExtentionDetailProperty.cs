namespace CYVIVO.WMS.Receipt
{
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.Interfaces;
	using CYVIVO.WMS.Shipment;

	[CompiledPropertyDeclarer]
	public class AsnExtentionDetailProperty
	{
        /// <summary>
        /// Attaches a serial-number list to Asn from outside its class.
        /// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<Asn>.RegisterExtensionList<EntityList<AsnSn>>(nameof(AsnSn), typeof(AsnExtentionDetailProperty));
        public static EntityList<AsnSn> GetAsnSn(Asn me)
		{
			return me.GetProperty<EntityList<AsnSn>>(AsnSnProperty);
		}

		public static void SetAsnSn(Asn me, EntityList<AsnSn> value)
		{
			me.LoadProperty(AsnSnProperty, value);
		}

		internal class AsnExtentionDetailPropertyConfig : EntityConfig<Asn>
		{
			protected override void ConfigMeta()
			{
                // Keeps the list in memory only; without this it would be mapped to a database
                // column.
                Meta.Property(AsnExtentionDetailProperty.AsnSnProperty).DontMapColumn();
			}
		}
	}
}
