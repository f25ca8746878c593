/*
 * Builds a flat list of ClassHierarchy rows from a type's hierarchy, then links the rows into a
 * tree by matching each row's base full name to a row's child full name.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Reflection;

namespace CYVIVO.Mda.Metadatas
{
    public class ClassHierarchyController : DomainController
    {
        public virtual EntityList<ClassHierarchy> GetHierarchy(Type type)
        {
            var typeHiers=TypeHelper.GetHierarchy(type);

            var hs = new EntityList<ClassHierarchy>();
            var id = 1;
            var idMap = new Dictionary<string, double>();

            foreach (var t in typeHiers)
            {


                // Stops at the first type named Object, so that type and any later ones yield no
                // rows.
                if (t.Name == "Object") break;
                var h = new ClassHierarchy() 
                { 
                    ChildrenType = MetaRuntimeType.Wrapper(t),
                    ChildrenTypeName = t.Name,
                    ChildrenTypeFullName = t.FullName,
                    BaseType = MetaRuntimeType.Wrapper(t.BaseType),
                    BaseTypeName = t.BaseType.Name,
                    BaseTypeFullName = t.BaseType.FullName
                };
                h.SetId(id);
                hs.Add(h);
                var nm = t.FullName;
                // Keeps the first id seen for each full name; ids run 1, 2, 3 in list order.
                if (!idMap.ContainsKey(nm))
                    idMap.Add(nm, h.Id);
                id = id + 1;
            }

            // Example: for rows B (id 1, base A) and A (id 2, base System.Object), B gets parent
            // id 2, then A hits the System.Object check and the loop ends; a base with no row
            // leaves the parent unset.
            foreach (var h in hs)
            {
                var nm = h.BaseType.FullName;
                if (nm == "Object") break;
                if (nm == "System.Object") break;

                if (idMap.ContainsKey(nm))
                    h.SetTreePId(idMap[nm]);
            }

            return hs;
        }



    }
}
