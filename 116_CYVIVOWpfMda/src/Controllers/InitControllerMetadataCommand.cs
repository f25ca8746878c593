/*
 * A toolbar command that scans each loaded module whose instance is a DomainModule on a worker
 * thread. For each such assembly it finds types whose name ends in "Controller" and saves
 * ControllerMetadata, MethodMetadata and SubControllerMetadata records through the repository.
 * Names are read from the assembly's XML documentation file, or fall back to the type or method
 * name. A modal wait dialog blocks the UI thread until the worker closes it through the
 * dispatcher. Any captured failure is then rethrown on the UI thread, wrapped in
 * DbMigrationException.
 */
using DevExpress.Xpf.Grid;
using CYVIVO;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Modules;
using CYVIVO.Mda.Metadatas.Controllers;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Controls.WaitProgress;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

namespace CYVIVO.Wpf.Mda.Controllers
{
	[Command(Label = "初始化", GroupType = ContextType.Toolbar, ImageName = "Reload")]
	public class InitControllerMetadataCommand : ListViewCommand
	{
		public override void Execute(ListLogicalView view)
		{
			WaitDialog waitDialog = new WaitDialog
			{
				Width = 500.0,
				ShowInTaskbar = false,
				Text = "正在执行控制器元数据初始化操作，请稍等……"
			};
			// Written by the worker and read only after ShowDialog returns, which happens after
			// the worker has finished and asked the dialog to close.
			Exception exception = null;
			System.Threading.ThreadPool.QueueUserWorkItem((oo) =>
			{
				try
				{
					// Counts every module, while the loop visits only DomainModule ones. Integer
					// division runs before the cast, so step 1 of count 3 gives 100/3 = 33.
					int count = CYVIVO.AppRuntime.GetAllModules().Count();
					int step = 1;

					foreach (ModuleAssembly plugin in CYVIVO.AppRuntime.GetAllModules().Where(f => f.Instance is DomainModule))
					{
						this.InitControllerMetadata(plugin);

						waitDialog.ProgressValue = new ProgressValue()
						{
							Percent = (double)((100 * step) / count)
						};

						step++;
					}
				}
				catch (Exception e)
				{
					// The first failing module ends the loop, so the remaining modules are not
					// processed.
					exception = e;
				}

				Action act = new Action(() =>
				{
					waitDialog.DialogResult = true;
				});

				// The dialog is closed on its own dispatcher thread; setting DialogResult ends the
				// modal ShowDialog call.
				waitDialog.Dispatcher.BeginInvoke(act);
			});

			waitDialog.Topmost = true;
			// Blocks here until the worker's queued close action runs.
			waitDialog.ShowDialog();

			if (exception != null)
			{
				throw new DbMigrationException("控制器元数据初始化时出错，请查看 InnerException。", exception);
			}

			ClientRuntime.MessageService.ShowMessage("初始化完成。".L10N());
		}

		private void InitControllerMetadata(ModuleAssembly plugin)
		{
			// All controller records are loaded once per assembly and matched by qualified type
			// name.
			var controllers = CYVIVO.Domain.RF.GetAll<ControllerMetadata>();
			var dicSubController = new Dictionary<Type, string>();

			// The assembly that defines Entity is skipped entirely.
			if (plugin.Assembly == typeof(CYVIVO.Domain.Entity).Assembly)
			{
				return;
			}

			foreach (var ctlType in plugin.Assembly.GetTypesSafely())
			{
				// Types with no base type, such as interfaces, are skipped.
				if (ctlType.BaseType == null)
				{
					continue;
				}

				#region 初始化ControllerMetadata元数据

				// The match ignores case, so both "OrderController" and "ordercontroller" qualify.
				if (ctlType.Name.EndsWith("Controller", StringComparison.CurrentCultureIgnoreCase))
				{
					// A controller whose direct base is not named DomainController is also
					// recorded as a sub-controller, mapped to its base type's qualified name. It
					// still gets its own controller record below.
					if (ctlType.BaseType.Name != "DomainController" && !dicSubController.ContainsKey(ctlType))
					{
						dicSubController.Add(ctlType, ctlType.BaseType.GetQualifiedName());
					}

					var ctlMetadata = controllers.FirstOrDefault((p) => p.Type == ctlType.GetQualifiedName());

					if (ctlMetadata == null)
					{
						// New records are saved at once, so UpdateMethod can link methods to them.
						ctlMetadata = this.CreateCtlMetadata(ctlType);
					}

					this.UpdateMethod(ctlMetadata, ctlType);
				}

				#endregion 初始化ControllerMetadata元数据
			}

			// Runs once, after every type in the assembly has been scanned.
			this.UpdateSubController(dicSubController);
		}

