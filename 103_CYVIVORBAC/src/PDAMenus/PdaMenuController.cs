/*
 * Serves PDA menus. GetUserPdaMenu gets a user's allowed permissions from RoleController, keeps
 * distinct module keys containing ".apk", and loads the menus whose Url equals one of those keys.
 * It then clears the pictures of menus the caller already holds at the same UpdateDate and
 * GZip-compresses the remaining pictures. The other public methods are plain queries, either over
 * all menus or by category.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Api;
using CYVIVO.Data;
using Newtonsoft.Json;

namespace CYVIVO.Rbac.PDAMenus
{
    public class PdaMenuController : DomainController
    {
        public const string KeyLabelPrefix = "#PDA菜单.";

        /// <summary>
        /// 获取所有PDA菜单
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PdaMenu> GetAllPDAMenus()
        {
            // Ordering by CategoryId keeps the menus of each category next to each other.
            EntityList<PdaMenu> items = this.Query<PdaMenu>().OrderBy(p => p.CategoryId).ToList();
            return items;
        }

        /// <summary>
        /// 移动端获取PDA菜单
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        [ApiService]
        public virtual EntityList<PdaMenu> GetUserPdaMenu([ApiParameter("用户Id")]double userId,[ApiParameter("ID、UpdateDate对象数组")]string json)
        {
            EntityList<PdaMenu> pdaMenus = new EntityList<PdaMenu>();
            var permissions = AppRuntime.Service.Resolve<Rbac.Roles.RoleController>().GetPermissionAllowByUserId(userId);
            // ToLower applies only to the ".apk" test. DistinctBy drops repeated module keys, for
            // example the same key granted through several roles.
            IEnumerable<string> urls = CYVIVO.Common.IEnumerableExtension.DistinctBy(permissions.Where(f => f.ModuleKey.ToLower().Contains(".apk")), f => f.ModuleKey).Select(f => f.ModuleKey);
            pdaMenus = this.Query<PdaMenu>().Where(x => urls.Contains(x.Url)).ToList();
            this.ExcludeUnLatest(pdaMenus, json);
            // Runs after ExcludeUnLatest so that cleared pictures stay null and are not
            // compressed.
            this.CompressMenuPicture(pdaMenus);
            return pdaMenus;
        }

        private void CompressMenuPicture(EntityList<PdaMenu> pdaMenus)
        {
            if (pdaMenus != null && pdaMenus.Count > 0)
            {
                foreach (PdaMenu item in pdaMenus)
                {
                    if (item.Picture != null && item.Picture.Length > 0)
                    {
                        item.Picture = CompressHelper.Compress(item.Picture);
                    }
                }
            }
        }

        public virtual EntityList<PdaMenu> GetPdaMenuByCategoryId(double categoryId)
        {
            // Zero and negative ids are rejected with ArgumentNullException naming categoryId.
            if (categoryId <= 0)
            {
                throw new ArgumentNullException("categoryId");
            }

            var items = this.Query<PdaMenu>().Where(p => p.CategoryId == categoryId).ToList();

            return items;
        }

        private void ExcludeUnLatest(EntityList<PdaMenu> pdaMenus, string json)
        {
            if (json.IsNotEmpty())
            {
                List<PdaMenuDto> latestList = JsonConvert.DeserializeObject<List<PdaMenuDto>>(json);

                if (latestList != null && latestList.Count > 0)
                {
                    // Keyed by menu Id. Dictionary.Add throws ArgumentException on a repeated Id.
                    Dictionary<double, PdaMenu> beCompareList = new Dictionary<double, PdaMenu>();
                    System.Globalization.DateTimeFormatInfo myFormatProvider = new System.Globalization.DateTimeFormatInfo();
                    myFormatProvider.ShortDatePattern = "yyyy-MM-ddTHH:mm:ss.fff";
                    foreach (PdaMenu menu in pdaMenus)
                    {
                        beCompareList.Add(menu.Id, menu);
                    }
                    foreach (var latestItem in latestList)
                    {
                        if (beCompareList.Keys.Contains(latestItem.Id))
                        {
                            // Convert.ToDateTime(string) parses using the current culture's
                            // formats.
                            var latestDate = Convert.ToDateTime(latestItem.UpdateDate);
                            var beCompareDate = beCompareList[latestItem.Id].UpdateDate;
                            // Compares at millisecond precision. When the two values are equal,
                            // the menu's picture is set to null so that it is not resent.
                            long beCompareDateInterval = beCompareDate.Ticks / 10000;
                            long bLatestDateInterval = latestDate.Ticks / 10000;
                            if (beCompareDateInterval == bLatestDateInterval)
                            {
                                beCompareList[latestItem.Id].Picture = null;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shape of each element in the json array sent to GetUserPdaMenu.
    /// </summary>
    public class PdaMenuDto
    {
        public double Id { get; set; }
        public string UpdateDate { get; set; }
    }
}
