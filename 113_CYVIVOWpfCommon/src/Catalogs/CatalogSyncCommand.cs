/*
 * Copies the current organization's quick-code types and their catalogs into each organization the
 * user picks. Execute loads the types once, groups their catalogs by type id, then calls
 * SyncCatalogType for each chosen organization. That method points AppRuntime.InvOrg at the target
 * while it works and restores it in finally.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.InvOrg;
using CYVIVO.Domain;
using CYVIVO.Logging;
using CYVIVO.Wpf.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.Common.Catalogs
{
	/// <summary>
	/// 同步快码命令
	/// </summary>
	[Command(GroupType = CommandGroupType.ButtonGroup, Label = "同步", ImageName = "SyncCode", ToolTip = "把当前组织的快码同步到选择的组织")]
	public class CatalogSyncCommand : ListViewCommand
	{
		CatalogController controller = AppRuntime.Service.Resolve<CatalogController>();

		public override void Execute(ListLogicalView view)
		{
			#region 判断选择

			var invOrgIds = AppRuntime.Service.Resolve<IInvOrgService>().ShowSelectedDialog(false);
			if (invOrgIds.Count == 0) return;

			var catalogTypes = controller.GetCatalogTypeList();
			if (catalogTypes.Count == 0) return;

			// Groups every type's catalogs by CatalogTypeId, so each copied type can find its
			// children by the source type's Id.
			var dicCatalog = catalogTypes.SelectMany(p => p.CatalogList).GroupBy(p => p.CatalogTypeId).ToDictionary(p => p.Key, p => p.ToList());

			#endregion

			// An exception for one organization leaves this loop, so later organizations are
			// skipped and no completion message is shown.
			foreach (var item in invOrgIds)
			{
				SyncCatalogType(item, catalogTypes, dicCatalog);
			}

			ClientRuntime.MessageService.ShowInstantMessage("同步完成".L10N(), "提示".L10N(), 5);
		}

		/// <summary>
		/// 同步快码类型
		/// </summary>
		/// <param name="invOrg"></param>
		/// <param name="catalogTypes"></param>
		/// <param name="dicCatalog"></param>
		private void SyncCatalogType(int invOrg,EntityList<CatalogType> catalogTypes,Dictionary<double?,List<Catalog>> dicCatalog)
		{
			//保证失败的时候能恢复
			var oldInvOrg = AppRuntime.InvOrg;

			try
			{
				// Set before the controller calls, so the existence check, removal and saves all
				// run under the target organization.
				AppRuntime.InvOrg = invOrg;

				if (controller.ExistsCatolagType())
				{
					// Declining skips only this organization.
					if (!ClientRuntime.MessageService.AskQuestion("组织[{0}]已存在快码，是否强制覆盖?".FormatArgs(invOrg), null)) return;

					//先把快码删除
					controller.RemoveCatolagTypes();
				}

				//保存
				foreach (var item in catalogTypes)
				{
					var catalogs = new List<Catalog>();
					if (dicCatalog.ContainsKey(item.Id)) catalogs = dicCatalog[item.Id];

					var ct = new CatalogType();
					ct.Clone(item, new CloneOptions(CloneActions.CloneId));
					// Clone copied the source Id; GenerateId then replaces it with a new one.
					ct.GenerateId();
					catalogs.ForEach(e =>
					{
						e.GenerateId();
						e.PersistenceStatus = PersistenceStatus.New;
						ct.CatalogList.Add(e);
					});

					RepositoryFactory.Save(ct);
				}
			}
			catch (Exception ex)
			{
				LogManager.GetLogger("error_logger")?.Error("快码同步失败，同步库存组织[{0}]，错误信息：{1}".FormatArgs(oldInvOrg, ex.Message));
				throw;
			}
			finally
			{
				AppRuntime.InvOrg = oldInvOrg;
			}
		}
	}
}
