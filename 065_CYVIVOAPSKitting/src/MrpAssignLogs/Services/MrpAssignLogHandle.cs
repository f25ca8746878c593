/*
 * Records the progress of one MRP run as it happens. CreateAssignLog must be called first: it
 * saves the header and keeps it as the current log, whose Id every later detail references. Each
 * CreateAssignLogDetail call then builds the next numbered detail and pairs it with the previous
 * detail of the same type, which decides whether it is a begin or an end. The detail is saved at
 * once.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.MrpAssignLogs.Services
{
    public class MrpAssignLogHandle
    {
        protected MrpAssignLogService _AssignLogService { get; set; }
        //当前日志
        protected MrpAssignLog _CurrAssignLog { get; set; }
        //日志明细
        protected List<MrpAssignLogDetail> _AssignLogDetailList { get; set; }
        public MrpAssignLogHandle()
        {
            _AssignLogDetailList = new List<MrpAssignLogDetail>();
            _AssignLogService = AppRuntime.Service.Resolve<MrpAssignLogService>();
        }
        /// <summary>
        /// 创建日志
        /// </summary>
        public void CreateAssignLog(MrpAssignLog assignLog)
        {
            _CurrAssignLog = assignLog;
            _AssignLogService.Save(_CurrAssignLog);
        }
        /// <summary>
        /// 创建日志明细
        /// </summary>
        /// <param name="logType">日志类型</param>
        public void CreateAssignLogDetail(MrpAssignLogType logType, string showContent = "")
        {
            var logDetail = new MrpAssignLogDetail();
            logDetail.MrpAssignLogId = _CurrAssignLog.Id;
            logDetail.Seq = (_AssignLogDetailList.Count + 1);
            logDetail.LogType = logType;
            logDetail.CreateDate = DateTime.Now;
            MrpAssignLogDetail beforDeatil = null;
            // Scans backwards to find the most recent detail of the same type. Example: detail 1
            // has type A and detail 2 has type B. A new type A detail gets Seq 3, finds detail 1,
            // takes the end text and a duration equal to the gap between their CreateDates. A
            // fourth type A call would pair with detail 3, so it too is treated as an end.
            for (int i = _AssignLogDetailList.Count - 1; i >= 0; i--)
            {
                if (_AssignLogDetailList[i].LogType == logType)
                {
                    beforDeatil = _AssignLogDetailList[i];
                    break;
                }
            }
            string strEndBegin = "开始...".L10N();
            if (beforDeatil != null)
            {
                strEndBegin = "结束...".L10N();
                logDetail.ComputeDuration = (logDetail.CreateDate - beforDeatil.CreateDate).TotalSeconds;
            }
            string endBeginText = showContent;
            // A caller-supplied text replaces the generated label plus begin/end text, but the
            // duration is still computed.
            if (showContent.IsNullOrEmpty()) 
            {
                endBeginText = logType.ToLabel() + strEndBegin;
            }
            logDetail.ProcessNews = endBeginText;
            _AssignLogDetailList.Add(logDetail);
            _AssignLogService.SaveMrpAssignLogDetail(logDetail);
        }
    }
}