		/// <summary>
		/// 初始化 SubController
		/// </summary>
		private void UpdateSubController(Dictionary<Type, string> subControllers)
		{
			// Sub-controller records of this assembly under each base controller are deleted when
			// their type is not among the sub-controllers gathered from this assembly.
			foreach (var subCtlType in subControllers.Values)
			{
				var ctlMeta = AppRuntime.Service.Resolve<ControllerMetadataController>().GetControllerMetadatas(subCtlType);
				if (ctlMeta != null)
				{
					foreach (var subCtlMeta in ctlMeta.SubControllerMetadataList)
					{
						var subCtl = (from p in subControllers.Keys where p.GetQualifiedName() == subCtlMeta.Type select p).FirstOrDefault();
						if (subCtl == null && subControllers.Keys.Any(k => k.Assembly.GetName().Name == subCtlMeta.Assembly))
						{
							subCtlMeta.PersistenceStatus = PersistenceStatus.DeletedFromDatabase;
							RepositoryFactory.Save(subCtlMeta);
						}
					}
				}
			}

			// Loaded after the deletions above; each gathered type is matched by qualified name,
			// otherwise a new record is made.
			var subControllerMetadatas = RF.GetAll<SubControllerMetadata>();
			foreach (var subController in subControllers)
			{
				var subCtlMetadata = (from p in subControllerMetadatas where p.Type == subController.Key.GetQualifiedName() select p).FirstOrDefault();
				if (subCtlMetadata == null)
				{
					subCtlMetadata = new SubControllerMetadata();
				}

				subCtlMetadata.ControllerMetadata = AppRuntime.Service.Resolve<ControllerMetadataController>().GetControllerMetadatas(subController.Value);
				subCtlMetadata.Name = this.GetSummary(subController.Key, null);
				subCtlMetadata.Type = subController.Key.GetQualifiedName();
				subCtlMetadata.Assembly = subController.Key.Assembly.GetName().Name;
				RepositoryFactory.Save(subCtlMetadata);
			}
		}

		/// <summary>
		/// Runs two passes. The first deletes stored methods with no matching public method. The
		/// second saves every public or protected method declared on the type.
		/// </summary>
		private void UpdateMethod(ControllerMetadata ctlMetadata, Type ctlType)
		{
			foreach (var meth in ctlMetadata.MethodMetadataList)
			{
				// Type.GetMethods() returns public methods only. The declaring type is compared by
				// simple name, and records are matched by method name alone.
				var method = (from p in ctlType.GetMethods() where p.DeclaringType.Name == ctlType.Name && p.Name == meth.Method select p).FirstOrDefault();
				if (method == null)
				{
					meth.PersistenceStatus = PersistenceStatus.DeletedFromDatabase;
					RepositoryFactory.Save(meth);
				}
			}

			// GetRuntimeMethods also returns non-public methods, so protected ones are seen here.
			var methods = from p in ctlType.GetRuntimeMethods()
						  where p.DeclaringType.Name == ctlType.Name
						  orderby p.Name
						  select p;

			if (methods == null)
			{
				return;
			}

			foreach (var method in methods)
			{
				// IsFamily is true only for plain protected members.
				if (method.IsPublic || method.IsFamily)
				{
					// Overloads share one record by name, so it keeps the values of the last
					// overload visited.
					var methodMetadata = ctlMetadata.MethodMetadataList.FirstOrDefault(p => p.Method == method.Name);
					if (methodMetadata == null)
					{
						methodMetadata = new MethodMetadata();
					}

					methodMetadata.Name = this.GetSummary(ctlType, method);
					methodMetadata.ControllerMetadata = ctlMetadata;
					methodMetadata.Method = method.Name;
					methodMetadata.DeclareType = method.DeclaringType.GetQualifiedName();
					// Short type name, e.g. "Void" or "List`1".
					methodMetadata.ReturnType = method.ReturnType.Name;

					if (method.IsPublic)
					{
						methodMetadata.Modifier = "Public";
					}
					else
					{
						methodMetadata.Modifier = "Protected";
					}

					RepositoryFactory.Save(methodMetadata);
				}
			}
		}

