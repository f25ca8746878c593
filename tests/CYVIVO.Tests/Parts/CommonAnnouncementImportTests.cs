/*
 * Covers several parts of the common module: announcements with no recipients and their search
 * through AnnouncementController, employee email validation, and resaving an organization level.
 * It also checks import date-time validation and two ExcelHelper paths, using NPOI workbooks built
 * in memory. The constructor migrates the announcement, recipient, employee and organization-level
 * tables and sets a fixed principal for every test. Codes and subjects carry a random tag, so rows
 * from other runs do not match the searches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CYVIVO.Common.Announcements;
using CYVIVO.Common.Employees;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Common.Organizations;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 072 的公共部件：没有接收人的新公告对所有人可见、按主题和内容查询只出现一次；员工邮箱的校验；
    /// 已保存的组织层级再次保存；导入校验下午的时间；Excel 读取表头不在第一行且含数字的表、导出第一个主数据没有明细的主从数据
    /// </summary>
    [Collection("DataTests")]
    public class CommonAnnouncementImportTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public CommonAnnouncementImportTests()
        {
            PartTables.Migrate(typeof(Announcement), typeof(EmployeeInAnnouncement), typeof(EmployeeGroupInAnnouncement),
                typeof(Employee), typeof(OrganizationLevel));
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        [Fact]
        public void A_new_announcement_without_recipients_is_public_and_a_search_by_subject_and_content_finds_it_once()
        {
            // Effective and valid from yesterday to tomorrow, with no recipient lists added.
            var announcement = new Announcement
            {
                Subject = "S" + _tag,
                Content = "C" + _tag,
                State = State.Effective,
                PublishDate = DateTime.Today,
                BeginDate = DateTime.Today.AddDays(-1),
                EndDate = DateTime.Today.AddDays(1)
            };
            RF.Save(announcement);
            var controller = AppRuntime.Service.Resolve<AnnouncementController>();

            // The test never assigns IsPublic, so true here must come from saving an announcement
            // that has no recipients.
            Assert.True(RF.GetById<Announcement>(announcement.Id).IsPublic);
            Assert.Contains(controller.GetList(), p => p.Id == announcement.Id);
            var found = controller.GetAnnouncementCriteria(new UserAnnouncementCriteria { Subject = "S" + _tag, Content = "C" + _tag });
            // Matching both subject and content must return this announcement exactly once.
            Assert.Equal(new[] { announcement.Id }, found.Select(p => p.Id));
        }

        [Fact]
        public void An_employee_email_with_a_dot_before_the_at_sign_is_accepted()
        {
            var employee = new Employee { Code = "E" + _tag, Name = "E" + _tag, Email = "zhang.san@example.com" };
            var malformed = new Employee { Code = "F" + _tag, Name = "F" + _tag, Email = "zhang.san" };

            // Validate returns broken rules; the dotted address must raise no email-format rule,
            // and the address without an @ must raise it.
            Assert.DoesNotContain(employee.Validate(), b => b.Description == "员工邮箱格式不正确");
            Assert.Contains(malformed.Validate(), b => b.Description == "员工邮箱格式不正确");
        }

        [Fact]
        public void A_saved_organization_level_can_be_saved_again_under_its_own_name()
        {
            var level = new OrganizationLevel { Code = "L" + _tag, Name = "L" + _tag, Type = OrganizationType.Group };
            RF.Save(level);

            // The code of an already saved level is changed and saved again, which must succeed
            // and be read back.
            level.Code = "K" + _tag;
            RF.Save(level);

            Assert.Equal("K" + _tag, RF.GetById<OrganizationLevel>(level.Id).Code);
        }

        [Fact]
        public void An_imported_date_time_in_the_afternoon_passes_validation()
        {
            // 14:30 is an afternoon time; if validation fails, the tip is shown as the assertion
            // message.
            Assert.True(BaseTypeValid.ValidDateTime("2024-05-01 14:30:00", out var tip, null), tip);
        }

        [Fact]
        public void A_sheet_whose_header_starts_below_an_empty_row_and_holds_a_year_is_read()
        {
            var book = new XSSFWorkbook();
            var sheet = book.CreateSheet("S");
            // Row index 1 is the second row, leaving row 0 empty above the header; the numeric
            // header cell 2024 must come back as the text column name "2024".
            var header = sheet.CreateRow(1);
            header.CreateCell(0).SetCellValue("名称");
            header.CreateCell(1).SetCellValue(2024);
            var row = sheet.CreateRow(2);
            row.CreateCell(0).SetCellValue("A");
            // The data cell 5 is numeric but is expected back as the string "5".
            row.CreateCell(1).SetCellValue(5);
            var bytes = new MemoryStream();
            book.Write(bytes);

            var table = ExcelHelper.ExcelToDataTable(new MemoryStream(bytes.ToArray()), "S", true);

            Assert.Equal(new[] { "名称", "2024" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "A", "5" }, table.Rows.Cast<DataRow>().Single().ItemArray);
        }

        [Fact]
        public void Master_detail_data_whose_first_master_has_no_details_exports_every_column_in_line_with_its_values()
        {
            var masters = new DataTable();
            masters.Columns.Add("Id");
            masters.Columns.Add("No");
            var details = new DataTable();
            details.Columns.Add("Id");
            details.Columns.Add("Qty");
            // The first master, M1, has no details; the second has one.
            var data = new Dictionary<DataRow, DataRow[]>
            {
                [masters.Rows.Add("1", "M1")] = new DataRow[0],
                [masters.Rows.Add("2", "M2")] = new[] { details.Rows.Add("21", "7") },
            };

            var bytes = ExcelHelper.MasterSlaveDataToMultipleColumnExcel(ExcelType.XLSX, data, "S");

            var sheet = new XSSFWorkbook(new MemoryStream(bytes)).GetSheetAt(0);
            // Master columns must be followed by detail columns even though the first master has
            // none, and row 1 must hold M2 with its detail values under the detail headers.
            Assert.Equal(new[] { "Id", "No", "Id", "Qty" }, sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
            Assert.Equal(new[] { "2", "M2", "21", "7" }, sheet.GetRow(1).Cells.Select(c => c.StringCellValue));
        }
    }
}
