/*
 * Collects, by reflection, the classes marked with this attribute in qualifying assemblies and
 * returns each one's caption, description, type and three indices as tuples ordered by sort index.
 * The constructor only stores values; GetConstraintPointList reads them back from each class it
 * finds while scanning the modules that AppRuntime.GetAllModules returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CYVIVO.APS.Common.Schedulings.Attributes
{
    /// <summary>
    /// AllowMultiple is false, so a class can carry at most one instance, which is why the scan
    /// takes the first match per type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    [Serializable]
    [ComVisible(false)]
    public sealed class ConstraintPointAttribute : Attribute
    {
        /// <summary>
        /// 获取约束点列表
        /// </summary>
        /// <returns></returns>
        public static List<Tuple<string, string, Type, int, int, int>> GetConstraintPointList()
        {
            List<Tuple<string, string, Type, int, int, int>> list = new List<Tuple<string, string, Type, int, int, int>>();
            // Assemblies with exactly these names are skipped before the reference check is made.
            List<string> ignoreAssemblies = new List<string>
            {
                "CYVIVO",
                "CYVIVO.Rbac",
                "CYVIVO.Common",
            };

            foreach (var module in AppRuntime.GetAllModules())
            {
                if (ignoreAssemblies.Contains(module.Assembly.GetName().Name))
                    continue;

                // 过滤出引用SIE.APS.Common.dll的程序集
                if (module.Assembly == typeof(ConstraintPointAttribute).Assembly || module.Assembly.GetReferencedAssemblies().Any(p => p.Name.Contains("CYVIVO.APS.Common")))
                {
                    // Reaching here means the assembly is this attribute's own or references one
                    // whose name contains CYVIVO.APS.Common, as a substring match rather than an
                    // exact one.
                    foreach (Type t in module.Assembly.GetTypes())
                    {
                        var attrs = t.GetCustomAttributes().ToList();
                        var constraintPoint = attrs.OfType<ConstraintPointAttribute>().FirstOrDefault();
                        if (constraintPoint != null)
                        {
                            list.Add(Tuple.Create(constraintPoint.Caption, constraintPoint.Description, t, constraintPoint.SortIndex, constraintPoint.StartIndex, constraintPoint.EndIndex));
                        }
                    }
                }
            }
            // Ascending by SortIndex (Item4): sort indices 3, 1, 2 come out as 1, 2, 3. List.Sort
            // is not stable, so classes with equal SortIndex have no guaranteed relative order.
            list.Sort((a, b) => a.Item4 - b.Item4);
            return list;
        }

        /// <summary>
        /// startIndex and endIndex default to 1, so an attribute written with only a caption, a
        /// description and 5 gets StartIndex 1 and EndIndex 1.
        /// </summary>
        public ConstraintPointAttribute(string caption, string description, int sortIndex, int startIndex = 1, int endIndex = 1)
        {
            Caption = caption;
            Description = description;
            SortIndex = sortIndex;
            StartIndex = startIndex;
            EndIndex = endIndex;
        }

        public string Caption { get; set; }
        public string Description { get; set; }
        public int SortIndex { get; set; }
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
    }
}
