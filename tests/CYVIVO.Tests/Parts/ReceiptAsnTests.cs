/*
 * Two data tests on receipt notices: auditing PT notices through AsnController.AuditPtAsn, and how
 * AsnPrintable turns an appointment row into separated printable values. The constructor migrates
 * the four notice tables before every test, because xUnit builds a new instance for each fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 046 的 PT 收货通知单审核：没有收货明细的通知单拒绝审核；有明细的保存状态通知单备货进度改为审核
    /// </summary>
    [Collection("DataTests")]
    public class ReceiptAsnTests
    {
        public ReceiptAsnTests()
        {
            PartTables.Migrate(typeof(Asn), typeof(AsnDetail), typeof(AsnDeliveryDetail), typeof(AsnSchedule));
        }

        [Fact]
        public void Auditing_a_pt_notice_needs_lines_and_moves_it_to_audit()
        {
            // A random suffix keeps notice numbers unique. The empty notice takes the same number
            // with "-E" added.
            var no = "ASN-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var empty = new Asn { No = no + "-E", PrepareState = GoodsPrepareState.Save };
            RF.Save(empty);
            var asn = new Asn { No = no, PrepareState = GoodsPrepareState.Save };
            asn.AsnDetailList.Add(new AsnDetail { LineNo = "1", Lot = no, ExpectQty = 5, ItemPackQty = 1 });
            RF.Save(asn);
            var ctl = AppRuntime.Service.Resolve<AsnController>();

            // The notice without lines must be rejected with a ValidationException, and its stored
            // state must still be Save afterwards.
            Assert.Throws<ValidationException>(() => ctl.AuditPtAsn(new List<double> { empty.Id }));
            Assert.Equal(GoodsPrepareState.Save, RF.GetById<Asn>(empty.Id).PrepareState);

            // The notice with one line passes the audit, and its reloaded PrepareState becomes
            // Audit.
            ctl.AuditPtAsn(new List<double> { asn.Id });
            Assert.Equal(GoodsPrepareState.Audit, RF.GetById<Asn>(asn.Id).PrepareState);
        }

        [Fact]
        public void A_printed_appointment_row_fills_its_warehouse_contact_column()
        {
            var asn = new Asn { No = "PR-" + Guid.NewGuid().ToString("N").Substring(0, 8), PrepareState = GoodsPrepareState.Save };
            asn.AsnScheduleList.Add(new AsnSchedule { WhDeliveryAddress = "Dock 1", WhCompany = "Main", WhContact = "Lee", WhContactNumber = "010-1234567" });
            RF.Save(asn);
            var printable = new AsnPrintable();

            // The property names and the split values line up by position. With the index of
            // "R_WhContact" (3, say), the fourth value must be "Lee". If the name is missing,
            // IndexOf gives -1, ElementAtOrDefault returns null, and the assertion fails instead
            // of throwing.
            var names = printable.GetPropertys(typeof(AsnSchedule)).ToList();
            var values = printable.ConverterData(RF.GetById<Asn>(asn.Id).AsnScheduleList.Single()).Split(printable.Separator);
            Assert.Equal("Lee", values.ElementAtOrDefault(names.IndexOf("R_WhContact")));
        }
    }
}
