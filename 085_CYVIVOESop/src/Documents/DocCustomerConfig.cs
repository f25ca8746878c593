/*
 * Maps DocCustomer to the DOC_CUSTOMER table with all registered properties, and enables phantoms
 * for it.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using System.Linq.Expressions;

namespace CYVIVO.ESop.Documents
{
	internal class DocCustomerConfig : EntityConfig<DocCustomer>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("DOC_CUSTOMER").MapAllProperties();

			Meta.EnablePhantoms();
		}
	}
}
