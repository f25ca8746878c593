/*
 * Maps OeeRecord onto the OEE_REC table with all registered properties as columns and enables
 * phantoms for it.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.Oees
{
	/// <summary>
	/// 机台OEE
	/// </summary>
	class OeeRecordConfig : EntityConfig<OeeRecord>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("OEE_REC").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
