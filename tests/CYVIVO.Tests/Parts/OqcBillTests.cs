using System;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.OQC.CustomerBills;
using CYVIVO.OQC.OutboundBills;
using CYVIVO.QMS.Common;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 039 出库检验单提交与客户验货单检验项目生成
    /// </summary>
    [Collection("DataTests")]
    public class OqcBillTests
    {
        public OqcBillTests()
        {
            PartTables.Migrate(typeof(OutboundBill), typeof(OutboundBillDetail),
                typeof(CustomerBill), typeof(CustomerBillDetail), typeof(CustomerCheckVal), typeof(CustomerCheckItem), typeof(CustomerBillVn));
        }

        [Fact]
        public void Submitting_a_bill_waiting_for_extra_draw_stores_it_as_inspected()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var bill = new OutboundBill { OutboundNo = "OB-" + tag, OutboundBillInspectionType = OutboundBillInspectionType.Detention, OutboundBillType = OutboundBillType.WaitExtraDraw };
            bill.OutboundBillDetailList.Add(new OutboundBillDetail { RollNumber = "R-" + tag });
            RF.Save(bill);

            AppRuntime.Service.Resolve<OutboundBillController>().SumbitEntity(bill);

            Assert.Equal(InspectionStatus.已检验, RF.GetById<OutboundBill>(bill.Id).InspectionStatus);
        }

        [Fact]
        public void Check_items_are_built_for_a_customer_bill_whose_model_matches_no_item()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            if (!RF.GetAll<CustomerCheckItem>().Any(p => p.CheckItem == "草高"))
                RF.Save(new CustomerCheckItem { Index = Math.Abs(Guid.NewGuid().GetHashCode()) % 100000000 + 2, CheckItem = "草高" });
            var bill = new CustomerBill { ModelNo = "NO-ITEM-" + tag, InspectionStatus = InspectionStatus.Pending };
            RF.Save(bill);

            AppRuntime.Service.Resolve<CustomerBillController>().CreateCustomerCheckItem(bill);

            var details = RF.GetById<CustomerBill>(bill.Id).CustomerBillDetailList;
            Assert.Contains(details, d => d.CheckItem == "草高");
        }
    }
}
