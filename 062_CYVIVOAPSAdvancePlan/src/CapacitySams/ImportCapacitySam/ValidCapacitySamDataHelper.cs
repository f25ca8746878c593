/*
 * Resolves imported names to system records for the capacity SAM import, with one static method
 * each for factories, resource groups, process techs, product models and items. Each method takes
 * a caller-owned dictionary by ref, creates it on first call, and queries the matching controller
 * only when the name is not yet a key. A found record is cached under its name, so a repeated name
 * costs one lookup. A miss is not cached: the method returns false and sets the not-found message,
 * and the same missing name is queried again on every row.
 */
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources;
using CYVIVO.Items;
using CYVIVO.Items.ProductModels;
using CYVIVO.Domain;

namespace CYVIVO.APS.AdvancePlan.CapacitySams.ImportCapacitySam
{
	/// <summary>
	/// 使用语言包转换提取
	/// </summary>
	public class ValidCapacitySamDataHelper
	{
		/// <summary>
		/// The shared not-found text, localised through L10N each time it is reported.
		/// </summary>
		private const string MESSAGE = "不存在于系统";
		
		/// <summary>
		/// The protected constructor keeps callers on the static methods; only a subclass can
		/// create an instance.
		/// </summary>
		protected ValidCapacitySamDataHelper()
		{
		}


		#region 转换数据有效性验证
		/// <summary>
		/// 验证工厂是否存在
		/// </summary>
		/// <param name="factoryDic"></param>
		/// <param name="context"></param>
		/// <param name="messageTip"></param>
		/// <returns></returns>
		internal static bool ValidFactory(ref Dictionary<string, double> factoryDic, string context, out string messageTip)
		{
			var validResult = true;
			messageTip = string.Empty;
			if (factoryDic == null)
			{
				factoryDic = new Dictionary<string, double>();
			}
			// A name that is already cached returns true without a query and leaves messageTip
			// empty.
			if (!factoryDic.ContainsKey(context))
			{
				var factory = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprisesImport(EnterpriseType.Factory, context);
				if (factory != null)
				{
					// Only the factory's Id is cached, and that is what the import sets on the
					// entity.
					factoryDic.Add(context, factory.Id);
				}
				else
				{
					messageTip = MESSAGE.L10N();
					validResult = false;
				}
			}
			return validResult;
		}

		internal static bool ValidResourceGroup
			(ref Dictionary<string, ResourceGroup> resGroupDic, string context, out string messageTip)
		{
			var validResult = true;
			messageTip = string.Empty;
			if (resGroupDic == null)
			{
				resGroupDic = new Dictionary<string, ResourceGroup>();
			}
			if (!resGroupDic.ContainsKey(context))
			{
				// Passes null as the first argument and the cell text as the name. The whole
				// ResourceGroup is cached because the import later checks its process tech type
				// and enterprise.
				var resourceGroup = AppRuntime.Service.Resolve<ResourceGroupController>().GetResourceGroupInfos(null, context);
				if (resourceGroup != null)
				{
					resGroupDic.Add(context, resourceGroup);
				}
				else
				{
					messageTip = MESSAGE.L10N();
					validResult = false;
				}
			}
			return validResult;
		}


		internal static bool ValidProcessTech(ref Dictionary<string, ProcessTech> processTechDic, string context, out string messageTip)
		{
			var validResult = true;
			messageTip = string.Empty;
			if (processTechDic == null)
			{
				processTechDic = new Dictionary<string, ProcessTech>();
			}
			if (!processTechDic.ContainsKey(context))
			{
				var processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTech(context);
				if (processTech != null)
				{
					processTechDic.Add(context, processTech);
				}
				else
				{
					messageTip = MESSAGE.L10N();
					validResult = false;
				}
			}
			return validResult;
		}


		internal static bool ValidProductModel(ref Dictionary<string, double> productModelDic, string context, out string messageTip)
		{
			var validResult = true;
			messageTip = string.Empty;
			if (productModelDic == null)
			{
				productModelDic = new Dictionary<string, double>();
			}
			if (!productModelDic.ContainsKey(context))
			{
				var productModel = AppRuntime.Service.Resolve<ProductModelController>().GetProductModel(context);
				if (productModel != null)
				{
					// As with factories, only the product model's Id is kept.
					productModelDic.Add(context, productModel.Id);
				}
				else
				{
					messageTip = MESSAGE.L10N();
					validResult = false;
				}
			}
			return validResult;
		}


		internal static bool ValidItem(ref Dictionary<string, Item> itemDic, string context, out string messageTip)
		{
			var validResult = true;
			messageTip = string.Empty;
			if (itemDic == null)
			{
				itemDic = new Dictionary<string, Item>();
			}
			if (!itemDic.ContainsKey(context))
			{
				var item = AppRuntime.Service.Resolve<ItemController>().GetItemByImport(context);
				if (item != null)
				{
					itemDic.Add(context, item);
				}
				else
				{
					messageTip = MESSAGE.L10N();
					validResult = false;
				}
			}
			return validResult;
		}
		#endregion
	}
}
