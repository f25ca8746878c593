/*
 * Finds every class that implements IDemandExtraction or ISupplyExtraction and carries this
 * attribute, and returns it as a caption, description, type and sort index tuple.
 * GetExtractionPointList scans the assemblies from AppRuntime.GetAllModules, keeps classes whose
 * attribute has a matching IsDemand, and sorts them by SortIndex.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes
{
    /// <summary>
    /// 齐套收集点标注
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class ExtractionPointAttribute : Attribute
    {
        /// <summary>
        /// 获取所有挑拣点
        /// </summary>
        /// <param name="isDemand">需求展开</param>
        /// <returns>T1:Caption T2:Description T3:ExtractionPointType T4:Type SortIndex</returns>
        public static List<Tuple<string, string, Type, int>> GetExtractionPointList(bool isDemand)
        {
            List<Tuple<string, string, Type, int>> resultList = new List<Tuple<string, string, Type, int>>();
            // isDemand picks the interface to look for: IDemandExtraction when true,
            // ISupplyExtraction when false. The same flag must also equal the attribute's IsDemand
            // further down.
            Type type = typeof(IDemandExtraction);
            if (!isDemand)
            {
                type = typeof(ISupplyExtraction);
            }
            List<string> defaultAssemblyName = new List<string>() { "CYVIVO", "CYVIVO.Rbac", "CYVIVO.Common" };
            foreach (var moduleAssembly in AppRuntime.GetAllModules())
            {
                // Only exact assembly names match, and these three are skipped before any of their
                // types are loaded.
                if (defaultAssemblyName.Contains(moduleAssembly.Assembly.GetName().Name))
                    continue;

                // An assembly is scanned if it is this attribute's own assembly or if it
                // references an assembly whose name contains that text anywhere, since Contains is
                // a substring test.
                if (moduleAssembly.Assembly == typeof(ExtractionPointAttribute).Assembly || moduleAssembly.Assembly.GetReferencedAssemblies().Any(p => p.Name.Contains("CYVIVO.APS.Common")))
                {
                    foreach (Type t in moduleAssembly.Assembly.GetTypes())
                    {
                        if (t.GetInterfaces().Contains(type))
                        {
                            List<Attribute> attribs = t.GetCustomAttributes().ToList();
                            var attrib = attribs.OfType<ExtractionPointAttribute>().FirstOrDefault();
                            // A class that only inherits from an annotated class is not found,
                            // because the attribute is declared with Inherited = false. Only the
                            // first ExtractionPointAttribute on a class is read.
                            if (attrib != null && attrib.IsDemand == isDemand)
                                resultList.Add(Tuple.Create(attrib.Caption, attrib.Description, t, attrib.SortIndex));
                        }
                    }
                }
            }
            // Sorts ascending by SortIndex, so indexes 30, 10, 20 come out as 10, 20, 30.
            // List.Sort is not stable, so entries with equal indexes may come out in any order.
            resultList.Sort((a, b) => a.Item4 - b.Item4);

            return resultList;
        }

        /// <summary>
        /// The third argument becomes IsDemand and the fourth becomes SortIndex.
        /// </summary>
        public ExtractionPointAttribute(string DataSourceName, string DataDescription, bool MustTrigger, int ExecuteLevel)
        {
            this.Caption = DataSourceName;
            this.Description = DataDescription;
            this.IsDemand = MustTrigger;
            this.SortIndex = ExecuteLevel;
        }

        public string Caption { get; set; }
        public string Description { get; set; }
        public bool IsDemand { get; set; }
        public int SortIndex { get; set; }
    }
}
