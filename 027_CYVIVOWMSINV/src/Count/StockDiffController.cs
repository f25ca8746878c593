using CYVIVO.Common.Attachments;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using System.Linq;

namespace CYVIVO.WMS.INV.Count
{
    public class StockDiffController : DomainController
    {
        public virtual EntityList<StockDiffDetail> GetStockDiffDetails(double stockDiffId)
        {
            // View properties are eager-loaded so the details come back with their display values
            // in the same call.
            return this.Query<StockDiffDetail>().Where(p => p.StockDiffId == stockDiffId).ToList<StockDiffDetail>(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 定稿推送至OA附件
        /// </summary>
        /// <param name="attachment"></param>
        /// <returns></returns>
        public virtual string StockDiffSendOA(Attachment attachment, StockDiff stockDiff)
        {
            // Only the database update is inside this transaction. The HTTP send is not undone if
            // the scope is not completed.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                //获取创建人
                Employee employee = RF.GetById<Employee>(AppRuntime.IdentityId, null);
                // The creator name sent to the office approval system is taken from the signed-in
                // employee.
                string creator = employee.Name;
                //存储参数
                string single_file1_title = "SMOM推送流程{0}".L10nFormat(attachment.FileName);
                //拼接请求参数
                string requestParameter = "?creator=" + creator +
                    "&single_line_input=" + single_file1_title;
                // The file is sent with the record number and its raw content. The response text
                // is returned to the caller unchanged.
                string responseMessage = AppRuntime.Service.Resolve<IErpUpload>().HttpSendOA(requestParameter, stockDiff.No, attachment.Content, attachment.FileName);

                // This runs only after the send call returns without throwing, so a failed send
                // leaves the state unchanged.
                DB.Update<StockDiff>().Set(p => p.StockDiffState, StockDiffState.Upload).Set(p => p.UploadDate, DateTime.Now)
                    .Where(p => p.Id == stockDiff.Id).Execute();

                // Without Complete the update is rolled back when the scope is disposed.
                scope.Complete();
                return responseMessage;
            }
        }
    }
}
