/*
 * Uploads a zip as the single attachment of the current app menu and, when the zip holds a
 * menus.config JSON entry, turns its code/ops/childs tree into AppSubMenu records. Execute checks
 * the menu state and the chosen file name, fills the attachment's fields, then reads the config
 * through ExtractZipFile. RecursiveSubMenu flattens the child tree, and GetOps turns each ops
 * array into a comma-separated string. The submenu rows are saved before the attachment is added
 * to the menu, and the AppSubMenu child view is reloaded afterwards if it had already loaded data.
 */
using Newtonsoft.Json.Linq;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Wpf.Common.Attachments;
using System;
using System.IO;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Wpf;
using CYVIVO;
using CYVIVO.Common.Attachments;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.Rbac.APPMenus.Command
{
	[Command(ImageName = "Upload", Label = "上传", GroupType = 10)]
	public class AttachmentUploadCommand : AddAttachmentCommand
	{
		public override void Execute(ListLogicalView view)
		{
			var vm2Json = Parent?.Current as AppMenu;
			int? appHisID = vm2Json.AppHisId;
			if (appHisID == 0)
			{
				ClientRuntime.MessageService.ShowMessage("请先保存后再上传附件。".L10N(), "提示".L10N());
				return;
			}

			// Only one attachment per menu is allowed, so an existing row blocks a new upload.
			if (view.Data.Count > 0)
			{
				ClientRuntime.MessageService.ShowMessage("请先删除已有附件.".L10N(), "提示".L10N());
				return;
			}
			var openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "zip文件|*.zip";
			if (openFileDialog.ShowDialog() == true)
			{
				var file = view.CreateNewItem() as Attachment;
				file.Content = File.ReadAllBytes(openFileDialog.FileName);
				file.FileName = System.IO.Path.GetFileName(openFileDialog.FileName);
				// The zip must be named after the history id, compared ignoring case: with
				// AppHisId 15, both "15.zip" and "15.ZIP" are accepted.
				string appCode = appHisID + ".zip";
				if (String.Compare(appCode, openFileDialog.SafeFileName, true) != 0)
				{
					var listString = "上传的文件名必须是:".L10N() + appCode;
					ClientRuntime.MessageService.ShowMessage(listString, "提示".L10N());
					return;
				}

				file.PersistenceStatus = PersistenceStatus.New;
				file.FilePath = GenerateFilePath(file);
				file.FileExtesion = System.IO.Path.GetExtension(file.FileName);
				file.FileSize = FormatFileSize(file.Content.Length);

				// An empty password leaves the archive unlocked. An empty result, meaning no
				// config entry, sends control to the else branch, which adds the attachment
				// without creating any submenus.
				var configItemJsonString = ExtractZipFile(openFileDialog.FileName, "", "menus.config");

				if (!String.IsNullOrEmpty(configItemJsonString))
				{
					var jo = JObject.Parse(configItemJsonString);
					if (jo.ContainsKey("code") == false)
					{
						ClientRuntime.MessageService.ShowMessage("必须包含根节点code.".L10N(), "提示".L10N());
						return;
					}
					var rootCode = jo["code"].ToString();
					if (String.IsNullOrEmpty(rootCode))
					{
						ClientRuntime.MessageService.ShowMessage("根节点code不能为空.".L10N(), "提示".L10N());
						return;
					}

					var ops = String.Empty;
					if (jo.ContainsKey("ops"))
					{
						var opsArray = jo["ops"] as JArray;
						ops = GetOps(opsArray);
					}


					// The root submenu takes its name from the menu label. Its Id is generated
					// before the children are built so that they can reference it as their
					// TreePId.
					var appSubMenus = RepositoryFactory.Find<AppSubMenu>().NewList();
					var appSubMenu = new AppSubMenu() { Code = rootCode, Name = vm2Json.Label, Operations = ops, AppMenu = vm2Json };
					appSubMenu.GenerateId();
					appSubMenus.Add(appSubMenu);

					// A missing childs key yields null, and RecursiveSubMenu then returns an empty
					// list, so only the root is saved.
					var childsArray = jo["childs"] as JArray;
					var recursiveAppSubMenus = RecursiveSubMenu(childsArray, appSubMenu.Id, vm2Json);
					if (recursiveAppSubMenus != null && recursiveAppSubMenus.Count > 0)
					{
						appSubMenus.AddRange(recursiveAppSubMenus);
					}
					if (appSubMenus != null && appSubMenus.Count > 0)
					{
						RepositoryFactory.Save(appSubMenus);
					}

					// The attachment and code are applied only after the config is validated and its
					// submenus are saved, so a rejected config leaves the menu unchanged.
					vm2Json.AppDoc.Add(file);
					vm2Json.Code = rootCode;
				}
				else
				{
					vm2Json.AppDoc.Add(file);
				}



			}
			var childview = Parent.GetChildView(typeof(AppSubMenu), FindChildViewBehavior.Recent);
			if (childview.DataLoader.AnyLoaded)
			{
				childview.DataLoader.ReloadDataAsync();
			}
		}

		/// <summary>
		/// Uses 1024-based thresholds with two decimals: 1572864 bytes gives "1.50 MB", while 500
		/// gives "500 bytes".
		/// </summary>
		private String FormatFileSize(Int64 fileSize)
		{
			if (fileSize >= 0x40000000)
			{
				return String.Format("{0:########0.00} GB", ((Double)fileSize) / 0x40000000);
			}
			else if (fileSize >= 0x100000)
			{
				return String.Format("{0:####0.00} MB", ((Double)fileSize) / 0x100000);
			}
			else if (fileSize >= 1024)
			{
				return String.Format("{0:####0.00} KB", ((Double)fileSize) / 1024);
			}
			else
			{
				return String.Format("{0} bytes", fileSize);
			}
		}


		/// <summary>
		/// Preorder walk: each node is added before its descendants, and each descendant's TreePId
		/// is its parent's generated Id. TreePId is set only when the parent id is positive.
		/// </summary>
		private List<AppSubMenu> RecursiveSubMenu(JArray ja, double treePId, AppMenu appMenu)
		{
			List<AppSubMenu> appSubMenus = new List<AppSubMenu>();
			if (ja != null && ja.Count > 0)
			{
				foreach (var ja2 in ja.Children())
				{
					var childJo = ja2 as JObject;
					var appSubMenu = new AppSubMenu();
					appSubMenu.Code = childJo["code"]?.ToString();
					appSubMenu.Name = childJo["name"]?.ToString();
					appSubMenu.AppMenu = appMenu;
					if (childJo.ContainsKey("ops"))
					{
						var opsArray = childJo["ops"] as JArray;
						appSubMenu.Operations = GetOps(opsArray);
					}
					appSubMenu.GenerateId();
					if (treePId > 0)
					{
						appSubMenu.TreePId = treePId;
					}
					appSubMenus.Add(appSubMenu);
					var childsArray = childJo["childs"] as JArray;
					if (childsArray != null && childsArray.Count > 0)
					{
						var childAppSubMenus = RecursiveSubMenu(childsArray, appSubMenu.Id, appMenu);
						appSubMenus.AddRange(childAppSubMenus);
					}


				}
			}


			return appSubMenus;
		}

		/// <summary>
		/// Joins the ops tokens with commas and drops the trailing comma: ["add","edit"] gives
		/// "add,edit". A null or empty array gives an empty string.
		/// </summary>
		private String GetOps(JArray opsArray)
		{
			var ops = string.Empty;
			if (opsArray != null && opsArray.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				foreach (var op in opsArray.Children())
				{
					sb.Append(op + ",");
				}
				int icount = sb.Length;
				ops = sb.Remove(icount - 1, 1).ToString();
			}
			return ops;
		}

		/// <summary>
		/// Returns the text of the first file entry whose name matches ignoring case, or an empty
		/// string if there is none. Because entry names include folder paths, only a root-level
		/// menus.config matches.
		/// </summary>
		private String ExtractZipFile(String archiveFilenameIn, String password, String fileName)
		{
			ZipFile zf = null;
			try
			{
				zf = new ZipFile(File.OpenRead(archiveFilenameIn));
				if (!String.IsNullOrEmpty(password))
				{
					zf.Password = password;
				}
				foreach (ZipEntry zipEntry in zf)
				{
					if (!zipEntry.IsFile)
						continue; // Ignore directories
					if (String.Compare(zipEntry.Name, fileName, true) == 0)
					{
						return new StreamReader(zf.GetInputStream(zipEntry)).ReadToEnd();
					}
				}
			}
			finally
			{
				if (zf != null)
				{
					zf.IsStreamOwner = true;  // Makes close also shut the underlying stream
					zf.Close(); // Ensure we release resources
				}
			}
			return String.Empty;
		}
	}
}
