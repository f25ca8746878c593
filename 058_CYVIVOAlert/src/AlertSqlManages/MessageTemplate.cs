/*
 * A serializable pair holding a subject line and a message body.
 */
using System;

namespace CYVIVO.Alert.AlertSqlManages
{
    /// <summary>
    /// 消息模板
    /// </summary>
    [Serializable]
    public class MessageTemplate
    {
        public string Subject { get; set; }

        public string Message { get; set; }
    }
}
