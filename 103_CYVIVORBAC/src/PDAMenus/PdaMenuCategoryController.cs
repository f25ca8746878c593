/*
 * Serves PDA menu categories to mobile clients. GetPdaMenuCategorys loads every category, splits
 * the stored Pictures into ActPicture and InactPicture, and clears both images for categories the
 * caller already holds at the same UpdateDate. It then GZip-compresses whatever images remain. The
 * steps must run in that order: the split must happen before the exclusion, or there is nothing to
 * clear, and compression comes last so that cleared images stay null. GetMenuCategoryInfo returns
 * only Id and UpdateDate pairs, the same fields that GetPdaMenuCategorys accepts in its json.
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
    public class PdaMenuCategoryController : DomainController
    {
        /// <summary>
        /// 获取PDA菜单分类
        /// </summary>
        /// <returns></returns>
        [ApiService]
        public virtual EntityList<PdaMenuCategory> GetPdaMenuCategorys([ApiParameter("ID、UpdateDate对象数组")]string json)
        {
           
            // Loads all categories. The json filter later only clears images and never removes
            // entries from this list.
            EntityList<PdaMenuCategory> categorys = this.Query<PdaMenuCategory>().ToList();
            //拆分图片
            this.SplitPicture(categorys);
            // Matched entries keep all their fields except the two pictures.
            this.ExcludeUnLatest(categorys, json);
            this.CompressCategoryPicture(categorys);

            return categorys;
        }

        /// <summary>
        /// 获取PDA菜单分类信息
        /// </summary>
        /// <returns>返回只包含ID和UpdateDate的列表</returns>
        [ApiService]
        public virtual EntityList<PdaMenuCategory> GetMenuCategoryInfo()
        {
            // Projects each row to an anonymous Id/UpdateDate pair so that no picture data is
            // read. The pairs are then rebuilt as bare entities.
            IList<Object> infos = this.Query<PdaMenuCategory>().Select(f =>
              new
              {
                  Id = f.Id,
                  UpdateDate = f.UpdateDate
              }
              ).ToList<Object>();
            EntityList<PdaMenuCategory> categorys = new EntityList<PdaMenuCategory>();
            foreach (dynamic info in infos)
            {
                categorys.Add(new PdaMenuCategory() { Id = (double)info.ID, UpdateDate = info.UPDATEDATE });
            }

            return categorys;
        }

        /// <summary>
        /// Compresses each non-empty picture in place. Null or empty pictures, including those
        /// cleared by ExcludeUnLatest, are left unchanged.
        /// </summary>
        private void CompressCategoryPicture(EntityList<PdaMenuCategory> categorys)
        {
            if (categorys != null && categorys.Count > 0)
            {
                foreach (var category in categorys)
                {
                    if (category.ActPicture != null && category.ActPicture.Length > 0)
                    {
                        category.ActPicture = CompressHelper.Compress(category.ActPicture);
                    }
                    if (category.InactPicture != null && category.InactPicture.Length > 0)
                    {
                        category.InactPicture = CompressHelper.Compress(category.InactPicture);
                    }
                }
            }
        }

        private void ExcludeUnLatest(EntityList<PdaMenuCategory> categorys, string json)
        {
            if (json.IsNotEmpty())
            {
                // An empty json string, or a list that deserializes to null or empty, leaves every
                // category untouched.
                List<PdaMenuCategoryDto> latestList = JsonConvert.DeserializeObject<List<PdaMenuCategoryDto>>(json);

                if (latestList != null && latestList.Count > 0)
                {
                    // Keyed by Id. Dictionary.Add throws ArgumentException if two loaded
                    // categories share an Id.
                    Dictionary<double, PdaMenuCategory> beCompareList = new Dictionary<double, PdaMenuCategory>();
                    System.Globalization.DateTimeFormatInfo myFormatProvider = new System.Globalization.DateTimeFormatInfo();
                    // The client's UpdateDate strings are parsed with this provider, whose short
                    // date pattern includes a time with milliseconds.
                    myFormatProvider.ShortDatePattern = "yyyy-MM-ddTHH:mm:ss.fff";
                    foreach (PdaMenuCategory category in categorys)
                    {
                        beCompareList.Add(category.Id, category);
                    }
                    foreach (var latestItem in latestList)
                    {
                        if (beCompareList.Keys.Contains(latestItem.Id))
                        {
                            var latestDate = Convert.ToDateTime(latestItem.UpdateDate, myFormatProvider);
                            var beCompareDate = beCompareList[latestItem.Id].UpdateDate;
                            // Dividing ticks (100 ns units) by 10000 gives whole milliseconds, so
                            // sub-millisecond differences are ignored. For example, ticks
                            // 12,345,678 and 12,349,999 both give 1234 and count as equal.
                            long beCompareDateInterval = beCompareDate.Ticks / 10000;
                            long bLatestDateInterval = latestDate.Ticks / 10000;
                            // Equal means the caller already holds this version, so both images
                            // are cleared. Any other date, older or newer, keeps them.
                            if (beCompareDateInterval == bLatestDateInterval)
                            {
                                beCompareList[latestItem.Id].ActPicture = null;
                                beCompareList[latestItem.Id].InactPicture = null;
                            }
                        }
                    }
                }
            }
        }

        private void SplitPicture(EntityList<PdaMenuCategory> categorys)
        {
            if (categorys != null && categorys.Count > 0)
            {
                foreach (var category in categorys)
                {
                    SplitPicture(category);
                }
            }
        }

        private void SplitPicture(PdaMenuCategory category)
        {
            if (category != null && category.Pictures != null && category.Pictures.Length > 0)
            {
                // Element 0 becomes the selected image and element 1 the unselected one, the same
                // order in which OnSubmitting combines them. The split result is expected to have
                // at least two entries.
                System.Collections.Generic.List<byte[]> list = PictureCombine.Split(category.Pictures);
                category.ActPicture = list[0];
                category.InactPicture = list[1];
                // Clearing the combined array keeps it from being sent alongside the two split
                // images.
                category.Pictures = null;
            }
        }
    }

    /// <summary>
    /// Shape of each element in the json array. UpdateDate stays a string until ExcludeUnLatest
    /// parses it.
    /// </summary>
    public class PdaMenuCategoryDto
    {
        public double Id { get; set; }
        public string UpdateDate { get; set; }
    }
}
