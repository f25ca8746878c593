/*
 * Writes every trace record that belongs to one TraceMainData out as a text file. Candidate types
 * are the entity classes in this assembly that declare a BillPrintableAttribute and have a
 * TraceMainDataId property. ArchivalFiles queries each type for the given id and renders each
 * record through ConvertRecord with the attribute's printable class. It stores the UTF-8 bytes
 * through AttachmentController under DataTrace/<trace code>. The list of types is cached in a
 * static field shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.DataTrace.TraceMainDatas
{
    /// <summary>
    /// 追溯主数据打印控制器：追溯记录留档
    /// </summary>
    public class TraceMainDataPrintController : DomainController
    {
        /// <summary>
        /// 追溯记录的目录
        /// </summary>
        public const string ArchivalRoot = "DataTrace";

        /// <summary>
        /// Filled on the first GetTraceRecordTypes call and never refreshed. Two first calls
        /// running at once may both scan the assembly; both produce the same list.
        /// </summary>
        private static List<Type> _recordTypes;

        /// <summary>
        /// 归档：把追溯主数据下每条追溯记录按其打印类的数据集（主表字段、明细行）写成文件，存到 DataTrace/追溯编码 目录
        /// </summary>
        /// <param name="traceMainDataId">追溯主数据Id</param>
        public virtual void ArchivalFiles(double traceMainDataId)
        {
            var mainData = RF.GetById<TraceMainData>(traceMainDataId);
            if (mainData == null) return;

            // For example, No "T001" gives the folder DataTrace/T001, while an empty No on a
            // record with Id 42 gives DataTrace/42.
            var filePath = ArchivalRoot + "/" + (string.IsNullOrEmpty(mainData.No) ? mainData.Id.ToString() : mainData.No);
            var attachmentController = AppRuntime.Service.Resolve<AttachmentController>();
            foreach (var type in GetTraceRecordTypes())
            {
                var traceIdProperty = ManagedPropertyRepository.Find(type, "TraceMainDataId");
                var criteria = new CommonQueryCriteria();
                criteria.Add(new PropertyMatch(traceIdProperty, traceMainDataId));
                var records = RF.Find(type).GetBy(criteria);
                if (records.Count == 0) continue;

                // One printable instance is created per record type and reused for every record of
                // that type.
                var printable = (IBillPrintable)Activator.CreateInstance(type.GetCustomAttribute<BillPrintableAttribute>().PrintableType);
                foreach (var record in records.Cast<Entity>())
                {
                    var content = Encoding.UTF8.GetBytes(ConvertRecord(printable, record));
                    // A record of type X with Id 7 is saved as X_7.txt, so names stay distinct
                    // within one trace folder.
                    var fileName = type.Name + "_" + record.Id + ".txt";
                    attachmentController.FileStorage(fileName, content, filePath);
                }
            }
        }

        /// <summary>
        /// 一条追溯记录的打印数据：名称行，主表字段行与值行，每个明细列表的字段行与各明细值行
        /// </summary>
        protected virtual string ConvertRecord(IBillPrintable printable, Entity record)
        {
            var separator = printable.Separator.ToString();
            var sb = new StringBuilder();
            sb.AppendLine(printable.Name);
            sb.AppendLine(string.Join(separator, printable.GetPropertys(record.GetType())));
            sb.AppendLine(printable.ConverterData(record));
            foreach (var listName in printable.GetListPropertys(record.GetType()))
            {
                var listProperty = ManagedPropertyRepository.Find(record.GetType(), listName);
                // A list name with no managed property, or whose value is not enumerable, yields
                // null and is skipped just like an empty list.
                var children = (listProperty == null ? null : record.GetProperty(listProperty) as IEnumerable)?.Cast<object>().ToList();
                if (children == null || children.Count == 0) continue;
                sb.AppendLine();
                sb.AppendLine(listName);
                // The column header for a child list comes from the first child's runtime type,
                // and every child row is written under it.
                sb.AppendLine(string.Join(separator, printable.GetPropertys(children[0].GetType())));
                foreach (var child in children)
                {
                    sb.AppendLine(printable.ConverterData(child));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 带追溯主数据Id、并声明了单据打印类的实体类型（各追溯记录）
        /// </summary>
        protected virtual IEnumerable<Type> GetTraceRecordTypes()
        {
            return _recordTypes ?? (_recordTypes = typeof(TraceMainData).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(Entity).IsAssignableFrom(t)
                    && t.GetCustomAttribute<BillPrintableAttribute>() != null
                    && ManagedPropertyRepository.Find(t, "TraceMainDataId") != null)
                .ToList());
        }
    }
}
