/*
 * Sets up how StandardRecipe is stored. It maps the entity and all its registered properties to
 * the STANDARD_RECIPE table, then applies EnablePhantoms and DisableInvOrg on the same metadata
 * chain.
 */
using System.Xml.Serialization;

using Newtonsoft.Json;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;

using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Items.ItemGroups;
using CYVIVO.MES.StandardRecipes;
using CYVIVO.MES.StandardRecipes.Enums;
using CYVIVO.Resources.WipResources;
namespace CYVIVO.MES.StandardRecipes
{
	internal class StandardRecipeConfig: CYVIVO.MetaModel.EntityConfig<StandardRecipe>
	{                                              
		 protected override void ConfigMeta()
	    {
	        Meta.MapTable("STANDARD_RECIPE").MapAllProperties()
				.EnablePhantoms()
				.DisableInvOrg();	
	    }
	}
}
