/*
 * Holds one IReport per concrete report type in a static dictionary and finds reports by Name or
 * by Extension. Register keeps the first report of each type and ignores any later ones, while
 * lookups throw a ValidationException when no report matches. Lists of bill and label reports come
 * from an IWpfPrinterReport resolved from AppRuntime.Service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Common.Prints
{
    public class ReportFactory
    {
        /// <summary>
        /// The container is static, so this instance and any other ReportFactory share the same
        /// registrations.
        /// </summary>
        public static ReportFactory Current = new ReportFactory();
        static Dictionary<Type, IReport> container = new Dictionary<Type, IReport>();

        public IEnumerable<IReport> Reports => container.Values;

        /// <summary>
        /// 注册一个报表模板
        /// </summary>
        /// <param name="report"></param>
        public virtual void Register(IReport report)
        {
            if (report == null) throw new ArgumentNullException("report");

            var type = report.GetType();

            // If a report of the same type is already registered, that first instance is kept and
            // the new one is ignored without an error.
            if (!container.ContainsKey(type))
                container.Add(type, report);
        }

        /// <summary>
        /// 通过名称获取报表模板
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual IReport GetReport(string name)
        {
            // Names are compared exactly and case-sensitively, while extensions are compared
            // ignoring case.
            var report = container.Values.FirstOrDefault(p => p.Name == name);

            return GetReport(report);
        }

        public virtual IReport GetReportByExtension(string extension)
        {
            var report = container.Values.FirstOrDefault(p => p.Extension.EqualsIgnoreCase(extension));

            return GetReport(report);
        }

        IReport GetReport(IReport report)
        {
            if (report == null) throw new ValidationException("未找到对应的报表".L10N());

            return report;
        }

        public virtual Dictionary<string, string> GetAllReport()
        {
            // The name serves as both key and value, so two reports with the same Name make
            // ToDictionary throw.
            return Reports.ToDictionary(p => p.Name, p => p.Name);
        }

        public virtual Dictionary<string, string> GetAllBillReport()
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<IWpfPrinterReport>().GetAllBillReport();
        }

        public virtual Dictionary<string, string> GetAllLabelReport()
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<IWpfPrinterReport>().GetAllLabelReport();
        }
    }
}
