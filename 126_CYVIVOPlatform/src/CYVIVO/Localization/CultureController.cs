/*
 * Answers culture and resource queries. It returns the list of specific .NET cultures, the stored
 * cultures, a culture's resource version, and a culture's resources either as a dictionary or as a
 * filtered entity list. Each method is virtual, reads data through Query<T>, and loads the rows
 * into memory before shaping them.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Localization
{
    /// <summary>
    /// 文化与语言资源的查询
    /// </summary>
    public class CultureController : DomainController
    {
        /// <summary>
        /// .NET 认识的全部具体语言文化（编码与名称），按编码排列
        /// </summary>
        public virtual EntityList<CultureInfoModel> GetCultureInfoAll()
        {
            var list = new EntityList<CultureInfoModel>();
            // SpecificCultures leaves out neutral cultures such as "en" and keeps regional ones
            // such as "en-US".
            list.AddRange(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures)
                .OrderBy(c => c.Name).Select(c => new CultureInfoModel { Code = c.Name, Name = c.DisplayName }));
            return list;
        }

        /// <summary>
        /// 全部文化（名称与编码）
        /// </summary>
        public virtual List<NameValue> GetCultures()
        {
            return this.Query<Culture>().ToList().Select(c => new NameValue { Name = c.Name, Value = c.Code }).ToList();
        }

        /// <summary>
        /// 编码为 <paramref name="code"/> 的文化，没有时返回 null
        /// </summary>
        public virtual Culture GetCulture(string code)
        {
            // Loads the matching rows and takes the first, so with duplicate codes the first row
            // the query returns is used.
            return this.Query<Culture>().Where(p => p.Code == code).ToList().FirstOrDefault();
        }

        /// <summary>
        /// 文化的资源版本，没有这种文化时为 0
        /// </summary>
        public virtual int GetCultureVersion(string culture)
        {
            // An unknown code gives 0.
            return this.GetCulture(culture)?.Version ?? 0;
        }

        /// <summary>
        /// 文化的全部资源：键 → 值（值为空的不取）
        /// </summary>
        public virtual ResourceDictionary GetResourceDictionary(string culture)
        {
            var result = new ResourceDictionary();
            var entity = this.GetCulture(culture);
            if (entity == null) return result;
            foreach (var resource in this.Query<Resource>().Where(p => p.CultureId == entity.Id).ToList())
            {
                // Skips empty keys or values and keeps the first row for a repeated key, so Add is
                // never called with a key already present.
                if (!string.IsNullOrEmpty(resource.Key) && !string.IsNullOrEmpty(resource.Value) && !result.ContainsKey(resource.Key))
                    result.Add(resource.Key, resource.Value);
            }
            return result;
        }

        /// <summary>
        /// 按条件查询资源（键、值为包含；过滤翻译项时只取值为空或与键相同的）
        /// </summary>
        public virtual EntityList<Resource> GetResources(ResourceCriteria criteria)
        {
            var query = this.Query<Resource>();
            if (criteria.CultureId.HasValue) query.Where(p => p.CultureId == criteria.CultureId.Value);
            if (!string.IsNullOrEmpty(criteria.Key)) query.Where(p => p.Key.Contains(criteria.Key));
            if (!string.IsNullOrEmpty(criteria.Value)) query.Where(p => p.Value.Contains(criteria.Value));
            var list = query.ToList();
            // Filter example: a resource with key "Save" and value "Save" or an empty value is
            // kept as untranslated, while one with value "保存" is dropped.
            if (!criteria.IsFilter) return list;
            var result = new EntityList<Resource>();
            result.AddRange(list.Where(p => string.IsNullOrEmpty(p.Value) || p.Value == p.Key));
            return result;
        }
    }
}