		private ControllerMetadata CreateCtlMetadata(Type ctlType)
		{
			ControllerMetadata ctlMetadata = new ControllerMetadata
			{
				Name = this.GetSummary(ctlType, null),
				Type = ctlType.GetQualifiedName(),
				Assembly = ctlType.Assembly.GetName().Name
			};

			RepositoryFactory.Save(ctlMetadata);

			return ctlMetadata;
		}

		private string GetSummary(Type ctlType, MethodInfo method)
		{
			string summary = string.Empty;
			string summarynode = string.Empty;

			// Without a documentation file, the type or method name is returned.
			var assembly = this.GetAnnotationDocument(ctlType);
			if (assembly == null)
			{
				if (method == null)
					return ctlType.Name;
				else
					return method.Name;
			}

			XmlDocument xmldoc = new XmlDocument();
			// The XML file is loaded and parsed again on every call, once per controller and once
			// per method.
			xmldoc.Load(assembly.FullName);
			XmlNodeList xmlnode = xmldoc.SelectNodes("doc/members/member");

			if (method == null)
			{
				// Documentation id for a type, e.g. "T:Ns.OrderController".
				summarynode = "T:{0}".FormatArgs(ctlType.FullName);
			}
			else
			{
				// Builds e.g. "M:Ns.OrderController.Save(System.Int32,System.String)", or
				// "M:Ns.OrderController.Save" when there are no parameters.
				var parameters = method.GetParameters();
				summarynode = "M:{0}.{1}".FormatArgs(ctlType.FullName, parameters.Length == 0 ? method.Name : "{0}({1})".FormatArgs(method.Name, string.Join(",", parameters.Select(p => p.ParameterType.FullName))));
			}

			foreach (XmlElement element in xmlnode)
			{
				if (element.Attributes["name"].InnerText.Trim() == summarynode)
				{
					// The first member with an exactly equal name wins; a missing summary element
					// yields an empty string.
					summary = element["summary"]?.InnerText.Trim() ?? string.Empty;
					break;
				}
			}

			if (!summary.IsNotEmpty())
			{
				if (method == null)
				{
					summary = ctlType.Name;
				}
				else
				{
					summary = method.Name;
				}
			}

			return summary;
		}

		private FileInfo GetAnnotationDocument(Type ctlType)
		{
			// Takes the simple name from the display name, e.g. "CYVIVO.Orders, Version=…" gives
			// "CYVIVO.Orders.xml".
			var assemblyName = "{0}{1}".FormatArgs(ctlType.Assembly.ToString().Split(',').FirstOrDefault(), ".xml");

			DirectoryInfo dirDll = new DirectoryInfo(CYVIVO.AppRuntime.Provider.DllRootDirectory);
			// Searches only the top level of the DLL root, comparing names exactly.
			var assembly = dirDll.GetFiles().Where(p => p.Name == assemblyName).FirstOrDefault();

			if (assembly == null)
			{
				// Next it looks in a "Domain" folder, built by appending "\Domain" to the root
				// path; null is returned if neither place has the file.
				var domainFile = "{0}{1}".FormatArgs(CYVIVO.AppRuntime.Provider.DllRootDirectory, @"\Domain");

				if (System.IO.Directory.Exists(domainFile))
				{
					DirectoryInfo dir = new DirectoryInfo(domainFile);
					assembly = dir.GetFiles().Where(p => p.Name == assemblyName).FirstOrDefault();
				}
			}

			return assembly;
		}
	}
}
