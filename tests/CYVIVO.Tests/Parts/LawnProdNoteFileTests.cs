/*
 * Checks which work files a lawn production note gets. The note's contract number leads to a sale
 * order and its customer, and files are matched by that customer and the note's process. Two
 * special files on the same process, one for the contract customer and one for another customer,
 * show that only the first comes back; an id of -1 is refused with ValidationException.
 */
using System;
using System.Linq;
using CYVIVO.Core.Processs;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ESop.ProdNoteFiles;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.SO.SaleOrders;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 草坪生产通知单的作业文件：通用文件与通知单合同客户的专用文件，按通知单工序
    /// </summary>
    [Collection("DataTests")]
    public class LawnProdNoteFileTests
    {
        public LawnProdNoteFileTests()
        {
            PartTables.Migrate(typeof(ProductionNote), typeof(SaleOrder), typeof(Customer), typeof(ProdNoteFile), typeof(ProdNoteFileProcess));
        }

        /// <summary>
        /// A prefix plus eight hex characters of a GUID, keeping codes and names unique across
        /// runs.
        /// </summary>
        private static string NewNo(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void A_notes_files_are_the_special_files_of_its_contract_customer_for_its_process()
        {
            var process = new Process { Code = NewNo("P-"), Name = NewNo("簇绒") };
            RF.Save(process);
            var customer = new Customer { Code = NewNo("C-"), Name = NewNo("客户") };
            var other = new Customer { Code = NewNo("C-"), Name = NewNo("客户") };
            RF.Save(customer);
            RF.Save(other);
            var contractNo = NewNo("SO-");
            // The sale order code equals the note's ContractNo, which is the only link between the
            // note and this customer.
            RF.Save(new SaleOrder { Code = contractNo, CustomerId = customer.Id });
            var note = new ProductionNote { No = NewNo("PN-"), ContractNo = contractNo, ProcessId = process.Id };
            RF.Save(note);
            ProdNoteFile File(Customer c)
            {
                var file = new ProdNoteFile { Code = NewNo("F-"), FileName = NewNo("文件"), ProdNoteFileType = ProdNoteFileType.Special, CustomerId = c.Id };
                file.ProdNoteFileProcessList.Add(new ProdNoteFileProcess { ProcessId = process.Id });
                RF.Save(file);
                return file;
            }
            // Both files are special and share the note's process, so the customer is the only
            // thing that tells them apart.
            var own = File(customer);
            var others = File(other);

            var files = AppRuntime.Service.Resolve<LawnProdNoteController>().GetProdNoteFiles(note.Id, null);
            Assert.Contains(files, f => f.Id == own.Id);
            Assert.DoesNotContain(files, f => f.Id == others.Id);
            // A note id of -1 matches no saved note, and the call must throw instead of returning
            // an empty list.
            Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<LawnProdNoteController>().GetProdNoteFiles(-1, null));
        }
    }
}
