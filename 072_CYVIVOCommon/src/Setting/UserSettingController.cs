/*
 * Finds and deletes the current user's setting rows, matching on user id, key and source.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System.Linq;

namespace CYVIVO.Common.Setting
{
    public class UserSettingController : DomainController
    {
        /// <summary>
        /// Returns the first row matching the current user, key and source, or null; source is part
        /// of the match, so one key can hold separate values per source.
        /// </summary>
        public virtual UserSetting GetUserSetting(string key, string source = null)
        {
            double userId = AppRuntime.Identity.UserId;
            return this.Query<UserSetting>().Where(m => m.UserId == userId && m.Key == key && m.Source == source).FirstOrDefault();
        }
        /// <summary>
        /// Marks the found row Deleted and saves it at once; returns false only when no row
        /// matched.
        /// </summary>
        public virtual bool DeleteUserSetting(string key, string source = null)
        {
            var entity = GetUserSetting(key, source);
            if (entity != null)
            {
                entity.PersistenceStatus = PersistenceStatus.Deleted;
                RepositoryFactory.Save(entity);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
