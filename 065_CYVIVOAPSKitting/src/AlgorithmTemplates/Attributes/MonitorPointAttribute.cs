/*
 * Finds the classes that implement the hook interfaces of the kitting algorithm and carry this
 * attribute, so they can be offered as monitor points. GetMonitorPointList maps each requested
 * InterfaceType to an interface and scans the same assemblies as ExtractionPointAttribute. It then
 * filters by project type flags and by the attribute's own MonitorType. GetMonitorPointList2
 * returns every annotated IMrpExecute class with no filtering. GetMrpAssignProjectInfoList does
 * not scan assemblies: it turns the expression properties of the demand or supply entity into
 * MrpAssignAttributeInfo rows.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignProjects.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes
{
    /// <summary>
    /// 齐套监视点标注
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class MonitorPointAttribute : Attribute
    {
        /// <summary>
        /// 获取所有监视点
        /// </summary>
        /// <param name="monitorTypes">监视点类型</param>
        /// <param name="projectType">齐套方案类型</param>
        /// <returns>T1:Caption T2:Description T3:MonitorType T4:Type</returns>
        public static List<Tuple<string, string, InterfaceType, Type>> GetMonitorPointList(List<InterfaceType> monitorTypes, KittingProjectType projectType)
        {
            List<Tuple<string, string, InterfaceType, Type>> resultList = new List<Tuple<string, string, InterfaceType, Type>>();
            List<Type> searchTypeList = new List<Type>();
            foreach (InterfaceType monitorType in monitorTypes)
            {
                // BeforeExecute, Executing and AfterExecute all map to IMrpExecute, so the search
                // list can hold duplicates. The Intersect below removes them, so duplicates do no
                // harm.
                switch (monitorType)
                {
                    case InterfaceType.AdjustSequence:
                        searchTypeList.Add(typeof(IMrpAdjusting));
                        break;

                    case InterfaceType.ChooseAssign:
                        searchTypeList.Add(typeof(IMrpChoose));
                        break;

                    case InterfaceType.BeforeExecute:
                    case InterfaceType.Executing:
                    case InterfaceType.AfterExecute:
                        searchTypeList.Add(typeof(IMrpExecute));
                        break;

                    case InterfaceType.ChooseResult:
                        searchTypeList.Add(typeof(IMrpChooseResult));
                        break;

                    case InterfaceType.UpdateData:
                        searchTypeList.Add(typeof(IMrpUpdating));
                        break;

                    case InterfaceType.TrimOutput:
                        searchTypeList.Add(typeof(IMrpOutput));
                        break;
                }
            }
            List<string> defaultAssemblyName = new List<string>() { "CYVIVO", "CYVIVO.Rbac", "CYVIVO.Common" };
            foreach (var moduleAssembly in AppRuntime.GetAllModules())
            {
                if (defaultAssemblyName.Contains(moduleAssembly.Assembly.GetName().Name))
                    continue;

                if (moduleAssembly.Assembly == typeof(MonitorPointAttribute).Assembly || moduleAssembly.Assembly.GetReferencedAssemblies().Any(p => p.Name.Contains("CYVIVO.APS.Common")))
                {
                    foreach (Type t in moduleAssembly.Assembly.GetTypes())
                    {
                        // The interface test only picks candidates. A class found through
                        // IMrpExecute still has to name a requested MonitorType in its attribute.
                        if (t.GetInterfaces().Intersect(searchTypeList).Any())
                        {
                            List<Attribute> attribs = t.GetCustomAttributes().ToList();
                            var attrib = attribs.OfType<MonitorPointAttribute>().FirstOrDefault();
                            // ProjectType is a flag set, and any shared bit passes. With the
                            // default attribute value 17 (ShortKiiting 1 | LongKitting 16) and
                            // projectType 1, 17 & 1 = 1, so it passes. With an attribute of 16
                            // only and projectType 1, 16 & 1 = 0, so it is skipped.
                            if (attrib != null &&
                                (attrib.ProjectType & projectType) > 0 &&
                                monitorTypes.Contains(attrib.MonitorType))
                                resultList.Add(Tuple.Create(attrib.Caption, attrib.Description, attrib.MonitorType, t));
                        }
                    }
                }
            }

            // The list is not sorted. Entries follow the order of the modules and of the types
            // within each assembly.
            return resultList;
        }

        /// <summary>
        /// 获取所有监视点
        /// </summary>
        /// <returns>
        /// Item1:Caption
        /// Item2:Description
        /// Item3:Type
        /// </returns>
        public static List<Tuple<string, string, Type>> GetMonitorPointList2()
        {
            List<Tuple<string, string, Type>> resultList = new List<Tuple<string, string, Type>>();
            var searchTypeList = new List<Type>();

            // Only IMrpExecute classes are searched, whatever their MonitorType or ProjectType.
            searchTypeList.Add(typeof(IMrpExecute));
            List<string> defaultAssemblyName = new List<string>() { "CYVIVO", "CYVIVO.Rbac", "CYVIVO.Common" };
            foreach (var moduleAssembly in AppRuntime.GetAllModules())
            {
                if (defaultAssemblyName.Contains(moduleAssembly.Assembly.GetName().Name))
                    continue;

                if (moduleAssembly.Assembly == typeof(MonitorPointAttribute).Assembly || moduleAssembly.Assembly.GetReferencedAssemblies().Any(p => p.Name.Contains("CYVIVO.APS.Common")))
                {
                    foreach (Type t in moduleAssembly.Assembly.GetTypes())
                    {
                        if (t.GetInterfaces().Intersect(searchTypeList).Any())
                        {
                            List<Attribute> attribs = t.GetCustomAttributes().ToList();
                            var attrib = attribs.OfType<MonitorPointAttribute>().FirstOrDefault();
                            // The only test is that the attribute is present, so no project type
                            // or monitor type filter applies here.
                            if (attrib != null)
                                resultList.Add(Tuple.Create(attrib.Caption, attrib.Description, t));
                        }
                    }
                }
            }
            return resultList;
        }

        public static List<MrpAssignAttributeInfo> GetMrpAssignProjectInfoList(ExpressionConfig expressionConfig, int typeid)
        {
            List<MrpAssignAttributeInfo> attrs = new List<MrpAssignAttributeInfo>();
            var entity = typeof(object);
            // typeid 1 or 2 selects DemandDetailInfo and 3 or 4 selects SupplyInfo. Any other
            // value leaves entity as typeof(object), which is passed on unchanged.
            switch (typeid)
            {
                case 1:
                case 2:
                    entity = typeof(DemandDetailInfo);
                    break;

                case 3:
                case 4:
                    entity = typeof(SupplyInfo);
                    break;
            }
            // Only Condition and Selector add rows. Any other ExpressionConfig value returns an
            // empty list.
            switch (expressionConfig)
            {
                case ExpressionConfig.Condition:
                    var attributeWhere = APS.Common.Expressions.ExpressionAttribute.GetExpressionProperty(entity, APS.Common.Expressions.ExpressionConfig.Condition);
                    foreach (var item in attributeWhere)
                    {
                        // Item1 of each tuple is not used. Item4 is a Type and is stored by its
                        // assembly-qualified name.
                        MrpAssignAttributeInfo info1 = new MrpAssignAttributeInfo
                        {
                            Key = item.Item2,
                            Value = item.Item3,
                            Type = item.Item4.AssemblyQualifiedName
                        };
                        attrs.Add(info1);
                    }
                    break;

                case ExpressionConfig.Selector:
                    var attributeSort = APS.Common.Expressions.ExpressionAttribute.GetExpressionProperty(entity, APS.Common.Expressions.ExpressionConfig.Selector);
                    foreach (var item in attributeSort)
                    {
                        MrpAssignAttributeInfo info2 = new MrpAssignAttributeInfo
                        {
                            Key = item.Item2,
                            Value = item.Item3,
                            Type = item.Item4.AssemblyQualifiedName
                        };
                        attrs.Add(info2);
                    }
                    break;
            }
            return attrs;
        }

        /// <summary>
        /// Leaving out projectType marks the point for both short and long kitting projects, so it
        /// matches either flag in GetMonitorPointList.
        /// </summary>
        public MonitorPointAttribute(string caption, string description, InterfaceType monitorType, KittingProjectType projectType = KittingProjectType.LongKitting | KittingProjectType.ShortKiiting)
        {
            this.Caption = caption;
            this.Description = description;
            this.MonitorType = monitorType;
            this.ProjectType = projectType;
        }

        public string Caption { get; set; }
        public string Description { get; set; }
        public InterfaceType MonitorType { get; set; }
        /// <summary>
        /// Combined with the projectType argument by bitwise AND in GetMonitorPointList, where any
        /// shared bit counts as a match.
        /// </summary>
        public KittingProjectType ProjectType { get; set; }
    }
}
