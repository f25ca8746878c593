/*
 * Saves a print template, links it to a generated process id for the weigh-label print type, and
 * reads it back through ProcessController both as the process template row and as the template
 * itself. Another print type with no link must give null. The test swaps AppRuntime.Config for an
 * in-memory configuration and restores it in a finally block.
 */
using System;
using Microsoft.Extensions.Configuration;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Processs.Enums;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 016 工序的打印模板（桌面端 030 生产通知单、称重按工序打印标签时调用）
    /// </summary>
    [Collection("DataTests")]
    public class ProcessPrintTemplateTests
    {
        public ProcessPrintTemplateTests()
        {
            PartTables.Migrate(typeof(ProcessPrintTemplate), typeof(PrintTemplate));
        }

        [Fact]
        public void The_template_of_a_print_type_is_the_one_configured_on_the_process()
        {
            var oldConfig = AppRuntime.Config;
            // Only "path.attachment" is set, pointing at a folder under the temp path, so saving
            // template content has a place to write attachments.
            AppRuntime.Config = new CYVIVO.Configuration.AppConfig(new ConfigurationBuilder().AddInMemoryCollection(
                new System.Collections.Generic.Dictionary<string, string> { ["path.attachment"] = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cyvivo-tests-attachments") }).Build());
            try
            {
                // A positive, nonzero id drawn from a fresh GUID, unlikely to match any process
                // already linked to templates.
                var processId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
                var template = new PrintTemplate { FileName = "weigh.mrt", EntityType = "ItemLabel", Content = System.Text.Encoding.UTF8.GetBytes("<StiSerializer />") };
                RF.Save(template);
                RF.Save(new ProcessPrintTemplate { ProcessId = processId, ProcessPrintType = ProcessPrintTypeEnum.WeighLabel, PrintTemplateId = template.Id });
                var ctl = AppRuntime.Service.Resolve<ProcessController>();

                Assert.Equal("weigh.mrt", ctl.GetProcessPrintTemplate(processId, ProcessPrintTypeEnum.WeighLabel).PrintTemplate.FileName);
                Assert.Equal(template.Id, ctl.GetPrintTemplate(processId, ProcessPrintTypeEnum.WeighLabel).Id);
                // SmallLabel was never linked to this process, so no template is returned.
                Assert.Null(ctl.GetPrintTemplate(processId, ProcessPrintTypeEnum.SmallLabel));
            }
            finally
            {
                // Restored in finally, so later tests get the original configuration even when an
                // assertion throws.
                AppRuntime.Config = oldConfig;
            }
        }
    }
}
