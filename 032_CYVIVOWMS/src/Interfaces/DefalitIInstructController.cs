/*
 * Implements the instruction interface with inert defaults: cancelling does nothing, the status
 * check always passes, and both id lookups return new empty lists, so callers never see pending
 * instructions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using CYVIVO.Domain;
using CYVIVO.Util;
using CYVIVO.Warehouses;
using Task = System.Threading.Tasks.Task;
using TaskInstructData = CYVIVO.WCS.Commom.Datas.TaskInstructData;

namespace CYVIVO.WMS.Interfaces
{
    partial class DefalitIInstructController : IInstruct
    {


        public void CancelInstruct(double? warehouseId, List<string> lpns)
        {

        }

        public bool CheckWmsInstructStatus(string lpn)
        {
            return true;
        }

        public List<double> GetNotCancelAssignIdList(List<double> dBillIdList, List<double> dBillDtlIdList)
        {
            return new List<double>();
        }

        /// <summary>
        /// Virtual, so a subclass can supply a real lookup; isTaskSourceId is ignored here.
        /// </summary>
        public virtual List<double> GetDtidOneInstruct(List<double> dIdList, bool isTaskSourceId = false)
        {
            return new List<double>();
        }

    }
}
