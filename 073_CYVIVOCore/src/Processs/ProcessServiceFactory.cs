/*
 * Wraps a process code and maps an organisation-level process id to the master process with that
 * code.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Core.Processs
{
    /// <summary>
    /// 工序服务工厂：按工序编码取工序服务
    /// </summary>
    public static class ProcessServiceFactory
    {
        public static ProcessService GetService(string processCode)
        {
            return new ProcessService(processCode);
        }
    }

    /// <summary>
    /// 某一工序编码的工序服务
    /// </summary>
    public class ProcessService
    {
        public ProcessService(string processCode) { ProcessCode = processCode; }

        /// <summary>
        /// 工序编码
        /// </summary>
        public string ProcessCode { get; private set; }

        /// <summary>
        /// 组织工序Id 转主数据工序Id：同编码工序中最早建立的一条；找不到编码时原样返回
        /// </summary>
        public double GetMasterProcessId(double orgProcessId)
        {
            // An empty or null code skips the query and returns the given id.
            if (string.IsNullOrEmpty(ProcessCode)) return orgProcessId;
            var code = ProcessCode;
            // The lowest Id wins: with processes 9 and 5 sharing the code, 5 is returned; with no
            // match, the input id comes back.
            var master = RepositoryFactory.Query<Process>().Where(p => p.Code == code).OrderBy(p => p.Id).FirstOrDefault();
            return master?.Id ?? orgProcessId;
        }
    }
}
