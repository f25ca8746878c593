/*
 * Serves print data to clients and to other domain code. It hands out one-shot barcode print
 * records, returns template or attachment bytes as raw or Base64, runs template queries filtered
 * by entity type, state and number rule, and caches downloads on disk under versioned names.
 * Several API methods first store the caller's inventory organization in AppRuntime and then load
 * the record with RF.GetById. Label and bill print sources are found by reflection over the loaded
 * modules and are then held in two instance lists. Attachment reads go through
 * AttachmentController; the two path-based endpoints validate their arguments with
 * CheckAttachmentPath first.
 */
using CYVIVO.Domain;
namespace CYVIVO.Common.Prints
{
	#region

	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Linq.Expressions;
	using Attachments;
	using CYVIVO.Domain.Validation;
	using Api;
	using Common;
	using CYVIVO.Common.Version;
	using Configs;
	using CYVIVO.Common.Configs;
	using Domain;
	using CYVIVO.Domain.Query;
	using Modules;
	using CYVIVO.Prints;
	using ObjectModel;
	using Prints.Configs;
	using Security;
	using Services;

	#endregion

	/// <summary>
	/// 打印服务
	/// </summary>
	public partial class PrintsController : DomainController, IPrintsSerivce
	{
		#region Public Methods

		/// <summary>
		/// 获取打印信息
		/// </summary>
		/// <param name="printId">printId</param>
		/// <param name="invOrg">invOrg 默认为节点的仓库</param>
		/// <returns>PrintInfo</returns>
		[ApiService("获取Bartender条码打印信息")]
		[AllowAnonymous]
		[return: ApiReturn("获取Bartender条码打印信息 PrintInfo")]
		public virtual PrintInfo GetPrintInfo([ApiParameter("Bartender条码打印Id")]double printId, [ApiParameter("库存组织Id")]int? invOrg)
		{
			// Stores the caller's organization, which may be null, in AppRuntime before the record
			// is loaded.
			AppRuntime.InvOrg = invOrg;
			//获取打印记录
			var printBarcode = RF.GetById<PrintBarcode>(printId);
			if (printBarcode == null)
			{
				// An unknown id gives an empty PrintInfo, with null strings and zero numbers,
				// rather than an exception.
				return new PrintInfo();
			}
			var content = Convert.ToBase64String(printBarcode.Content);
			var result = new PrintInfo();
			result.FileName = printBarcode.FileName;
			result.Version = printBarcode.Version;
			result.TemplateId = printBarcode.TemplateId;
			result.FileContent = content;
			// The record is deleted after the result has been copied out, so each print id can be
			// fetched only once. A second call with the same id reaches the empty-result branch.
			printBarcode.PersistenceStatus = PersistenceStatus.Deleted;
			RepositoryFactory.Save(printBarcode);
			return result;
		}

		/// <summary>
		/// 获取打印信息
		/// </summary>
		/// <param name="printId">printId</param>
		/// <param name="invOrg">invOrg 默认为节点的仓库</param>
		/// <returns>PrintInfo</returns>
		[ApiService("获取SieDev打印信息")]
		[AllowAnonymous]
		[return: ApiReturn("获取SieDev打印信息 PrintInfo")]
		public virtual PrintInfo GetCyvivoDevPrintInfo([ApiParameter("CyvivoDev打印Id")]double printId, [ApiParameter("库存组织Id")]int? invOrg)
		{
			AppRuntime.InvOrg = invOrg;
			//获取打印文件信息
			var template = RF.GetById<PrintTemplate>(printId);
			var content = Convert.ToBase64String(template.Content);
			// TemplateId echoes the requested id. Version is not set and stays 0.
			return new PrintInfo
			{
				FileName = template.FileName,
				TemplateId = printId,
				FileContent = content
			};
		}

		/// <summary>
		/// 获取SIEDev模板打印内容
		/// </summary>
		/// <param name="filePath">路径</param>
		/// <param name="fileName">名称</param>
		[ApiService("获取SIEDEV打印内容")]
		[AllowAnonymous]
		[return: ApiReturn("获取SIEDEV模板打印内容 GetPrintFileContent")]
		public virtual byte[] GetPrintCyvivoDevFileContent([ApiParameter("路径")]string filePath, [ApiParameter("名称")]string fileName)
		{
			// Checks that the path and name are relative before anything is read from attachment
			// storage.
			CheckAttachmentPath(filePath, fileName);
			return AppRuntime.Service.Resolve<AttachmentController>().FileDownload(filePath, fileName);
		}

