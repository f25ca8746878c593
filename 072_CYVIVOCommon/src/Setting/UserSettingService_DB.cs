/*
 * Implements IUserSettingService on the database. Each call resolves UserSettingController, which
 * scopes rows to the current user, and values travel as JSON through Newtonsoft.Json.
 */
using CYVIVO.Services;
using CYVIVO.Domain;
using Newtonsoft.Json;

namespace CYVIVO.Common.Setting
{
    public class UserSettingService_DB : CYVIVO.Setting.IUserSettingService
    {
        /// <summary>
        /// Returns default(T) when no row exists, for example 0 for int or null for a class;
        /// otherwise deserializes Vaule into T.
        /// </summary>
        public T GetUserSetting<T>(string key, string source = null)
        {
            var controller = AppRuntime.Service.Resolve<UserSettingController>();
            var setting = controller.GetUserSetting(key, source);
            if (setting == null) {
                return default(T);
            }
            var value = setting.Vaule;
            return JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// Works as an upsert: an existing row gets new JSON and is marked Modified, otherwise a
        /// new row is built for the current user. Either way the row is saved and true is returned.
        /// </summary>
        public bool AddUserSetting(string key, object value, string source = null)
        {
            var controller = AppRuntime.Service.Resolve<UserSettingController>();
            var setting = controller.GetUserSetting(key, source);
            if (setting != null)
            {
                setting.Vaule = JsonConvert.SerializeObject(value);
                setting.PersistenceStatus = PersistenceStatus.Modified;
            }
            else
            {
                setting = new UserSetting();
                setting.UserId = AppRuntime.Identity.UserId;
                setting.Key = key;
                setting.Source = source;
                setting.Vaule = JsonConvert.SerializeObject(value);

            }
            RepositoryFactory.Save(setting);
            return true;

        }

        public bool DeleteUserSetting(string key, string source = null)
        {
            var result = AppRuntime.Service.Resolve<UserSettingController>().DeleteUserSetting(key, source);
            return result;
        }
    }
}
