/*
 * Configures the pack-rule interface entity PotralItemPackRuleInf, mapping all its registered
 * properties to table PORTAL_INF_ITEM_PACK_RULE and then enabling phantoms, in the same two calls
 * the stock-data entity uses.
 */
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Enums;
using System.Linq.Expressions;
using System.Web;
using CYVIVO.Items;
using CYVIVO.WMS;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
	/// <summary>
	 /// 门户包装规格表(PotralItemPackRuleInf)
	 /// </summary>
	internal class PotralItemPackRuleInfConfig : EntityConfig<PotralItemPackRuleInf>
	{
		protected override void ConfigMeta()
		{
			// to table "PORTAL_INF_ITEM_PACK_RULE"
			Meta.MapTable("PORTAL_INF_ITEM_PACK_RULE").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
