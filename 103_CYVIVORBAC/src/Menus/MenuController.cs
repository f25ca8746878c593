/*
 * Serves menu data: per-user favorites and auto-start rows keyed by module key and user id, menu
 * lists filtered by platform, import of menus from the first sheet of an xlsx workbook, and
 * building a platform's initial menu tree from IMenuInit implementations found in loaded module
 * assemblies. On import, SetImportMenuResult opens the workbook and FromSheetGenerateMenu reads
 * each row through SetMenuEntity. Group menus are saved at once through SaveTreePidMenu so their
 * Ids can serve as parents, while module rows are collected for one batch insert at the end; a
 * single ImportResult gathers per-row messages and counts along the way. On initialization,
 * MenuInit refuses if menus already exist, gathers DTOs with GetMenuDtos, creates the roots, and
 * then lets RecursiveSubMenu descend by tree keys. Problems met during initialization are appended
 * to a returned message string instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using NPOI.SS.UserModel;
using CYVIVO.Common;
using CYVIVO.Common.ExcelHelp;
using CYVIVO.Common.Import;
using CYVIVO.Common.Menus;
using CYVIVO.Common.Platform;
using CYVIVO.Common.Signature;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Events;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Modules;
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using CYVIVO.Utils;
using MenuDto = CYVIVO.Common.Menus.MenuDto;
namespace CYVIVO.Rbac.Menus
{
    public class MenuController : DomainController
    {
        /// <summary>
        /// 添加收藏
        /// </summary>
        /// <param name="moduleKey">模块GUID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="platForm">所属平台</param>
        public virtual void AddFavority(string moduleKey, double userId, CYVIVO.Common.Platform.Platform platForm)
        {
            //判断用户是否已收藏
            if (Query<Favorite>().Where(f => f.ModeuleKey == moduleKey && f.UserId == userId && f.Platform == platForm).Count() == 0)
            {
                //没有收藏
                RepositoryFactory.Save(new Favorite { ModeuleKey = moduleKey, UserId = userId, Platform = platForm, PersistenceStatus = PersistenceStatus.New }); //生成收藏记录           
            }
        }
        /// <summary>
        /// 移除收藏
        /// </summary>
        /// <param name="moduleKey">模块GUID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="platform">所属平台</param>
        public virtual void RemoveFavority(string moduleKey, double userId, CYVIVO.Common.Platform.Platform platform)
        {
            // One delete statement removes every matching row, duplicates included; if no row
            // matches, nothing happens and no error is raised.
            DB.Delete<Favorite>().Where(p => p.ModeuleKey == moduleKey && p.UserId == userId && p.Platform == platform).Execute();
        }
        /// <summary>
        /// 获取本用户收藏
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="platform">平台类别</param>
        public virtual EntityList<Favorite> GetFavoritys(double userId, Platform platform = Platform.Wpf)
        {
            // When the caller omits the platform, only Wpf favorites are returned.
            return Query<Favorite>().Where(p => p.UserId == userId).Where(p => p.Platform == platform).ToList();
        }
        /// <summary>
        /// 获取所有菜单项，用于构建应用程序的菜单
        /// </summary>
        public virtual EntityList<Menu> GetAllMenu()
        {
            return GetAll<Menu>();
        }
        /// <summary>
        /// 按不同条件获取菜单列表
        /// </summary>
        /// <param name="criteria">条件</param>
        public virtual EntityList<Menu> GetMenu(MenuCriteria criteria)
        {
            // With an empty Label criterion no filter is added and every menu is returned.
            IEntityQueryer<Menu> entityQueryer = Query<Menu>();
            //条件查询：标签
            entityQueryer.WhereIf(criteria.Label.IsNotEmpty(), p => p.Label.Contains(criteria.Label));

            // Matching uses the stored Label; LabelTranslate is filled only after loading, by L10N
            // on each label, so searching by translated text does not match.
            var menus = entityQueryer.ToList();
            foreach (var ele in menus)
            {
                ele.LabelTranslate = ele.Label.L10N();
            }
            return menus;
        }
        /// <summary>
        /// 获取应用程序平台菜单
        /// </summary>
        /// <param name="platform">Wpf Web Mix</param>
        /// <returns></returns>
        public virtual EntityList<Menu> GetPlatformMenu(Platform? platform)
        {
            // Menus whose Platform is null are treated as shared and are returned for any
            // requested platform.
            return Query<Menu>().Where(p => p.Platform == platform || p.Platform == null).ToList();
        }
        /// <summary>
        /// 管理系统中菜单
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public virtual EntityList<Menu> GetManageMenu(Platform? platform)
        {
            // Uses the same platform filter as GetPlatformMenu, but also eager-loads view
            // properties for the management screen.
            return Query<Menu>().Where(p => p.Platform == platform || p.Platform == null).ToList(loadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取用户启动菜单项
        /// </summary>
        /// <param name="userId">用户ID</param>
        public virtual EntityList<AutoStartMenu> GetAutoStartMenus(double userId)
        {
            return Query<AutoStartMenu>().Where(p => p.UserId == userId).ToList();
        }
        /// <summary>
        /// 获取设置了该启动菜单的用户
        /// </summary>
        /// <param name="moduleKey">启动菜单的模块key</param>
        /// <returns></returns>
        public virtual EntityList<User> GetAutoStartUsers(string moduleKey)
        {
            // Inner join: only users that have an AutoStartMenu row with this module key are
            // returned.
            return Query<User>().Join<AutoStartMenu>((x, y) => x.Id == y.UserId)
                .Where<AutoStartMenu>((x, y) => y.ModuleKey == moduleKey).ToList();
        }
        /// <summary>
        /// 按查询条件找可以设置该启动菜单的用户（还没有设置它的）
        /// </summary>
        /// <param name="query">用户的查询条件（为空时不限）</param>
        /// <param name="moduleKey">启动菜单的模块key</param>
        public virtual EntityList<User> FindAutoStartUsers(CYVIVO.ObjectModel.CriteriaQuery query, string moduleKey)
        {
            // The ids of users who already have this auto-start are loaded into memory first, then
            // excluded from the user query. When query is null, no criteria and no paging are
            // applied.
            var userIds = Query<AutoStartMenu>().Where(p => p.ModuleKey == moduleKey).ToList().Select(p => p.UserId).ToList();
            var queryer = Query<User>();
            if (query != null) CYVIVO.ObjectModel.CriteriaQueryExtension.Where(queryer, query.Criteria);
            queryer.Where(p => !userIds.Contains(p.Id));
            return queryer.ToList(query?.PagingInfo);
        }
        /// <summary>
        /// 获取菜单项对应帮助
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public virtual string GetHelpDirectory(string title)
        {
            // Matches the exact Label and takes the first hit; returns null when no menu has that
            // label.
            return Query<Menu>().Where(p => p.Label == title).FirstOrDefault()?.HelpDirectory;
        }
        /// <summary>
        /// 添加/删除启动主窗口设置
        /// </summary>
        /// <param name="moduleKey">启动菜单的模块key</param>
        /// <param name="added">选中的用户ID列表</param>
        /// <param name="deleted">取消选中的用户ID列表</param>
        public virtual void SaveAutoStart(string moduleKey, List<double> added, List<double> deleted)
        {
            // Deletions run before insertions, so an id found in both lists ends with a row. For
            // example, added [5] and deleted [5] deletes user 5's row and then saves a new one.
            Check.NotNullOrEmpty(moduleKey, "moduleKey");
            if (deleted?.Count > 0)//有被撤销的
            {
                DB.Delete<AutoStartMenu>().Where(p => p.ModuleKey == moduleKey && deleted.Contains(p.UserId)).Execute();
            }
            if (added?.Count > 0)//有新增的
            {
                foreach (var ele in added)
                {
                    RepositoryFactory.Save(new AutoStartMenu { ModuleKey = moduleKey, UserId = ele });
                }
            }
        }
        public virtual MenuTabData GetWorkbenchData()
        {
            // The workbench service is resolved at call time and does all the work.
            return AppRuntime.Service.Resolve<IWorkbench>().GetWorkbenchData();
        }

        /// <summary>
        /// 是否存在子菜单项判断
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool IsHaveChirlMenu(double id)
        {
            // Children are the menus whose TreePId equals this id.
            return Query<Menu>().Where(p => p.TreePId == id).Count() > 0;
        }
        /// <summary>
        /// Sheet columns: 0 label, 1 module key, 2 platform label, 3 target, 4 url, 5 parent label,
        /// 6 icon, 7 help directory. Row 0 is skipped. The passed menus list grows as group menus
        /// are saved, so later rows can find parents by label. Only module rows are returned; group
        /// rows are already saved.
        /// </summary>
        private EntityList<Menu> FromSheetGenerateMenu(ISheet sheet, EntityList<Menu> menus, ImportResult importResult)
        {
            EntityList<Menu> menuList = new EntityList<Menu>();
            foreach (IRow row in ExcelHelpClass.Instance.GetSheetIRows(sheet, 1, sheet.LastRowNum))
            {
                string lable = ExcelHelpClass.Instance.GetValueTypeForXLSX(row.GetCell(0))?.ToString();
                // The "as Platform?" cast leaves platform null whenever the label does not convert
                // to a Platform value.
                Platform? platform = CYVIVO.Utils.EnumViewModel.LabelToEnum(ExcelHelpClass.Instance.GetValueTypeForXLSX(row.GetCell(2))?.ToString(), typeof(Platform)) as Platform?;
                Menu entity = SetMenuEntity(row, lable, platform, importResult);
                if (entity != null)
                {
                    var treeLable = ExcelHelpClass.Instance.GetValueTypeForXLSX(row.GetCell(5))?.ToString();
                    // SetMenuEntity stores a missing module key as "", so the IsNotEmpty test
                    // treats it as blank. A row with neither a module key nor a parent becomes a
                    // root group, saved at once.
                    if (!entity.ModuleKey.IsNotEmpty() && treeLable.IsNullOrEmpty())//都空
                    {
                        menus.Add(SaveTreePidMenu(entity, importResult));
                    }
                    else if (!entity.ModuleKey.IsNotEmpty())//没有模块key只有父项
                    {
                        // The parent is looked up by exact label among existing menus and groups
                        // saved earlier in this import; if none is found, TreePId stays null and
                        // the group is saved as a root.
                        menus.Add(SaveTreePidMenu(entity, importResult, menus.FirstOrDefault(p => p.Label == treeLable)?.Id));
                    }
                    else//没有父项只有模块
                    {
                        // Module menus are not added to menus, so only groups and existing menus
                        // can act as parents. Example: row "Orders" with parent "Sales" and no
                        // "Sales" menu creates and saves a root group "Sales", then points Orders
                        // at it; later rows naming "Sales" reuse that group.
                        var treepid = treeLable.IsNullOrEmpty() ? (double?)null : menus.FirstOrDefault(p => p.Label == treeLable)?.Id;
                        if (treepid == null && !treeLable.IsNullOrEmpty())//不存在父节点
                        {
                            var father = SaveTreePidMenu(new Menu() { Label = treeLable }, importResult);
                            menus.Add(father);
                            treepid = father.Id;
                        }
                        entity.TreePId = treepid;
                        menuList.Add(entity);
                    }
                }
            }
            return menuList;
        }
        /// <summary>
        /// 读取行数据生成菜单
        /// </summary>
        /// <param name="row"></param>
        /// <param name="lable"></param>
        /// <param name="platform"></param>
        /// <param name="importResult"></param>
        /// <returns></returns>
        private Menu SetMenuEntity(IRow row, string lable, Platform? platform, ImportResult importResult)
        {
            // Any exception while reading cells or converting values records an Error message with
            // the row number and returns null, so the caller skips that row.
            try
            {
                string moduleKey = ExcelHelpClass.Instance.GetValueTypeForXLSX(row.GetCell(1))?.ToString();
                string target = ExcelHelpClass.Instance.GetValueTypeForXLSX(row.GetCell(3))?.ToString();
                Menu entity = new Menu()
                {
                    Label = lable,
                    ModuleKey = moduleKey ?? "",
                    Platform = platform,
                    Target = (CYVIVO.MetaModel.View.ViewTarget)(object)CYVIVO.Utils.EnumViewModel.LabelToEnum(target, typeof(CYVIVO.MetaModel.View.ViewTarget)),
                    Url = ExcelHelpClass.Instance.GetValueTypeForXLSX(row.GetCell(4))?.ToString(),
                    Icon = ExcelHelpClass.Instance.GetValueTypeForXLSX(row.GetCell(6))?.ToString(),
                    HelpDirectory = ExcelHelpClass.Instance.GetValueTypeForXLSX(row.GetCell(7))?.ToString(),
                }
                ;
                importResult.MessageList.Add(new ImportMessageResult()
                {
                    RowNum = row.RowNum,
                    MsgType = ImportMessageType.Information,
                    Message = "读取成功"

                });
                return entity;
            }
            catch (Exception ex)
            {
                importResult.MessageList.Add(new ImportMessageResult()
                {
                    RowNum = row.RowNum,
                    MsgType = ImportMessageType.Error,
                    Message = ex.Message

                });
                return null;
            }
        }
        /// <summary>
        /// 保存树结构菜单
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="treePId"></param>
        /// <returns></returns>
        private Menu SaveTreePidMenu(Menu entity, ImportResult importResult, double? treePId = null)
        {
            // The Id is generated before saving so that it can be used as TreePId by later rows in
            // the same import.
            entity.GenerateId();
            entity.TreePId = treePId;
            RepositoryFactory.Save(entity);
            // Counts group menus saved here; the batch-inserted module rows are added to this
            // count afterwards.
            importResult.SaveSucessQty++;
            return entity;
        }

        /// <summary>
        /// 设置返回对象的结果信息
        /// </summary>
        /// <param name="fsBytes"></param>
        public virtual ImportResult SetImportMenuResult(byte[] fsBytes)
        {
            // LoadTime covers opening the workbook and parsing the rows, including the immediate
            // saves of group menus; SaveTime covers only the batch insert. For example, 2 new
            // groups and 5 module rows give SaveSucessQty 7.
            ImportResult importResult = new ImportResult();

            using (Stream stream = new MemoryStream(fsBytes))
            {
                Stopwatch watcher = new Stopwatch();
                watcher.Start();
                IWorkbook wk = ExcelHelpClass.Instance.OpenWorkBook(stream, "xlsx");
                //选择模板
                ISheet sheet = ExcelHelpClass.Instance.GetSheet(wk, 0);
                // Existing menus of every platform are loaded as parent candidates for label
                // lookup.
                EntityList<Menu> saveMenus = FromSheetGenerateMenu(sheet, RF.GetAll<Menu>(null, new EagerLoadOptions().LoadWithViewProperty()), importResult);
                watcher.Stop();
                importResult.LoadTime = watcher.ElapsedMilliseconds;
                watcher.Restart();
                RepositoryFactory.BatchInsert(saveMenus);
                watcher.Stop();
                importResult.SaveTime = watcher.ElapsedMilliseconds;
                importResult.SaveSucessQty += saveMenus.Count;
            }
            return importResult;
        }

        /// <summary>
        /// forWPF
        /// </summary>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual string WpfMenuInit()
        {
            return MenuInit<IWpfMenuInit>(CYVIVO.Common.Platform.Platform.Wpf);
        }
        [IgnoreProxy]
        public virtual string WebMenuInit()
        {
            return MenuInit<IWebMenuInit>(CYVIVO.Common.Platform.Platform.Web);
        }
        /// <summary>
        /// 统计是否存在该平台的所有菜单项
        /// </summary>
        /// <param name="platform">比如 wpf 菜单平台 </param>
        /// <returns></returns>
        public virtual int CountPlatformMenu(CYVIVO.Common.Platform.Platform platform)
        {
            return Query<Menu>().Where(p => p.Platform == platform || p.Platform == null).Count();
        }
        private string MenuInit<T>(Common.Platform.Platform platform) where T : IMenuInit
        {
            // The count includes menus with a null platform, so even one shared menu blocks
            // initialization for every platform.
            if (CountPlatformMenu(platform) > 0)
            {
                throw new ValidationException("已存在 {0} 的菜单项，要初始化，请先删除 {0} 的所有菜单！".L10nFormat(platform.ToLabel()));
            }
            //检查菜单合法性
            string msg = string.Empty;

            // The message string stays empty on full success. It only gathers errors, and the
            // method returns it instead of throwing.
            var dtos = GetMenuDtos<T>();
            EntityList<Menu> menus = new EntityList<Menu>();
            EntityList<Menu> rootMenus = new EntityList<Menu>();
            // Roots are DTOs with a blank TreeKey, ordered by Sort; DTOs that Create fails on are
            // left out.
            foreach (var dto in dtos.Where(p => p.TreeKey.IsNullOrWhiteSpace()).OrderBy(p => p.Sort).ToList())
            {
                Menu menu = Create(dto, ref msg, platform);
                if (menu != null)
                {
                    menus.Add(menu);
                    rootMenus.Add(menu);
                }
            }
            List<string> treeKeys = new List<string>();
            // The arguments bind so that the list walked is menus and new children are appended to
            // rootMenus. Both start with the same roots, and appending to the other list leaves
            // the enumerated one unchanged.
            RecursiveSubMenu(rootMenus, dtos, menus, treeKeys, ref msg, platform);
            //不在菜单中节点数据
            foreach (var item in dtos.GroupBy(p => p.TreeKey))
            {
                if (!item.Key.IsNullOrWhiteSpace() && !treeKeys.Contains(item.Key))
                {
                    foreach (var ele in item.OrderBy(p => p.Sort).ToList())
                    {
                        msg += "菜单：{0} 的未找到根节点：{1} 数据".L10nFormat(ele.Label, ele.TreeKey);
                    }
                }
            }
            return msg;
        }

        /// <summary>
        /// Depth-first descent: for each menu, it builds that menu's key, creates the DTOs pointing
        /// at the key as children, and recurses into them. It stops when a level has no children.
        /// </summary>
        private void RecursiveSubMenu(EntityList<Menu> allMenus, List<MenuDto> dtos, EntityList<Menu> rootMenus, List<string> treeKeys, ref string msg, Platform platform)
        {
            foreach (Menu rootmenu in rootMenus)
            {
                // Key example: root "System" has key "System". Its child "Users" gets TreeIndex
                // "System" from Create, so its key is "System.Users", which grandchild DTOs must
                // carry as TreeKey.
                var treeKey = rootmenu.Label;
                if (!rootmenu.TreeIndex.IsNullOrEmpty())
                {
                    treeKey = "{0}.{1}".FormatArgs(rootmenu.TreeIndex, treeKey);
                }
                // Recording each key lets MenuInit report DTOs whose TreeKey never appears.
                treeKeys.Add(treeKey);
                var subdtos = dtos.Where(p => p.TreeKey == treeKey).OrderBy(p => p.Sort).ToList();
                EntityList<Menu> treemenus = new EntityList<Menu>();
                foreach (var ele in subdtos)
                {
                    Menu entity = Create(ele, ref msg, platform, rootmenu.Id);
                    if (entity != null)
                    {
                        treemenus.Add(entity);
                        allMenus.Add(entity);
                    }
                }
                RecursiveSubMenu(allMenus, dtos, treemenus, treeKeys, ref msg, platform);
            }
        }

        /// <summary>
        /// 创建菜单项
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="msg"></param>
        /// <param name="platform"></param>
        /// <param name="treePId"></param>
        private Menu Create(MenuDto dto, ref string msg, Platform platform, double? treePId = null)
        {
            // A leaf's ModuleKey comes from its EntityType's qualified name, so a leaf without one
            // is reported and skipped. The path in the message trims a leading dot, so a root with
            // a null TreeKey and label "Home" reads "Home", not ".Home".
            if (dto.IsLeafNode && dto.EntityType == null)//树的叶子需要实体类型
            {
                msg = msg + "菜单：{0} 是子节点模块未配置实体类型\n".L10nFormat("{0}.{1}".FormatArgs(dto.TreeKey, dto.Label).TrimStart('.'));
                return null;
            }
            try
            {
                Menu rootMenu = new Menu();
                // The Id is generated before saving so that recursive calls can pass it as TreePId
                // to children.
                rootMenu.GenerateId();
                rootMenu.Label = dto.Label;
                rootMenu.Platform = platform;
                rootMenu.Icon = dto.Icon;
                rootMenu.Target = dto.Target;
                if (dto.IsLeafNode)
                {
                    rootMenu.ModuleKey = dto.EntityType.GetQualifiedName();
                }
                // Only children get TreePId and TreeIndex; roots keep both unset, which
                // RecursiveSubMenu relies on when it builds their key from the label alone.
                if (treePId.HasValue)
                {
                    rootMenu.TreePId = treePId.Value;
                    rootMenu.TreeIndex = dto.TreeKey;
                }
                RepositoryFactory.Save(rootMenu);
                return rootMenu;
            }
            catch (Exception ex)
            {
                // A save failure adds the menu path and exception text to msg and returns null, so
                // this menu's children are later reported as lacking a root.
                msg = msg + "菜单：{0} 保存失败error：{1}\r\n".L10nFormat("{0}.{1}".FormatArgs(dto.TreeKey, dto.Label).TrimStart('.'), ex.Message);
                return null;
            }

        }
        /// <summary>
        /// 取得Module汇总构建实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private List<MenuDto> GetMenuDtos<T>() where T : IMenuInit
        {
            // Scans every module assembly except the one named "CYVIVO". Each non-abstract type
            // assignable to T is instantiated through its parameterless constructor and its DTOs
            // are collected. Interfaces count as abstract and are skipped.
            List<MenuDto> dtos = new List<MenuDto>();
            foreach (ModuleAssembly moduleAssembly in AppRuntime.GetAllModules())
            {
                if (moduleAssembly.Assembly.GetName().Name != "CYVIVO")
                {
                    foreach (var type in moduleAssembly.Assembly.GetTypes())
                    {
                        if (typeof(T).IsAssignableFrom(type))
                        {
                            if (!type.IsAbstract)
                            {
                                // Activator.CreateInstance throws for a type without a public
                                // parameterless constructor, and nothing here catches that, so
                                // initialization ends there.
                                var menuInit = Activator.CreateInstance(type) as IMenuInit;
                                dtos.AddRange(menuInit.GetMenuDtos());
                            }
                        }
                    }
                }
            }
            foreach (var dto in dtos)
            {
                // A blank label is filled from the module metadata for the DTO's entity type; it
                // stays null if no module is found for that type.
                if (dto.Label.IsNullOrWhiteSpace() && dto.EntityType != null)//名称为空
                {
                    var moduleMeta = CommonModel.Modules.FindModule(dto.EntityType);
                    dto.Label = moduleMeta?.Label;
                }
            }
            return dtos;
        }
    }
}
