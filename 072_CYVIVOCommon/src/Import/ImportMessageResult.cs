/*
 * Holds one import message: the row it concerns, the kind of message and its text.
 */
using System;

namespace CYVIVO.Common.Import
{
    [Serializable]
    public class ImportMessageResult
    {
        public int RowNum { set; get; }

        public ImportMessageType MsgType { set; get; }


        public string Message { set; get; }
    }
}
