/*
 * Lays out the detail view for the portal ASN value with only its deletion-check flag.
 */
namespace CYVIVO.WMS.Receipt.Configs
{
    class PortalAsnConfigValueViewConfig : CYVIVO.WebViewConfig<PortalAsnConfigValue>
    {
        protected override void ConfigDetailsView()
        {
            View.Property(p => p.IsCheckDeleteAsn);
        }
    }
}
