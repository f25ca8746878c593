/*
 * Turns the entities of a print task into text report content with an IPrintable. The output
 * starts with a header line of property names joined by the printable's separator, followed by one
 * line per entity from ConverterData. It is returned as a single-entry dictionary keyed by the
 * report path. The static, settable Current instance and the virtual method let a subclass replace
 * the generation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;

namespace CYVIVO.Print
{
    /// <summary>
    /// 报表内容生成：把打印任务的实体按打印类的数据集属性与分隔符转换为报表数据内容
    /// </summary>
    public class ReportHelper
    {
        /// <summary>
        /// 当前的报表帮助类
        /// </summary>
        public static ReportHelper Current { get; set; } = new ReportHelper();

        /// <summary>
        /// 生成报表内容
        /// </summary>
        /// <param name="printable">打印类</param>
        /// <param name="designType">设计器类型（模板类型）</param>
        /// <param name="datas">打印的实体</param>
        /// <returns>键值为报表文件路径（设计器类型/打印类名称），值为报表数据内容（首行为属性名，其后每个实体一行）</returns>
        public virtual Dictionary<string, string> GenerateContent(IPrintable printable, string designType, IEnumerable<Entity> datas)
        {
            if (printable == null) throw new ArgumentNullException(nameof(printable));
            // Null datas is treated as empty, so the content is then just the header line.
            var entities = (datas ?? Enumerable.Empty<Entity>()).ToList();
            var separator = printable.Separator.ToString();
            var builder = new StringBuilder();
            // The header and each ConverterData line end with AppendLine's newline. Columns are
            // split only by the printable's separator character.
            builder.AppendLine(string.Join(separator, printable.GetPropertys(printable.EntityType)));
            foreach (var entity in entities)
            {
                builder.AppendLine(printable.ConverterData(entity));
            }
            // Falls back to the entity type's name when Name is null or empty. If the entity type
            // is also null, name is null.
            var name = string.IsNullOrEmpty(printable.Name) ? printable.EntityType?.Name : printable.Name;
            // For example, design type "Fast" with name "Label" gives "Fast/Label". If designType
            // is empty and name is null, the key is null and the dictionary initializer throws.
            var path = string.IsNullOrEmpty(designType) ? name : designType + "/" + name;
            return new Dictionary<string, string> { { path, builder.ToString() } };
        }
    }
}
