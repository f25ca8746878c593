/*
 * Marks KPI calculation classes with display metadata and finds them by reflection at run time.
 * GetKpiQuotaList walks the modules from AppRuntime.GetAllModules and skips three framework
 * assemblies and any assembly unrelated to the APS common one. For each type that implements the
 * given interface, it reads its KpiQuotaAttribute and, when the KpiType matches, copies the
 * attribute's values into a KpiParamSettingInfo keyed by the type's assembly-qualified name. The
 * collected list is returned sorted by Sequence. Because the attribute is declared with Inherited
 * = false, a subclass of a marked class is listed only if it carries its own attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using CYVIVO;
using CYVIVO.APS.Common.KpiParamSettings.Models;

namespace CYVIVO.APS.Common.KpiParamSettings
{

    /// <summary>
    /// KPI指标特性
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    [ComVisible(false)]
    public sealed class KpiQuotaAttribute : Attribute
    {
        /// <summary>
        /// 初始化KPI指标特性
        /// </summary>
        /// <param name="caption">名称</param>
        /// <param name="category">归类</param>
        /// <param name="description">描述</param>
        /// <param name="sequence">顺序</param>
        /// <param name="isShowPercent">是否显示百分比</param>
        /// <param name="kpiType">Kpi类型</param>
        public KpiQuotaAttribute(string caption, string category, string description, int sequence, bool isShowPercent = false, KpiParamType kpiType = KpiParamType.Scheduling)
        {
            // With the defaults, a class marked with only four arguments has IsShowPercent false
            // and KpiType Scheduling, so GetKpiQuotaList returns it only for a Scheduling request.
            Caption = caption;
            Category = category;
            Description = description;
            Sequence = sequence;
            IsShowPercent = isShowPercent;
            KpiType = kpiType;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 归类
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 顺序
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// 是否显示百分比
        /// </summary>
        public bool IsShowPercent { get; set; }

        /// <summary>
        /// kpi类型
        /// </summary>
        public KpiParamType KpiType { get; set; }

        /// <summary>
        /// 获取kpi指标
        /// </summary>
        public static List<KpiParamSettingInfo> GetKpiQuotaList(Type kpiCalInterface, KpiParamType kpiType)
        {
            List<KpiParamSettingInfo> kpiList = new List<KpiParamSettingInfo>();
            // These names are compared for exact equality with each assembly's simple name, unlike
            // the substring test on referenced assemblies further down.
            List<string> moduleList = new List<string>
            {
                "CYVIVO",
                "CYVIVO.Rbac",
                "CYVIVO.Common",
            };
            foreach (var item in AppRuntime.GetAllModules())
            {
                if (moduleList.Contains(item.Assembly.GetName().Name))
                {
                    continue;
                }
                // Only modules that reference (or hold) the APS common assembly are scanned; the name match
                // is a substring test.
                if (item.Assembly != typeof(KpiQuotaAttribute).Assembly && !item.Assembly.GetReferencedAssemblies().Any(p => p.Name.Contains("CYVIVO.APS.Common")))
                {
                    continue;
                }

                // Nothing here catches exceptions, so if GetTypes fails on one assembly (for
                // example with ReflectionTypeLoadException), the whole lookup fails.
                foreach (var type in item.Assembly.GetTypes())
                {

                    // GetInterfaces also returns interfaces inherited through base types and other
                    // interfaces, so an indirect implementation still matches.
                    if (type.GetInterfaces().Contains(kpiCalInterface))
                    {
                        var attributes = type.GetCustomAttributes().ToList();
                        // The attribute does not allow multiples, so there is at most one. A type
                        // that implements the interface but has no attribute, or has one with
                        // another KpiType, is silently left out.
                        KpiQuotaAttribute quotaAttribute = attributes.OfType<KpiQuotaAttribute>().FirstOrDefault();
                        if (quotaAttribute != null && quotaAttribute.KpiType == kpiType)
                        {
                            var quotaInfo = new KpiParamSettingInfo();
                            // The assembly-qualified name is a form Type.GetType can resolve back
                            // to the class, which makes this string an executable reference to the
                            // calculation type.
                            quotaInfo.KpiExecuteCode = type.AssemblyQualifiedName;
                            quotaInfo.Caption = quotaAttribute.Caption;
                            quotaInfo.Category = quotaAttribute.Category;
                            quotaInfo.Description = quotaAttribute.Description;
                            quotaInfo.Sequence = quotaAttribute.Sequence;
                            quotaInfo.IsShowPercent = quotaAttribute.IsShowPercent;
                            kpiList.Add(quotaInfo);
                        }
                    }
                }
            }

            // OrderBy is stable, so entries with equal Sequence keep their discovery order: module
            // order first, then type order within the assembly.
            kpiList = kpiList.OrderBy(p => p.Sequence).ToList();
            return kpiList;
        }
    }
}
