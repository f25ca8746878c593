/*
 * Maps PortalPackingLabelInf to the PORTAL_PACK_LABEL table and maps all its properties. It then
 * sets explicit lengths for three text columns and finally calls EnablePhantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.EventMessages;
using CYVIVO.WMS;
using CYVIVO.Recheck.Common;
using System.Linq.Expressions;
using CYVIVO.Resources;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages;
using CYVIVO.Inventory;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
	internal class PortalPackingLabelInfConfig : EntityConfig<PortalPackingLabelInf>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("PORTAL_PACK_LABEL").MapAllProperties();
            // These lengths are set after MapAllProperties, on properties it has already mapped.
            // ItemExtProp gets 480, while its name field gets 2000.
            Meta.Property(PortalPackingLabelInf.RemarksProperty).ColumnMeta.HasLength(2000);
            Meta.Property(PortalPackingLabelInf.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(PortalPackingLabelInf.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
	}
}
