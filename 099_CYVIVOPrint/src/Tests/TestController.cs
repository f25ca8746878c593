/*
 * Builds a one-record test print job: it creates the template's printable type by name, takes the
 * first record from that type's entity repository, and passes the record, template and config to
 * PrintController to generate the task. Each failure point raises a ValidationException instead of
 * producing an empty job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Print.Tests
{
    /// <summary>
    /// 测试打印：用模板的打印类型的第一条数据生成打印任务，发给打印配置的工位，用于检查模板与打印机
    /// </summary>
    public class TestController : DomainController
    {
        /// <summary>
        /// 添加测试任务
        /// </summary>
        /// <param name="name">任务名称</param>
        /// <param name="template">打印模板（EntityType 为打印类型 IPrintable）</param>
        /// <param name="config">打印配置（工位的 IP 与打印机）</param>
        public virtual void CreateTask(string name, PrintTemplate template, PrintConfig config)
        {
            Check.NotNull(template, nameof(template));
            // A null EntityType is passed as an empty string because Type.GetType rejects null. A
            // type that does not implement IPrintable makes the as-cast yield null.
            var printable = Type.GetType(template.EntityType ?? string.Empty) is Type printableType
                ? Activator.CreateInstance(printableType) as IPrintable
                : null;
            if (printable == null)
                throw new ValidationException("模板{0}的打印类型{1}不存在".L10nFormat(template.FileName, template.EntityType));

            // PagingInfo(1, 1) requests the first page with one row, so at most one record is
            // read. OfType<Entity> drops anything that isn't an Entity.
            var data = RepositoryFactory.Find(printable.EntityType).GetAll(new PagingInfo(1, 1)).OfType<Entity>().FirstOrDefault();
            if (data == null)
                throw new ValidationException("{0}没有可以打印的数据".L10nFormat(printable.Name));

            // The generated task carries exactly one record in Datas.
            Resolve<PrintController>().GeneratePrintTask(new TaskParameter
            {
                Name = name,
                DataType = printable.EntityType,
                Datas = new List<Entity> { data },
                Config = config,
                Template = template
            });
        }
    }
}
