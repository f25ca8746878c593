/*
 * Builds a lookup from entity type full name to activity entity provider by scanning the types of
 * every module that AppRuntime.GetAllModules returns, then hands out providers by that name. The
 * scan runs in the constructor. Each class it keeps is created once at that point through its
 * parameterless constructor and shared by all later lookups. A name that has no provider raises a
 * validation error instead of returning null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.Modules;
using CYVIVO.Reflection;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.Common;

namespace CYVIVO.WorkFlow.Core.ActivityEntity
{
    /// <summary>
    /// 节点实体提供工厂
    /// </summary>
    public class ActivityEntityProviderFactory : RemoteService
    {

        /// <summary>
        /// Keys are compared case-sensitively with ordinal string comparison, so the name passed to
        /// GetActivityEntityProvider must match the type's FullName exactly.
        /// </summary>
        private readonly Dictionary<string, IActivityEntityProvider> _providerDic = new Dictionary<string, IActivityEntityProvider>();
        public ActivityEntityProviderFactory()
        {
            Init();
        }

        private void Init()
        {
            // 先找到所有节点提供者，然后对应创建的时候，使用
            foreach (ModuleAssembly module in AppRuntime.GetAllModules())
            {
                foreach (Type type in TypeHelper.WithTypesHandler(module.Assembly, (entry, err) => AppRuntime.PlatformErrorHandler(entry, err)))
                {
                    // Open generic definitions are skipped because Activator.CreateInstance cannot
                    // build them.
                    if (type.IsGenericTypeDefinition) continue;

                    if (typeof(IActivityEntityProvider).IsAssignableFrom(type) && !type.IsAbstract)
                    {
                        var r = Activator.CreateInstance(type) as IActivityEntityProvider;
                        // The key is the full name of the first generic argument of the generic
                        // provider interface. A provider without a generic provider interface is
                        // skipped.
                        var providerFace = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && typeof(IActivityEntityProvider).IsAssignableFrom(i));
                        var activityProviderKey = providerFace?.GenericTypeArguments.FirstOrDefault()?.FullName;
                        if (activityProviderKey != null)
                        {
                            // Add throws if two providers report the same entity type, and that
                            // makes construction of the factory fail.
                            _providerDic.Add(activityProviderKey, r);
                        }
                    }
                }
            }
        }

        public virtual IActivityEntityProvider GetActivityEntityProvider(string type)
        {
            // A null type makes ContainsKey throw ArgumentNullException before the validation
            // message is reached.
            if (!_providerDic.ContainsKey(type))
            {
                throw new ValidationException("找不到{0}的节点实体提供者。请尝试检查实体提供者或者是否列表节点。".L10nFormat(type));
            }
            
            return _providerDic[type];

        }

    }
}
