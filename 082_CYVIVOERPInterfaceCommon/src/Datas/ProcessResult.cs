/*
 * Collects success and failure counts and messages for one download or conversion run. Message
 * collection depends on call order: AddFailMsg keeps a message only while FailCount is positive,
 * so callers raise the count first.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas
{
    /// <summary>
    /// 下载/转业务处理结果：成功与失败条数及失败信息
    /// </summary>
    [Serializable]
    public class ProcessResult
    {
        /// <summary>
        /// 成功条数
        /// </summary>
        public int SuccessCount { get; set; }

        /// <summary>
        /// 失败条数
        /// </summary>
        public int FailCount { get; set; }

        /// <summary>
        /// 失败信息
        /// </summary>
        public List<string> FailMsgs { get; set; } = new List<string>();

        /// <summary>
        /// When set, this value replaces the generated summary.
        /// </summary>
        private string msg;

        /// <summary>
        /// 结果说明；未设置时为成功、失败条数与失败信息
        /// </summary>
        public string Msg
        {
            // Without an explicit value, the summary is built from the counts and the messages are
            // joined with a full-width semicolon. For example, Success 3, Fail 1 and one message
            // gives the counts text, a colon, then that message.
            get => this.msg ?? $"成功{this.SuccessCount}条，失败{this.FailCount}条" + (this.FailMsgs.Count > 0 ? "：" + string.Join("；", this.FailMsgs) : string.Empty);
            set => this.msg = value;
        }

        /// <summary>
        /// 没有失败时为成功
        /// </summary>
        public bool IsSuccess => this.FailCount == 0 && this.FailMsgs.Count == 0;

        /// <summary>
        /// 有失败时把信息加到失败信息中（不计条数）
        /// </summary>
        public void AddFailMsg(string msg)
        {
            // A message added while FailCount is 0 is silently dropped.
            if (this.FailCount > 0) this.FailMsgs.Add(msg);
        }
    }
}
