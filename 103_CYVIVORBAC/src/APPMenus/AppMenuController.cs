/*
 * Serves app menu data to API callers and stores it: it reads AppMenu and AppSubMenu rows through
 * Query<T> and maps AppMenu rows into AppMenuDto, or the shorter AppsMenuDto, for service replies.
 * When a user id is given, GetAppsByCategoryId first asks RoleController for the app codes that
 * user may use, then loads each code within the category. SetSonMenu walks a parsed menu
 * configuration tree depth first and saves each parent before its children, so every child can
 * carry its parent's generated Id. GetMaxHisid supplies the number that the MenuSubmmiting submit
 * handler uses for new app versions. SaveAppSubMenus writes an app and its sub menus inside one
 * transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using CYVIVO;
using CYVIVO.Mda;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Common;
using CYVIVO.Api;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Roles;
using System.Data;

namespace CYVIVO.Rbac.APPMenus
{
    /// <summary>
    /// Declares no fields of its own, so each method works only from its arguments and the
    /// repository and can be called in any order.
    /// </summary>
    [Label("菜单控制器")]
    public class AppsMenuController : DomainController
    {
        /// <summary>
        /// Serializable tree node for one menu entry; Child nests further MenuModel nodes to any
        /// depth.
        /// </summary>
        [Serializable]
        public class MenuModel
        {
            /// <summary>
            /// Stays null until Child is first read.
            /// </summary>
            private List<MenuModel> _child;

            public double Id { get; set; }
            public string Label { get; set; }
            public string ModuleKey { get; set; }
            public string Target { get; set; }
            public string Name { get; set; }
            public string Theme { get; set; }
            public string ImageBase64Str { get; set; }
            public double ModuleId { get; set; }
            public int? Sort { get; set; }
            public string Code { get; set; }
            public bool IsModule { get; set; }
            public bool IsDefault { get; set; }
            public int  AppHisId { get; set; }
            public string MainActivity { get; set; }
            public string Version { get; set; }

            /// <summary>
            /// Has no setter, so callers can only fill the list, never replace it.
            /// </summary>
            public List<MenuModel> Child
            {
                get
                {
                    // Creates the list on first read, so callers can Add to Child without a null
                    // check.
                    if (_child == null)
                    {
                        _child = new List<MenuModel>();
                    }

                    return _child;
                }
            }

        }

        [ApiService("按父ID获取App菜单目录")]
        [return: ApiReturn("返回子菜单集合IList<CYVIVO.App.Cms.Menus.MenuModel>")]
        public virtual EntityList<AppSubMenu> GetAppMenusByParentId([ApiParameter("父ID,获取顶级菜单ID为0")]double parentId)
        {
            // Matches AppSubMenu rows on AppMenuId, not AppMenu rows on TreePId; an id with no sub
            // menus gives an empty list, and rows whose AppMenuId is null never match, even for 0.
            return this.Query<AppSubMenu>().Where(p=>p.AppMenuId==parentId).ToList();
        }

        public virtual AppMenu GetAppMenuById(double id)
        {
            // Returns null when no AppMenu has this id; GetMenuEntity runs the same query.
            return this.Query<AppMenu>().Where(p => p.Id == id).FirstOrDefault();
        }

        //根据分类 获取app
        public virtual AppMenu GetAppMenubyCategoryid(double appcategoryid)
        {
            // Takes the first app in the category with no ordering, so when a category holds
            // several apps, which one comes back is not fixed here.
            return this.Query<AppMenu>().Where(p=>p.AppCategoryId==appcategoryid).FirstOrDefault();
        }

        public virtual AppMenu GetMenuEntity(double menuid)
        {
            return this.Query<AppMenu>().Where(p => p.Id == menuid).FirstOrDefault();
        }

        public virtual bool AppMenuHasChild(double id)
        {
            // True as soon as one AppMenu has this id as its TreePId.
            return this.Query<AppMenu>().Where(p => p.TreePId == id).Count() > 0;
        }

        #region App菜单服务接口基础方法
        /// <summary>
        /// json数据转化为对象，并保存到数据库
        /// </summary>
        public virtual void SetSonMenu(ArrayList arr, double? pid, string ver, double cateid)
        {
            // An empty array saves nothing and returns at once.
            if (arr.Count > 0)
            {
                // Any failure in the loop (a missing key, a non-numeric sortno, bad base64, an
                // element of the wrong type) is rethrown below as a ValidationException about the
                // menu config format.
                try
                {
                    // Each element must be a Dictionary<string, object>; the foreach cast throws
                    // for anything else, and the catch below handles it.
                    foreach (Dictionary<string, object> item in arr)//（菜单的字典对象集合）
                    {
                        AppMenu menu = new AppMenu();
                        // The Id is generated before saving so that the recursive call below can
                        // use it as the children's parent id.
                        menu.GenerateId();
                        menu.Code = item["code"].ToString();//"code":"menucategoryTest",
                        menu.Label = item["name"].ToString();//"name":"菜单分类测试",
                        // An empty sortno leaves Sort unset; a missing sortno key throws, and the
                        // catch turns it into the format error.
                        if (item["sortno"].ToString() != "")
                        {
                            menu.Sort = int.Parse(item["sortno"].ToString());//"sortno":"1",
                        }
                        if (item["image"].ToString() != "")
                        {
                            // The image text is base64-decoded into the Icon bytes; text that is
                            // not valid base64 throws.
                            menu.Icon = Convert.FromBase64String(item["image"].ToString());//"image":"ggggg",
                        }
                        // Null for top-level menus, otherwise the Id of the menu saved one level
                        // up.
                        menu.TreePId = pid;//父ID
                        menu.Version = ver;
                        menu.AppCategoryId = cateid;//"categoryid":"1",
                        // Marks the row as imported; on insert, MenuSubmmiting only assigns
                        // AppHisId to menus where this flag is false, so imported rows skip that
                        // numbering.
                        menu.IsUpLoad = true;
                        //如果是最后一个菜单了，就是叶子
                        if (((ArrayList)item["childs"]).Count == 0)
                        {
                            // The "childs" value must be an ArrayList, possibly empty; an empty
                            // list makes the menu a leaf.
                            menu.IsLeaf = true;
                        }
                        // The parent is saved before recursing, so its row exists before its
                        // children reference it.
                        RepositoryFactory.Save(menu);

                        //判断是否是叶子节点，不是的话递归保存
                        if (!menu.IsLeaf)
                        {
                            // Example: root A with one child B that has no children. A is saved
                            // with the given pid and IsLeaf false; this call then saves B with
                            // TreePId equal to A.Id and IsLeaf true, and stops. The whole tree
                            // keeps the same version and category.
                            SetSonMenu((ArrayList)item["childs"], menu.Id, menu.Version, menu.AppCategoryId);
                        }

                    }
                }
                catch (Exception e)
                {
                    // Only the original message is carried over, formatted into the localized
                    // text.
                    throw new CYVIVO.Domain.Validation.ValidationException("menuconfig文件内容格式有误!{0}".L10nFormat(e.Message));
                }
            }
        }
        #endregion

        #region APP通用接口服务
        /// <summary>
        /// 获取App类别接口服务
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        [ApiService("获取App类别")]
        [return: ApiReturn("返回App类别Json格式")]
        public virtual AppCategoryDto[] GetAppCategorys
            ([ApiParameter("用户ID")]double userId = 0)
        {
            // Loads every category and copies SortNo into Sort; the rows keep the order in which
            // the query returns them.
            return this.Query<AppCategory>().ToList().Select(a => new AppCategoryDto()
            {
                Id = a.Id,
                Name = a.Name,
                Sort = a.SortNo
            }).ToArray();
        }


        /// <summary>
        /// 根据菜单分类获取菜单APP
        /// </summary>
        /// <param name="categoryId">分类ID</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        [ApiService("根据菜单分类id 获取分类用户有权限的App")]
        [return: ApiReturn("返回AppMenuDto数组")]
        public virtual AppMenuDto[] GetAppsByCategoryId
            ([ApiParameter("分类ID")]double categoryId,
            [ApiParameter("用户ID")]double userId = 0)
        {
            #region 带权限的，要先过滤 ，
            // The default userId of 0 skips the permission check and takes the unfiltered query at
            // the end.
            if (userId != 0)
            {
                // Returns the codes of the apps this user is authorized for in this category.
                List<string> auths = AppRuntime.Service.Resolve<RoleController>()
                                        .GetAuthorizedApps(userId, categoryId);
                // Returns null, not an empty array, when the user has no apps here; callers must
                // handle null.
                if (auths == null || auths.Count <= 0)
                    return null;
                List<AppMenu> appMenu = new List<AppMenu>();
                foreach (string code in auths)
                {

                    // Runs one query per code. A code with no app in this category is skipped, and
                    // a code that appears twice adds the same app twice.
                    Expression<Func<AppMenu, bool>> exp = 
                        p => p.AppCategoryId == categoryId && p.Code == code;
                    AppMenu m = this.Query<AppMenu>().Where(exp).FirstOrDefault();
                    if (m != null)
                        appMenu.Add(m);
                }

                // Sorts in memory by TreePId, not by Sort. PlatForm and AppType must hold defined
                // enum values, because the enum name is upper-cased directly. appFilePath picks
                // the attachment named after AppHisId, so AppHisId 1001 looks for "1001.zip", and
                // it is null when no attachment matches.
                return appMenu
                    .OrderBy(p => p.TreePId)
                    .Select(a => new AppMenuDto()
                    {
                        appId = a.Id,
                        appName = a.Label,
                        appHisId = a.AppHisId,
                        sort = a.Sort,
                        appDesc = a.AppDesc,
                        platform = Enum.GetName(typeof(AppPlatFormEnum), a.PlatForm).ToUpper(),
                        version = a.Version,
                        appLogo = a.Icon,
                        distributeDate = a.UpdateDate.ToString(),
                        mainActivity = a.MainActivity,
                        appType = Enum.GetName(typeof(APPTypeEnum), a.AppType).ToUpper(),
                        target = a.Target,
                        appTypeId = a.AppCategoryId,
                        appFilePath = a.AppDoc.Where(attach => attach.FileName == a.AppHisId + ".zip").Select(s=>s.FilePath).FirstOrDefault()
                     }).ToArray();
            }
            #endregion
            // Filters and orders in the query, then maps after ToList, so Enum.GetName, ToUpper
            // and the AppDoc lookup run on entities already loaded into memory; the mapping
            // matches the permission branch above.
            return this.Query<AppMenu>().Where(p => p.AppCategoryId == categoryId)
                .OrderBy(p=>p.TreePId).ToList().Select(a => new AppMenuDto()
            {
                appId = a.Id,
                appName = a.Label,
                appHisId = a.AppHisId,
                sort =a.Sort,
                appDesc = a.AppDesc,
                platform = Enum.GetName(typeof(AppPlatFormEnum), a.PlatForm).ToUpper(),
                version = a.Version,
                appLogo = a.Icon,
                distributeDate = a.UpdateDate.ToString(),
                mainActivity = a.MainActivity,
                appType = Enum.GetName(typeof(APPTypeEnum), a.AppType).ToUpper(),
                target = a.Target,
                appTypeId = a.AppCategoryId,
                appFilePath = a.AppDoc.Where(attach => attach.FileName == a.AppHisId + ".zip").Select(s=>s.FilePath).FirstOrDefault()
            }).ToArray();
        }


        /// <summary>
        /// 获取单个App
        /// </summary>
        /// <param name="id">appid</param>
        /// <returns></returns>
        [ApiService("根据appId 获取App信息")]
        [return: ApiReturn("返回AppMenuDto对象")]
        public virtual AppMenuDto GetAppById([ApiParameter("appId")]double id)
        {
            // Returns null when no app has this id; the fields are mapped the same way as in
            // GetAppsByCategoryId.
            return this.Query<AppMenu>().Where(p => p.Id == id)
                .ToList().Select(a => new AppMenuDto()
                {
                    appId = a.Id,
                    appName = a.Label,
                    appHisId = a.AppHisId,
                    sort = a.Sort,
                    appDesc = a.AppDesc,
                    platform = Enum.GetName(typeof(AppPlatFormEnum), a.PlatForm).ToUpper(),
                    version = a.Version,
                    appLogo = a.Icon,
                    distributeDate = a.UpdateDate.ToString(),
                    mainActivity = a.MainActivity,
                    appType = Enum.GetName(typeof(APPTypeEnum), a.AppType).ToUpper(),
                    target = a.Target,
                    appTypeId = a.AppCategoryId,
                    appFilePath = a.AppDoc.Where(attach => attach.FileName == a.AppHisId + ".zip").Select(s => s.FilePath).FirstOrDefault()
                }).FirstOrDefault();
        }


        /// <summary>
        /// 根据id获取App信息
        /// </summary>
        /// <returns>返回根据传入的id 获取多个App</returns>
        [ApiService("根据一批appIds 获取一批App，参数为多个id用逗号分隔的字符串")]
        [return: ApiReturn("返回AppsMenuDto数组")]
        public virtual AppsMenuDto[] GetAppsByIds([ApiParameter("根据ID获取APP信息(多个ID用逗号分隔)")]string ids)
        {
            // An empty string returns null; ids must not itself be null, because Length is read
            // first.
            if (ids.Length > 0)
            {
                // Splits on commas only, so text like "1, 2" leaves a space before the 2.
                string[] sArray = ids.Split(',');
                List<double> listIds = new List<double>();
                foreach (string i in sArray)//加载所传入id需要查询数据
                {
                    double j= System.Convert.ToDouble(i);
                    listIds.Add(j);
                }

                if (listIds.Count > 0)
                {
                    // Ids that match no app are left out without an error, so the array can be
                    // shorter than the input.
                    return this.Query<AppMenu>().Where(p => listIds.Contains(p.Id))
                             .ToList().Select(a => new AppsMenuDto()
                             {
                                 appId = a.Id,
                                 appName = a.Label,
                                 appHisId = a.AppHisId,
                                 version = a.Version,
                             }).ToArray();
                }
            }
            return null;
        }
        #endregion 


        //下载apk文件
        public virtual bool DownloadFile(string uri,string savePath)
        {
            //下载apk存储路径
            string dir;
            //截取文件名
            if (uri.IndexOf("\\") > -1)
            {
                dir = uri.Substring(uri.LastIndexOf("\\") + 1);
            }
            else
            {
                dir = uri.Substring(uri.LastIndexOf("/") + 1);
            }
            //储存文件的绝对地址
            if (!savePath.EndsWith("/") && !savePath.EndsWith("\\"))
            {
                // Adds a separator so the file name is joined as a child of savePath rather than
                // glued onto its last folder name.
                savePath += "/";
            }
            savePath += dir;
            //下载文件
            WebClient client = new WebClient();   
            // Any exception from the download (network, bad uri, bad path) becomes a false result
            // instead of propagating.
            try
            {
                client.DownloadFile(uri, savePath);
            }
            catch (System.Exception)
            {
                //报错 直接返回
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// 获取hisid 最大数，为APP对象hisid赋值
        /// </summary>
        /// <returns></returns>
        public virtual int GetMaxHisid()
        {
            // Reads the highest AppHisId. MenuSubmmiting treats a result of 0 on insert as no
            // numbered apps yet and starts at 1001.
            return this.Query<AppMenu>()
                      .Select(p => p.AppHisId.MAX())
                      .FirstOrDefault<int>();
        }

        /// <summary>
        /// 获取全部APP
        /// </summary>
        /// <returns></returns>
        public virtual AppMenu[] GetAllApps()
        {
            // Loads every AppMenu row with no filter.
            return this.Query<AppMenu>().ToList().ToArray();
        }
        /// <summary>
        /// /根据编码获取AppMenu
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual AppMenu GetAppMenuByCode(string code)
        {
            // Codes are only checked for uniqueness within a category, so when categories share a
            // code, which match comes back is not fixed here.
            Expression<Func<AppMenu, bool>> exp = p => p.Code == code;
          AppMenu appMenu= this.Query<AppMenu>().Where(exp).FirstOrDefault();
          return appMenu;
        }

        /// <summary>
        /// 验证在指定分类下存不存在相同名称的appMenu
        /// </summary>
        public virtual bool ExistNameAppMenuInCategory(AppMenu menu)
        {
            // Excludes the menu's own Id, so when an edited menu is checked it does not clash with
            // its own saved row; labels are compared exactly.
            Expression<Func<AppMenu, bool>> exp = p => p.Id!=menu.Id&&p.AppCategoryId ==menu.AppCategoryId&& p.Label==menu.Label;
            EntityList<AppMenu> appMenuList =this.Query<AppMenu>().Where(exp).ToList();
            if (appMenuList!=null&&appMenuList.Count > 0)
            {
                return true; 
            }
            return false;
        }

        /// <summary>
        /// 验证在指定分类下存不存在相同编码的appMenu
        /// </summary>
        public virtual bool ExistCodeAppMenuInCategory(AppMenu menu)
        {
            // Same rule as the label check above, applied to Code within the same category.
            Expression<Func<AppMenu, bool>> exp = p => p.Id != menu.Id && p.AppCategoryId == menu.AppCategoryId && p.Code == menu.Code;
            EntityList<AppMenu> appMenuList = this.Query<AppMenu>().Where(exp).ToList();
            if (appMenuList != null && appMenuList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 验证不同分类下存不存在相同名称的appMenu
        /// </summary>
        public virtual bool ExistAppMenuName(string label)
        {
            // Searches all categories and does not exclude any Id, so a menu that is already saved
            // matches its own label.
            Expression<Func<AppMenu, bool>> exp = p =>  p.Label == label;
            EntityList<AppMenu> appMenuList = this.Query<AppMenu>().Where(exp).ToList();
            if (appMenuList != null && appMenuList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 保存appmenu及其关联表AppSubmenu
        /// </summary>
        public virtual void SaveAppSubMenus(AppMenu appMenu,EntityList<AppSubMenu> list) {

            // Both saves run in one scope on the AppMenu repository's database; if either Save
            // throws, Complete is never reached and the scope ends without committing.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope( RepositoryFactory.Find<AppMenu>(), IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(appMenu);
                RepositoryFactory.Save(list);
                scope.Complete();
            }

        }
    }

    /// <summary>
    /// App对象
    /// </summary>
    public class AppMenuDto
    {
        /// <summary>
        /// App Id
        /// </summary>
        public double appId { get; set; }
        /// <summary>
        /// App名称
        /// </summary>
        public string appName { get; set; }

        /// <summary>
        ///hisid
        /// </summary>
        public int? appHisId { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? sort { get; set; }

        /// <summary>
        /// App描述
        /// </summary>
        public string appDesc { get; set; }

        /// <summary>
        /// 平台
        /// </summary>
        public string platform { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// App图标
        /// </summary>
        public byte[] appLogo { get; set; }

        /// <summary>
        /// 发布日期
        /// </summary>
        public string distributeDate { get; set; }
       
        /// <summary>
        /// 启动Activity
        /// </summary>
        public string mainActivity { get; set; }

        /// <summary>
        /// App应用类型
        /// </summary>
        public string appType { get; set; }

        /// <summary>
        /// 目标路径，Http、Component、DownApk
        /// </summary>
        public string target { get; set; }

        /// <summary>
        /// AppType的ID
        /// </summary>
        public double appTypeId { get; set; }

        /// <summary>
        /// App文件
        /// </summary>
        public string appFilePath { get; set; }
    }

    /// <summary>
    /// App对象
    /// </summary>
    public class AppsMenuDto
    {
        /// <summary>
        /// App Id
        /// </summary>
        public double appId { get; set; }
        /// <summary>
        /// App名称
        /// </summary>
        public string appName { get; set; }

        /// <summary>
        ///hisid
        /// </summary>
        public int? appHisId { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string version { get; set; }

    }
}
