/*
 * Builds per-owner attach property lists from the definitions whose OwnerType matches, and serves
 * value source types and lists. The value sources are gathered from every concrete
 * IAttachValueSourceProvider found in the loaded modules. CreatePropertyList makes unsaved
 * entries, one per definition. GetPropertyList reuses stored entries and creates and saves the
 * missing ones, so each list holds one entry per definition, in definition order. Providers are
 * discovered once and cached in a static field shared by all controller instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Common.AttachPropertys
{
    public class AttachPropertyController : DomainController
    {
        public virtual EntityList<AttachPropertyDefinition> GetDefinitionByOwnerType(string ownerType)
        {
            return Query<AttachPropertyDefinition>().Where(p => p.OwnerType == ownerType).ToList();
        }

        /// <summary>
        /// The new entries have no OwnerId and are not saved; the caller fills in the owner and
        /// persists them.
        /// </summary>
        public virtual EntityList<T> CreatePropertyList<T>(string ownerType ) where T :AttachProperty, new() 
        {
            var definitionList = GetDefinitionByOwnerType(ownerType);
            var result = RepositoryFactory.Find<T>().NewList() as EntityList<T>;
            foreach (var p in definitionList) 
            {
                var action = new T();
                action.AttachPropertyDefinition = p; 
                result.Add(action);
            }
            return result;
        }

        public virtual EntityList<T> GetPropertyList<T>(string ownerType, int ownerId) where T : AttachProperty, new()
        {
            var definitionList = GetDefinitionByOwnerType( ownerType);
            var repo = RepositoryFactory.Find<T>();
            // The repository for T must implement IAttachPropertyRepository, or this cast throws
            // InvalidCastException.
            var attachList = ((IAttachPropertyRepository)repo).GetAttachPropertyList(ownerType, ownerId) as EntityList<T>;
            var resultList = repo.NewList() as EntityList<T>;
            foreach (var p in definitionList) 
            {
                // Stored rows are matched to definitions by definition id; if several match, the
                // first one is used.
                var action = attachList.OfType<T>().FirstOrDefault(x => x.AttachPropertyDefinitionId == p.Id);
                if (action == null)
                {
                    action = new T();
                    action.AttachPropertyDefinition = p;
                    action.OwnerId = ownerId;
                    // A missing entry is marked New and saved at once, so every definition has a
                    // stored row before the list is returned.
                    action.PersistenceStatus= PersistenceStatus.New;
                    repo.Save(action);
                }
                resultList.Add(action);
            }
            return resultList;
        }

        /// <summary>
        /// Null until the first call to GetValueSourceProviders, then reused for the lifetime of
        /// the process.
        /// </summary>
        static List<IAttachValueSourceProvider> providers;

        public virtual AttachValueSourceTypeList GetValueSourceTypeList()
        {
            var providers = GetValueSourceProviders();
            var result = new AttachValueSourceTypeList();
            foreach (var p in providers) 
            {
                result.AddRange(p.GetSourceTypes());
            }
            return result;
        }

        public virtual AttachValueSourceList GetValueSourceList(string sourceType)
        {
            var providers = GetValueSourceProviders();
            foreach (var p in providers) 
            {
                // The first provider whose source types include this id answers; an unknown id
                // yields an empty list.
                if (p.GetSourceTypes().Any(t => t.Id == sourceType))
                {
                    return p.AttachValueSourceProvider(sourceType);
                }
            }
            return new AttachValueSourceList();
        }

        private static List<IAttachValueSourceProvider> GetValueSourceProviders()
        {
            if (providers == null)
            {
                providers = new List<IAttachValueSourceProvider>();
                var modules = AppRuntime.GetAllModules();
                foreach (var m in modules)
                {
                    var types = m.Assembly.GetTypesSafely();
                    foreach (var t in types)
                    {
                        // Only concrete classes qualify, and each is created through its
                        // parameterless constructor.
                        if (t.IsClass && !t.IsAbstract && typeof(IAttachValueSourceProvider).IsAssignableFrom(t))
                        {
                            var provider = (IAttachValueSourceProvider)System.Activator.CreateInstance(t);
                            providers.Add(provider);
                        }
                    }
                }
            }
            return providers;
        }

    }
}
