/*
 * Answers curved recheck queries without any recheck data.
 */
using CYVIVO.Core.Interfases.Datas;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.CurvedCheckAgains
{
    public class DefalitICurvedCheckAgain : ICurvedCheckAgain
    {
        /// <summary>
        ///  获取弯曲复检批次的检查日期对象
        /// </summary>
        /// <param name="sourceNoteId">报检单主键</param>
        /// <returns>key:Modle;value:检查日期 2023-09-11 </returns>
        public Dictionary<string, DateTime?> GetRecheckDateDict(double sourceNoteId)
        {
            // Each call builds a new empty dictionary, so callers find no model key and can add
            // entries without affecting other calls.
            return new Dictionary<string, DateTime?>();
        }
        /// <summary>
        /// 判断是否已经进行弯曲复检
        /// </summary>
        /// <param name="onhandMoveNo">调拨单号</param>
        /// <param name="onhandMoveLineNo">调拨单明细行号</param>
        /// <returns></returns>
        public bool? IsFinishCurvedCheckAgain(string onhandMoveNo, string onhandMoveLineNo)
        {
            // Null rather than false, so callers must treat the result as neither finished nor
            // unfinished.
            return null;
        }
    }
}
