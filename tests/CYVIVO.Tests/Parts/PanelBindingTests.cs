/*
 * Checks panel binding. A scan list that repeats one serial binds two distinct serials to the
 * panel for work order 7. Binding an already-bound serial to another panel is refused with a
 * validation error.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.PanelBindings;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 拼板绑定（桌面端 030 拼板绑定采集调用）
    /// </summary>
    [Collection("DataTests")]
    public class PanelBindingTests
    {
        public PanelBindingTests()
        {
            PartTables.Migrate(typeof(PanelAndBarcode));
        }

        [Fact]
        public void Scanned_serials_are_bound_to_the_panel_once()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var panel = "P" + tag;
            var ctl = AppRuntime.Service.Resolve<PanelBindingController>();

            // Three scanned entries with serial "A" repeated should give two saved bindings.
            var saved = ctl.BindPanelBarcodes(panel, 7, new List<string> { "A" + tag, "B" + tag, "A" + tag });

            Assert.Equal(2, saved.Count);
            Assert.Equal(2, RF.Query<PanelAndBarcode>().Where(p => p.PanelCode == panel && p.WorkOrderId == 7).ToList().Count);
            Assert.Throws<ValidationException>(() => ctl.BindPanelBarcodes("Q" + tag, 7, new List<string> { "B" + tag }));
        }
    }
}
