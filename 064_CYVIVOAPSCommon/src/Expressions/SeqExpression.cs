/*
 * Sorts IQueryable sources by property names given as strings. OrderConditions walks a list of
 * SeqCondition, using OrderBy for the first key and ThenBy for the rest. Any order other than Asc
 * uses the Descending variant. Every call goes through ApplyOrder, which builds a lambda x =>
 * x.A.B from a dotted path and invokes the matching Queryable method by reflection, so the query
 * provider still receives an expression tree.
 */
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Common.Expressions
{
    public static class SeqExpression
    {
        public static IQueryable<T> OrderConditions<T>(this IQueryable<T> query, IEnumerable<SeqCondition> orderConditions) 
        {
            // After the first key, isInit is false and the method switches from OrderBy to ThenBy;
            // an empty list returns the query unchanged.
            bool isInit = true;

            foreach (var heraOrder in orderConditions)
            {
                string sort = "OrderBy";
                if (!isInit)
                {
                    sort = "ThenBy";
                }
                // Example: [(Sequence, Asc), (Name, Desc)] becomes OrderBy(Sequence) followed by
                // ThenByDescending(Name).
                string desc = heraOrder.Order == OrderType.Asc ? "" : "Descending";
                query = ApplyOrder<T>(query, heraOrder.Property, sort + desc);
                isInit = false;
            }
            return query;
        }
        public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> source, string property)
        {
            return ApplyOrder<T>(source, property, "OrderBy");
        }
        public static IOrderedQueryable<T> OrderByDescending<T>(this IQueryable<T> source, string property)
        {
            return ApplyOrder<T>(source, property, "OrderByDescending");
        }

        public static IOrderedQueryable<T> ThenBy<T>(this IOrderedQueryable<T> source, string property)
        {
            return ApplyOrder<T>(source, property, "ThenBy");
        }

        public static IOrderedQueryable<T> ThenByDescending<T>(this IOrderedQueryable<T> source, string property)
        {
            return ApplyOrder<T>(source, property, "ThenByDescending");
        }

        private static IOrderedQueryable<T> ApplyOrder<T>(IQueryable<T> source, string property, string methodName)
        {
            // A dotted path walks nested properties: "Factory.Name" builds x.Factory.Name, and
            // type ends as the type of Name.
            string[] props = property.Split('.');
            Type type = typeof(T);
            //funcType = (T param) => param.property
            var parameter = System.Linq.Expressions.Expression.Parameter(type, "x");
            System.Linq.Expressions.Expression propertyAccess = parameter;
            foreach (string prop in props)
            {
                // use reflection (not ComponentModel) to mirror LINQ
                var pi = type.GetProperty(prop);
                propertyAccess = System.Linq.Expressions.Expression.Property(propertyAccess, pi);
                type = pi.PropertyType;
            }
            // The key type is the last property's type, because the Queryable ordering methods are
            // generic in both the source and the key.
            var delegateType = typeof(Func<,>).MakeGenericType(typeof(T), type);
            var lambda = System.Linq.Expressions.Expression.Lambda(delegateType, propertyAccess, parameter);

            // The filter picks the (source, keySelector) overload and skips the one that also
            // takes an IComparer; Single throws unless exactly one method matches.
            var result = typeof(Queryable).GetMethods().Single(
                    method => method.Name == methodName
                            && method.IsGenericMethodDefinition
                            && method.GetGenericArguments().Length == 2
                            && method.GetParameters().Length == 2)
                    .MakeGenericMethod(typeof(T), type)
                    .Invoke(null, new object[] { source, lambda });


            // The cast holds because all four Queryable ordering methods return
            // IOrderedQueryable<T>.
            return (IOrderedQueryable<T>)result;
        }
    
}
}
