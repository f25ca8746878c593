/*
 * Checks that the material inspection bill edit validation judges by the stored state. A copy that
 * still says WaitInspection, but carries the id of a bill stored as inspected, must be refused
 * with a message asking for a refresh.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.PQC.MaterialInspBills;
using Xunit;
using InspectionState = CYVIVO.PQC.MaterialInspBills.Enum.InspectionState;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 045 的生产原料检验单修改校验：按数据库中的检验状态判断，客户端的旧副本不能修改已检的单据
    /// </summary>
    [Collection("DataTests")]
    public class MaterialInspBillTests
    {
        public MaterialInspBillTests()
        {
            PartTables.Migrate(typeof(MaterialInspBill));
        }

        [Fact]
        public void A_stale_copy_cannot_modify_a_bill_already_inspected_in_the_database()
        {
            var bill = new MaterialInspBill { No = "MI-" + Guid.NewGuid().ToString("N").Substring(0, 8), InspectionState = InspectionState.Inspectioned };
            RF.Save(bill);
            // Same id and number but an older state. This copy is never saved, so the stored row
            // still says Inspectioned.
            var stale = new MaterialInspBill { Id = bill.Id, No = bill.No, InspectionState = InspectionState.WaitInspection };

            var ctl = AppRuntime.Service.Resolve<MaterialInspBillController>();
            // The validation must throw, and its message must contain the refresh prompt.
            Assert.Contains("请刷新", Assert.Throws<ValidationException>(() => ctl.ValidationMaterialInspBill(new List<MaterialInspBill> { stale })).Message);
        }
    }
}