		/// <summary>
		/// 获取SIEDEV打印文件内容
		/// </summary>
		/// <param name="filePath">路径</param>
		/// <param name="fileName">名称</param>
		/// <returns>SIEDEV模板</returns>
		[ApiService("获取SIEDEV打印内容")]
		[AllowAnonymous]
		[return: ApiReturn("获取SIEDEV模板打印内容 GetPrintFileContent")]
		public virtual string GetPrintCyvivoDevFileContent1([ApiParameter("路径")]string filePath, [ApiParameter("名称")]string fileName)
		{
			CheckAttachmentPath(filePath, fileName);
			var content = AppRuntime.Service.Resolve<AttachmentController>().FileDownload(filePath, fileName);
			// Returns the same bytes as GetPrintCyvivoDevFileContent, but as a Base64 string.
			return Convert.ToBase64String(content);
		}

		/// <summary>
		/// 获取打印文件内容
		/// </summary>
		/// <param name="templateId">模板Id</param>
		/// <param name="invOrg">invOrg 默认为节点的仓库</param>
		/// <returns>文件内容Base64</returns>
		[ApiService("获取模板打印内容")]
		[AllowAnonymous]
		[return: ApiReturn("获取模板打印内容 GetPrintFileContent")]
		public virtual string GetPrintFileContent([ApiParameter("模板Id")]double templateId, [ApiParameter("库存组织Id")]int? invOrg)
		{
			AppRuntime.InvOrg = invOrg;
			//获取打印文件信息
			var template = RF.GetById<PrintTemplate>(templateId);

			if (template == null)
			{
				// Unlike GetPrintInfo, a missing id here throws instead of returning an empty
				// result.
				throw new EntityNotFoundException(typeof(PrintTemplate), templateId);
			}
			var fileName = template.FileName;
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ValidationException("文件名为空".L10N());
			}

			//获取打印文件内容
			var content = AppRuntime.Service.Resolve<AttachmentController>().FileDownload(template.FilePath, fileName);
			// FilePath already ends with FileName, as set by the pre-save handler. Both values are
			// passed to FileDownload as they are stored.
			return Convert.ToBase64String(content);
		}

