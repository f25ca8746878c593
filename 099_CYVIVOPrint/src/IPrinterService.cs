/*
 * Declares the contract between print clients and the print service: registering a machine's
 * printers, fetching, disabling and completing tasks, reading a task's generated content,
 * reprinting from history, paging print logs and creating new tasks.
 */
using System.Collections.Generic;

using CYVIVO.Common.Prints;
using CYVIVO.Domain;

namespace CYVIVO.Print
{
    /// <summary>
    /// 打印服务：打印客户端登记打印机、取打印任务与内容、完成或重印
    /// </summary>
    public interface IPrinterService
    {
        void RegisterConfig(string ip, string address, IList<string> printNames);

        PrintTaskView GetPrintTask(double id);

        PrintTaskView GetPrintTask(string ip);

        void DisableTask(double taskId);

        void CompletePrint(double taskId);

        Dictionary<string, string> GetContent(double taskId);

        void Reprint(double printTaskHistoryId);

        EntityList<PrintLog> GetPrintLogs(double printConfigId, PagingInfo pagingInfo);

        void GeneratePrintTask(TaskParameter parameter);
    }
}
