/*
 * Collection helpers: AsEntityList copies an untyped or typed sequence into a new EntityList,
 * optionally converting each item, and DistinctBy lazily yields the first element for each key.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.Common
{
    public static class IEnumerableExtension
    {
        public static EntityList<EntityType> AsEntityList<EntityType>(this System.Collections.IEnumerable source, Func<Entity, EntityType> converter)
           where EntityType : Entity
        {
            // Passing true lets Activator use a non-public parameterless constructor of
            // EntityList.
            var result = Activator.CreateInstance(typeof(EntityList<EntityType>), true) as EntityList<EntityType>;
            if (converter != null)
            {
                // With a converter, each item is cast to Entity, passed through it, and the result
                // is added with no null check.
                foreach (Entity each in source)
                    result.Add(converter(each));
            }
            else
            {
                // Without a converter, the foreach casts each item to EntityType, so a source
                // holding other types fails in the loop itself.
                foreach (EntityType each in source)
                {
                    if (each != null)
                        result.Add(each);
                    else
                        throw new InvalidCastException("无法将类型{0}转换为类型{1}".L10nFormat(each.GetType().AssemblyQualifiedName, typeof(EntityType).AssemblyQualifiedName));
                }
            }
            return result;
        }

        public static EntityList<EntityType> AsEntityList<EntityType>(this System.Collections.Generic.IEnumerable<EntityType> source)
            where EntityType : Entity
        {
            return AsEntityList<EntityType>(source, null);
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
             Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                // HashSet.Add returns false for a key already seen. For example, keys 1, 2, 1
                // yield only the first two elements, in source order, as the caller enumerates.
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }
    }
}