		/// <summary>
		/// 查询打印模板列表
		/// </summary>
		/// <param name="criteria">后台端查询条件</param>
		/// <returns>列表实体</returns>
		public virtual EntityList<PrintTemplate> QueryList(PrintTemplate criteria)
		{
			var query = this.Query<PrintTemplate>();
			// Each filter is added only when that criteria field is non-empty, and it matches by
			// substring, so "lab" matches "label.btw".
			if (criteria.FileName.IsNotEmpty())
			{
				query.Where(p => p.FileName.Contains(criteria.FileName));
			}

			if (criteria.Type.IsNotEmpty())
			{
				query.Where(p => p.Type.Contains(criteria.Type));
			}

			// Only Active templates are returned, whatever the other criteria are.
			query.Where(p => p.State == State.Active);
			return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 获取打印模板
		/// </summary>
		/// <returns>实体列表</returns>
		public virtual EntityList<PrintTemplate> GetPrintTemplate()
		{
			// Excludes only Discontinued, so a template in any other state is included.
			var query = this.Query<PrintTemplate>().Where(c => c.State != State.Discontinued);
			return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 获取实体类型对应的打印模板
		/// </summary>
		/// <param name="entityType">实体类型</param>
		/// <returns>实体列表</returns>
		public virtual EntityList<PrintTemplate> GetPrintTemplates(string entityType)
		{
			// Matches the entity type exactly and returns templates in every state.
			var query = this.Query<PrintTemplate>().Where(p => p.EntityType == entityType);
			return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 获取实体类型对应的打印模板
		/// </summary>
		/// <param name="entityType">实体类型</param>
		/// <param name="isEnable">打印模板必须可用</param>
		/// <returns>实体列表</returns>
		public virtual EntityList<PrintTemplate> GetPrintTemplates(string entityType, bool isEnable)
		{
			var query = this.Query<PrintTemplate>().Where(p => p.EntityType == entityType);
			if (isEnable)
			{
				query.Where(p => p.State == State.Active);
			}

			return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 获取可用的打印模板
		/// </summary>
		/// <param name="entityType">实体类型</param>
		/// <param name="isEnable">打印模板必须可用</param>
		/// <param name="ruleId">条码规则Id</param>
		/// <returns>模板列表</returns>
		public virtual EntityList<PrintTemplate> GetPrintTemplates(string entityType, bool isEnable, double ruleId)
		{
			// The join keeps only templates linked to the given rule through NumberRuleInTemplate
			// rows. A template linked to other rules but not this one is left out.
			var query = this.Query<PrintTemplate>().Join<NumberRules.NumberRuleInTemplate>((x, y) => x.Id == y.TemplateId && y.RuleId == ruleId).Where(p => p.EntityType == entityType);
			if (isEnable)
			{
				query.Where(p => p.State == State.Active);
			}

			return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 下载打印模板
		/// </summary>
		/// <param name="templateId">模板Id</param>
		/// <returns>文件路径</returns>
		[IgnoreProxy]
		public virtual string DownloadPrintTemplate(double templateId)
		{
			//获取打印文件信息
			var template = RF.GetById<PrintTemplate>(templateId);

			if (template == null)
			{
				throw new EntityNotFoundException(typeof(PrintTemplate), templateId);
			}
			var fileName = template.FileName;
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ValidationException("文件名为空".L10N());
			}

			//获取打印文件版本
			var printVersion = GetTemplateVersion(templateId);

			// Downloaded templates are cached in a Templates folder under the application base
			// directory, which is created on first use.
			var printDownloadtPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
			if (!Directory.Exists(printDownloadtPath))
			{
				Directory.CreateDirectory(printDownloadtPath);
			}

			// The name must contain a dot. Without one, LastIndexOf returns -1 and Substring
			// throws ArgumentOutOfRangeException.
			var tempFileName = fileName.Substring(0, fileName.LastIndexOf('.'));
			// The suffix length is the full length minus the base length. For example, "label.btw"
			// at version 3 gives "label" and ".btw", and then "label-V3.btw". With "a.b.btw" only
			// ".btw" is taken as the suffix.
			var tempSuffix = fileName.Substring(fileName.LastIndexOf('.'), fileName.Length - tempFileName.Length);
			var downFileName = $"{tempFileName}-V{printVersion}{tempSuffix}";
            var pathFileName = Path.Combine(printDownloadtPath, downFileName);

			// A file already cached for this version is returned without a download. A new entity
			// version produces a new name, so an older cached copy is never reused.
			if (!File.Exists(pathFileName))
			{
				//获取打印文件内容
				var content = AppRuntime.Service.Resolve<AttachmentController>().FileDownload(template.FilePath, fileName);

				using (var fs = new FileStream(pathFileName, FileMode.OpenOrCreate))
				{
					fs.Write(content, 0, content.Length);
				}
			}

			return pathFileName;
		}

		/// <summary>
		/// 获取打印模板的实体版本号
		/// </summary>
		/// <param name="templateId">模板Id</param>
		/// <returns>版本号</returns>
		public virtual int GetTemplateVersion(double templateId)
		{
			var template = RF.GetById<PrintTemplate>(templateId);
			if (template == null)
			{
				throw new EntityNotFoundException(typeof(PrintTemplate), templateId);
			}

			// This is the entity version that DownloadPrintTemplate puts into the cached file
			// name.
			return template.GetVersion();
		}

		/// <summary>
		/// 获取系统所有物理标签打印的实体
		/// </summary>
		/// <returns>物理标签打印接口</returns>
		[IgnoreProxy]
		public virtual IEnumerable<ILabelPrintable> GetAllPrintable()
		{
			// After the first successful scan, later calls on this instance return the same list.
			// If a scan finds no types, every later call scans again.
			if (Printables.Count() > 0)
			{
				return Printables;
			}

			//获取当前加载模块中所有的ILabelPrintable类
			var lables = AppRuntime.GetAllModules()
				.SelectMany(p => p.Assembly.GetTypesSafely())
				.Where(p => p.GetInterfaces().Contains(typeof(ILabelPrintable)) && !p.IsAbstract)
				.ToList();

			if (lables?.Count > 0)
			{
				foreach (var item in lables)
				{
					// Activator.CreateInstance needs a public parameterless constructor on each
					// found type. Without one, the call throws.
					var printable = Activator.CreateInstance(item) as ILabelPrintable;
					Printables.Add(printable);
				}
			}

			return Printables;
		}

		/// <summary>
		/// 获取系统所有的物理标签名称
		/// </summary>
		/// <returns>标签名称字典键值对</returns>
		[IgnoreProxy]
		public virtual Dictionary<string, string> GetAllPrintableName()
		{
			var dicResult = new Dictionary<string, string>();
			foreach (var info in this.GetAllPrintable())
			{
				// The key and the value are both the localized name. A duplicate simply overwrites
				// the same value, so each distinct localized name maps to itself.
				var key = info.Name.L10N();
				if (!dicResult.Keys.Contains(key))
				{
					dicResult.Add(key, info.Name.L10N());
				}
				else
				{
					dicResult[key] = info.Name.L10N();
				}
			}

			return dicResult;
		}

		/// <summary>
		/// 获取系统所有单据打印的实体
		/// </summary>
		/// <returns>单据打印接口</returns>
		[IgnoreProxy]
		public virtual IEnumerable<IBillPrintable> GetAllBillPrintSource()
		{
			// Same caching as GetAllPrintable, but held in a separate list for bill sources.
			if (BillPrintSources.Count() > 0)
			{
				return BillPrintSources;
			}

			//获取当前加载模块中所有的IBillPrintable类
			var lables = AppRuntime.GetAllModules()
				.SelectMany(p => p.Assembly.GetTypesSafely())
				.Where(p => p.GetInterfaces().Contains(typeof(IBillPrintable)) && !p.IsAbstract)
				.ToList();

			if (lables?.Count > 0)
			{
				foreach (var item in lables)
				{
					var printable = Activator.CreateInstance(item) as IBillPrintable;
					BillPrintSources.Add(printable);
				}
			}

			return BillPrintSources;
		}

		/// <summary>
		/// 获取系统所有的单据打印名称
		/// </summary>
		/// <returns>单据打印名称字典</returns>
		[IgnoreProxy]
		public virtual Dictionary<string, string> GetAllBillPrintSourceName()
		{
			var dicResult = new Dictionary<string, string>();
			foreach (var info in this.GetAllBillPrintSource())
			{
				// Key and value are the same localized name, as in GetAllPrintableName.
				var key = info.Name.L10N();
				if (!dicResult.Keys.Contains(key))
				{
					dicResult.Add(key, info.Name.L10N());
				}
				else
				{
					dicResult[key] = info.Name.L10N();
				}
			}

			return dicResult;
		}
		/// <summary>
		/// 根据模板Id获取打印模板
		/// </summary>
		/// <param name="tmplId">模板Id</param>
		/// <returns>获取的打印模板</returns>
		[IgnoreProxy]
		public virtual IPrintTemplate GetPrintTemplate(double tmplId)
		{
			var template = RF.GetById<PrintTemplate>(tmplId);
			if (template == null)
			{
				throw new EntityNotFoundException(typeof(PrintTemplate), tmplId);
			}

			// Returns the entity itself through its IPrintTemplate interface.
			return template;
		}

		/// <summary>
		/// 保存模板内容
		/// </summary>
		/// <param name="tmplId">模板Id</param>
		/// <param name="content">模板内容</param>
		public virtual void SavePrintTemlateContent(double tmplId, byte[] content)
		{
			var template = RF.GetById<PrintTemplate>(tmplId);
			template.Content = content;
			RepositoryFactory.Save(template);
		}

		/// <summary>
		/// 判断模板是否存在
		/// </summary>
		/// <param name="fileName">文件名称</param>
		/// <param name="entityType">实体类型</param>
		/// <returns>存在返回false,不存在返回true</returns>
		public virtual bool IsHasPrintTemlate(string fileName, string entityType)
		{
			var query = this.Query<PrintTemplate>();
			query.Where(p => p.FileName == fileName && p.EntityType == entityType);
			// The result is inverted: true means no template has this file name and entity type,
			// and false means one exists.
			if (query.Count() > 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 获取实体对应的打印模板
		/// </summary>
		/// <param name="fileName">文件名称</param>
		/// <param name="entityType">实体类型</param>
		/// <returns>实体</returns>
		public virtual PrintTemplate GetPrintTemlate(string fileName, string entityType)
		{
			var query = this.Query<PrintTemplate>();
			query.Where(p => p.FileName == fileName && p.EntityType == entityType);
			// Returns null when nothing matches. If several templates match, which one comes back
			// depends on the query's order.
			return query.FirstOrDefault();
		}

		/// <summary>
		/// 获取当前仓库或组织对应的模板
		/// </summary>
		/// <typeparam name="V">ModulePrintTemplateConfigValue</typeparam>
		/// <param name="mconfig">模块配置</param>
		/// <param name="type">类型</param>
		/// <returns>PrintTemplate</returns>
		[IgnoreProxy]
		public virtual PrintTemplate GetPrintTemplate<V>(ModuleConfig<V> mconfig, Type type)
			where V : ModulePrintTemplateConfigValue
		{
			var config = mconfig.GetConfig(type);
			if (config == null || config.Template == null)
			{
				// A missing configuration and a configuration without a template both raise the
				// same validation error.
				throw new ValidationException("模板没有配置".L10N());
			}

			return config.Template;
		}

		/// <summary>
		/// 修改状态
		/// </summary>
		/// <param name="templateIds">打印模板</param>
		/// <param name="isEnable">true启用,false不启用</param>
		public virtual void ChangePintTemplateState(double[] templateIds, bool isEnable)
		{
			Check.NotNull(templateIds, "templateIds");
			if (this.Query<PrintTemplate>().Where(p => templateIds.Contains(p.Id)) == null)
			{
				throw new EntityNotFoundException(typeof(PrintTemplate), templateIds);
			}

			var repository = RepositoryFactory.Find<PrintTemplate>();
			using (var scope = Data.DbAccesserFactory.TransactionScope(repository, IsolationLevel.Unspecified))
			{
				repository.GetDbTime();
				// One bulk statement sets every listed id to Active or Discontinued. Ids with no
				// matching row are ignored.
				DB.Update<PrintTemplate>()
					 .Set(p => p.State, isEnable ? State.Active : State.Discontinued)
					 .Where(p => templateIds.Contains(p.Id))
					 .Execute();

				scope.Complete();
			}
		}

		/// <summary>
		/// 获取打印简单实体
		/// </summary>
		/// <param name="entityType">类型</param>
		/// <returns>实体数据</returns>
		public virtual Entity GetPrintableSimpleDatas(Type entityType)
		{
			// The repository is found from the runtime type, and the first row of an unfiltered
			// query is returned.
			var repositoryResult = RepositoryFactory.Find(entityType);
			var query = QueryFactory.Instance.Query(repositoryResult);
			return repositoryResult.QueryFirst(query);
		}
		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// 校验附件路径和名称为附件目录内的相对路径
		/// </summary>
		/// <param name="filePath">路径</param>
		/// <param name="fileName">名称</param>
		private static void CheckAttachmentPath(string filePath, string fileName)
		{
			// A null or empty path is allowed. "PrintTemplates/abc" passes, while a rooted path
			// such as "/x" and any segment equal to "..", such as "a/../b", are rejected. Both
			// separator kinds are checked.
			if (!string.IsNullOrEmpty(filePath)
				&& (Path.IsPathRooted(filePath) || filePath.Split('/', '\\').Any(s => s.Trim() == "..")))
			{
				throw new ValidationException("文件路径无效".L10N());
			}

			// A null or empty name is allowed. Otherwise the name may not contain "/", "\" or ":"
			// and may not be "..", so it cannot point outside the given folder.
			if (!string.IsNullOrEmpty(fileName)
				&& (fileName.IndexOfAny(new[] { '/', '\\', ':' }) >= 0 || fileName.Trim() == ".."))
			{
				throw new ValidationException("文件名无效".L10N());
			}
		}
		#endregion Private Methods

		#region Private fields

		/// <summary>
		/// 获取打印实体列表
		/// </summary>
		private List<ILabelPrintable> Printables = new List<ILabelPrintable>();

		/// <summary>
		/// 单据打印源
		/// </summary>
		private List<IBillPrintable> BillPrintSources = new List<IBillPrintable>();
		#endregion 
	}
}
