/*
 * Domain controller that reads view metadata and its versions from the database and keeps a
 * per-instance cache of current metadata keyed by name. Queries by EntityType and ViewGroup return
 * the current view or its newest version, a query by Id returns one version, and a list query
 * returns every version except a given one. AddViewMetadataToMemory fills the cache and
 * GetCacheViewdata reads it; no method here loads it from the database.
 */
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Mda.Metadatas.Views
{
    /// <summary>
    /// 元数据的保存和保存逻辑
    /// </summary>
    public class ViewMetadatasController : DomainController
    {
        /// <summary>
        /// 元数据缓存
        /// </summary>
        Dictionary<string, EntityViewMetadata> viewMetadata = new Dictionary<string, EntityViewMetadata>();

        /// <summary>
        /// Returns the cache dictionary itself, so changes the caller makes affect later lookups.
        /// </summary>
        public virtual Dictionary<string, EntityViewMetadata> GetViewMetadata()
        {
            return viewMetadata;
        }
        /// <summary>
        /// 从数据库加载元数据
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="viewGroup"></param>
        /// <returns></returns>
        public virtual EntityViewMetadata LoadMetadataFromDatabase(string entityType, string viewGroup)
        {
            // Null when no row matches both values.
            return Query<EntityViewMetadata>().Where(p => p.EntityType == entityType && p.ViewGroup == viewGroup).FirstOrDefault();
        }

        /// <summary>
        /// 获取实体某个视图的某个历史版本的配置 用于恢复历史版本配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual EntityViewMetadataVer GetMetadataVer(double id)
        {
            // Null when no version has that id.
            return Query<EntityViewMetadataVer>().Where(p => p.Id == id).FirstOrDefault();
        }


        /// <summary>
        /// 获取实体某个视图的历史版本号
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="viewGroup"></param>
        /// <returns></returns>
        public virtual EntityViewMetadataVer GetVesionNo(string entityType, string viewGroup)
        {
            // Picks the row with the highest VersionNo by text comparison, or null if the view has
            // no versions.
            return Query<EntityViewMetadataVer>().Where(p => p.EntityType == entityType && p.ViewGroup == viewGroup).OrderByDescending(p => p.VersionNo).FirstOrDefault();
        }

        /// <summary>
        /// 将数据加载到内存中  之后再获取时  首先读取内存  没有再查询数据库
        /// </summary>
        /// <param name="name"></param>
        /// <param name="meta"></param>
        public virtual void AddViewMetadataToMemory(string name, EntityViewMetadata meta)
        {
            // Either branch ends with the name mapped to meta. A new name is added and an existing
            // one is overwritten, so the latest call wins.
            if (viewMetadata.Count > 0)
            {
                if (!viewMetadata.ContainsKey(name))
                {
                    viewMetadata.Add(name, meta);
                }
                else
                {
                    viewMetadata[name] = meta;
                }
            }
            else
            {
                viewMetadata.Add(name, meta);
            }
        }

        /// <summary>
        /// 获取内存缓存里面的Viewdata
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual EntityViewMetadata GetCacheViewdata(string name)
        {
            // Returns null for an unknown name; a null name makes the dictionary throw
            // ArgumentNullException.
            if (viewMetadata.ContainsKey(name))
            {
                return viewMetadata[name];
            }
            return null;
        }

        /// <summary>
        /// 从数据库加载元数据历史版本
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="viewGroup"></param>
        /// <param name="versionNo"></param>
        public virtual EntityList<EntityViewMetadataVer> LoadMetadataVerFromDatabase(string entityType, string viewGroup, string versionNo)
        {
            // Excludes only the given version number. Passing the current one yields every other
            // version, newest first by text order, or an empty list when none remain.
            return Query<EntityViewMetadataVer>().Where(p => p.EntityType == entityType && p.ViewGroup == viewGroup && p.VersionNo != versionNo).OrderByDescending(p => p.VersionNo).ToList();
        }

    }
}
