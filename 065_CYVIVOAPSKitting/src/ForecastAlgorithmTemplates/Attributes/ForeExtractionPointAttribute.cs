/*
 * Marks classes as forecast extraction points, each with a caption, a description, a
 * demand-or-supply flag and a sort order, and finds them by reflection. GetExtractionPointList
 * scans module assemblies for types that implement the demand or supply extraction interface and
 * carry this attribute with a matching IsDemand. It returns them as (Caption, Description, Type,
 * SortIndex) tuples ordered by SortIndex. ForecastDemandExtractionManager uses the demand list to
 * turn range names into instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Attributes
{
    /// <summary>
    /// 预测提取点特性,必须要有预测提取点的Attribute.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    [ComVisible(false)]
    public sealed class ForeExtractionPointAttribute : Attribute
    {
        #region Method

        /// <summary>
        /// 获取预测提取点集合
        /// </summary>
        /// <param name="isDemand">是否需求</param>
        /// <returns>需求范围集合</returns>
        public static List<Tuple<string, string, Type, Int32>> GetExtractionPointList(bool isDemand)
        {
            //用于存储要返回的全部满足条件的类型
            List<Tuple<string, string, Type, Int32>> retlist = new List<Tuple<string, string, Type, int>>();
            // isDemand picks both the interface a type must implement and the IsDemand value its
            // attribute must carry. A supply-interface type whose attribute says IsDemand true is
            // skipped.
            Type type = typeof(IForeDemandExtraction);
            if (!isDemand)
            {
                type = typeof(IForeSupplyExtraction);
            }
            // These framework assemblies are skipped by simple name. Only module assemblies that
            // reference an assembly whose name contains "CYVIVO.APS.Common" (or hold this class) are scanned.
            List<String> ignoreassemblies = new List<string>() { "CYVIVO", "CYVIVO.Rbac", "CYVIVO.Common" };
            foreach (var moduleAssembly in AppRuntime.GetAllModules())
            {
                if (ignoreassemblies.Contains(moduleAssembly.Assembly.GetName().Name))
                {
                    continue;
                }
                if (moduleAssembly.Assembly != typeof(ForeExtractionPointAttribute).Assembly && !moduleAssembly.Assembly.GetReferencedAssemblies().Any(p => p.Name.Contains("CYVIVO.APS.Common")))
                {
                    continue;
                }
                Type[] types = moduleAssembly.Assembly.GetTypes();
                foreach (var item in types)
                {
                    // GetInterfaces includes interfaces from base types, so a subclass of an
                    // extraction class qualifies. It still needs its own attribute, because the
                    // attribute is declared with Inherited = false.
                    if (!item.GetInterfaces().Contains(type))
                    {
                        continue;
                    }
                    List<Attribute> attributes = item.GetCustomAttributes().ToList();
                    ForeExtractionPointAttribute attribute = attributes.OfType<ForeExtractionPointAttribute>().FirstOrDefault();
                    // Only the first ForeExtractionPointAttribute is read. AttributeUsage leaves
                    // AllowMultiple at its default of false, so a class carries at most one.
                    if (attribute != null && attribute.IsDemand == isDemand)
                    {
                        retlist.Add(Tuple.Create(attribute.Caption, attribute.Description, item, attribute.SortIndex));
                    }
                }
            }
            // Entries are sorted ascending by SortIndex, so indexes 3, 1, 2 come back as 1, 2, 3.
            // List.Sort is not stable, so entries with equal SortIndex have no fixed relative
            // order.
            retlist.Sort((a, b) => a.Item4 - b.Item4);
            return retlist;
        }

        #endregion Method

        #region Constructors

        /// <summary>
        /// 预测需求范围 构造方法
        /// </summary>
        /// <param name="caption">说明.</param>
        /// <param name="description">描述.</param>
        /// <param name="isDemand">是否需求.</param>
        /// <param name="sortIndex">排序.</param>
        public ForeExtractionPointAttribute(String caption, String description,bool isDemand,int sortIndex)
        {
            // The four values come only from the attribute arguments on the class, and the scan
            // reads them as declared there.
            Caption = caption;
            Description = description;
            IsDemand = isDemand;
            SortIndex = sortIndex;
        }

        #endregion Constructors

        #region Properties

        /// <summary>Gets or sets 说明.</summary>
        public string Caption
        {
            get;
            set;
        }

        /// <summary>Gets or sets 描述.</summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether 是需求.</summary>
        public bool IsDemand
        {
            get;
            set;
        }

        /// <summary>Gets or sets Sort Index.</summary>
        public Int32 SortIndex
        {
            get;
            set;
        }
        #endregion Properties
    }
}
