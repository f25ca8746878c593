/*
 * Tests for outgoing-quality bills. They cover submitting an outbound bill, building check items
 * for a customer bill, changing the customer of an out-of-box inspection bill and querying
 * shipping inspection bills. Before each test the constructor migrates the tables these
 * controllers and item saves touch. Each test tags its codes with part of a new GUID, saves its
 * setup rows, calls one controller method resolved from AppRuntime.Service, and reads the result
 * back from the database.
 */
using System;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.OQC.CustomerBills;
using CYVIVO.OQC.OutboundBills;
using CYVIVO.OQC.OobInspBills;
using CYVIVO.OQC.ShippingInspBills;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.Standards;
using CheckTag = CYVIVO.Defects.InspectionItems.CheckTag;
using InspectionType = CYVIVO.Core.Inspections.InspectionType;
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
            // xUnit creates a new instance for each test, so this runs before every test. The list
            // must include each table written while the rows below are saved, including tables
            // written by other parts when an item is saved.
            PartTables.Migrate(typeof(OutboundBill), typeof(OutboundBillDetail),
                typeof(CustomerBill), typeof(CustomerBillDetail), typeof(CustomerCheckVal), typeof(CustomerCheckItem), typeof(CustomerBillVn),
                typeof(OobInspBill), typeof(OobInspBillDetail), typeof(OobInspVal), typeof(ShippingInspBill), typeof(CYVIVO.QMS.InspectionGroups.InspectGroupUser), typeof(Customer),
                typeof(ItemCategoryRelation), typeof(ItemCategory), typeof(SamplingStep), typeof(ItemInspectionStandard), typeof(ItemInspectionStandardDetail),
                typeof(CategoryInspectionStandard), typeof(CategoryInspectionDetail), typeof(CYVIVO.Common.Configs.ConfigDetail), typeof(CYVIVO.QMS.StageRecords.CurrentStageRecord),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
        }

        /// <summary>
        /// The given number becomes both the unit code and the item code, so callers must pass a
        /// unique one.
        /// </summary>
        static Item NewItem(string no)
        {
            var unit = new Unit { Code = no, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = no, Name = "草坪" + no, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        [Fact]
        public void Submitting_a_bill_waiting_for_extra_draw_stores_it_as_inspected()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The case under test is detention inspection with the WaitExtraDraw type. One detail
            // with a tagged roll number is saved with the bill.
            var bill = new OutboundBill { OutboundNo = "OB-" + tag, OutboundBillInspectionType = OutboundBillInspectionType.Detention, OutboundBillType = OutboundBillType.WaitExtraDraw };
            bill.OutboundBillDetailList.Add(new OutboundBillDetail { RollNumber = "R-" + tag });
            RF.Save(bill);

            // Submitting must leave the stored status as inspected, and the read-back from the
            // database checks this.
            AppRuntime.Service.Resolve<OutboundBillController>().SumbitEntity(bill);

            Assert.Equal(InspectionStatus.已检验, RF.GetById<OutboundBill>(bill.Id).InspectionStatus);
        }

        [Fact]
        public void Check_items_are_built_for_a_customer_bill_whose_model_matches_no_item()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The check item is added only when it is missing, so repeated runs share one row. Its
            // Index is taken from a GUID hash and falls between 2 and 100000001.
            if (!RF.GetAll<CustomerCheckItem>().Any(p => p.CheckItem == "草高"))
                RF.Save(new CustomerCheckItem { Index = Math.Abs(Guid.NewGuid().GetHashCode()) % 100000000 + 2, CheckItem = "草高" });
            // The model number is tagged and prefixed NO-ITEM so that it matches no item. The
            // check items must still be built.
            var bill = new CustomerBill { ModelNo = "NO-ITEM-" + tag, InspectionStatus = InspectionStatus.Pending };
            RF.Save(bill);

            AppRuntime.Service.Resolve<CustomerBillController>().CreateCustomerCheckItem(bill);

            // Reading the bill back by id makes the details come from the database rather than
            // from the in-memory bill.
            var details = RF.GetById<CustomerBill>(bill.Id).CustomerBillDetailList;
            Assert.Contains(details, d => d.CheckItem == "草高");
        }

        [Fact]
        public void Changing_the_customer_of_an_outgoing_bill_saves_the_new_customer()
        {
            var no = "OC-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var item = NewItem(no);
            var category = new ItemCategory { Code = no, Name = "草坪" };
            RF.Save(category);
            // The quality-type relation puts the item into the new category.
            RF.Save(new ItemCategoryRelation { ItemId = item.Id, ItemCategoryId = category.Id, Type = CategoryType.Quality });
            var step = new SamplingStep { Code = no, Description = "固定抽样" + no, SamplingMethod = SamplingMethod.Fixed, SampleQty = 1 };
            RF.Save(step);
            var customer = new Customer { Code = no, Name = "客户" + no };
            RF.Save(customer);
            // A shipping-inspection standard for the item, enabled since yesterday, with one
            // qualitative detail that uses the fixed sampling step. This gives the item an active
            // standard when the bill is handled.
            var standard = new ItemInspectionStandard { Name = no, Version = "1.0", ItemId = item.Id, InspectionType = InspectionType.ShippingInsp, State = State.Enable, EffectiveStartTime = DateTime.Today.AddDays(-1) };
            standard.ItemDetailList.Add(new ItemInspectionStandardDetail { Name = "外观", CheckTag = CheckTag.Qualitative, IsSuitable = true, InspectionModeId = 1, SamplingStepId = step.Id, EffectiveStartTime = DateTime.Today.AddDays(-1) });
            RF.Save(standard);
            var bill = new OobInspBill { No = no, ShippingNo = no, WarehouseId = 1, ItemId = item.Id, Qty = 10, InspectionModeId = 1, InspectionStatus = InspectionStatus.NotExamined };
            RF.Save(bill);

            // Only the customer is changed on the in-memory bill before ChangeCustomer persists
            // it.
            bill.CustomerId = customer.Id;
            AppRuntime.Service.Resolve<OobInspBillController>().ChangeCustomer(bill);

            Assert.Equal(customer.Id, RF.GetById<OobInspBill>(bill.Id).CustomerId);
        }

        [Fact]
        public void A_fresh_shipping_bill_query_finds_a_bill_created_yesterday()
        {
            var no = "SQ-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var item = NewItem(no);
            var wo = new CYVIVO.QMS.WorkOrders.WorkOrder { No = no, ProductId = item.Id, State = CYVIVO.Core.WorkOrders.WorkOrderState.Producting, PlanQty = 10 };
            RF.Save(wo);
            // The bill was created yesterday at 09:00 and produced two days ago, and the query
            // must still include it.
            var bill = new ShippingInspBill { No = no, ItemId = item.Id, Qty = 10, WorkOrderId = wo.Id, EnterpriseId = 1, FactoryId = 1, ResourceId = 1, InspectionModeId = 1, InspectionStatus = InspectionStatus.WaitInspection,
                ProductDate = DateTime.Today.AddDays(-2), CreateDate = DateTime.Today.AddDays(-1).AddHours(9) };
            RF.Save(bill);

            var criteria = new ShippingInspBillCriteria { No = no };
            // The criteria's own paging info is passed as the second argument.
            var found = AppRuntime.Service.Resolve<ShippingInspBillController>().GetShippingInspBills(criteria, criteria.PagingInfo);

            Assert.Contains(found, b => b.Id == bill.Id);
        }
    }
}
