/*
 * Resolves the module key for an entity type. A root module bound to the type wins; otherwise root
 * entities use their qualified type name, child entities recurse to their aggregate root, and
 * extensions or other categories get an empty string.
 */
using System;
using System.Linq;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Services;

namespace CYVIVO.Rbac.Security
{
	internal class RbacFindModuleImpl : IFindModule
	{
		public string FindModuleKey(Type entityType)
		{
			ModuleMeta moduleMeta = CommonModel.Modules.Roots.FirstOrDefault(f => f.EntityType == entityType);
			if (moduleMeta != null)
			{
				return moduleMeta.Key;
			}

			var entity = CommonModel.Entities.Get(entityType);
			if (entity.EntityCategory == EntityCategory.Root)
			{
				return entityType.GetQualifiedName();
			}

			if (entity.EntityCategory == EntityCategory.Extention)
			{
				return string.Empty;
			}

			if (entity.EntityCategory == EntityCategory.Child)
			{
				return this.FindModuleKey(entity.AggtRoot.EntityType);
			}
			return string.Empty;
		}
	}
}
