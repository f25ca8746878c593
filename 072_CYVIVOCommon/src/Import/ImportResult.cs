/*
 * Gathers the messages from an import, with load and save timings, and works out how many messages
 * fall in each category. The load counts are always worked out by filtering MessageList on the
 * message type. The save counts can be set directly, but the getter treats a stored zero as unset
 * and counts matching messages instead. The constructor creates an empty list, so every count
 * starts at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Common.Import
{
    [Serializable]
    public class ImportResult
    {
        public ImportResult()
        {
            MessageList = new List<ImportMessageResult>();
        }
        public long LoadTime { set; get; }
        public long SaveTime { set; get; }
        
        public int LoadSucessQty
        {
            get
            {
                return MessageList.Where(p => p.MsgType == ImportMessageType.LoadSucess).Count();
            }
        }
        public int LoadFailQty
        {
            get
            {
                return MessageList.Where(p => p.MsgType == ImportMessageType.LoadFail).Count();
            }
        }

        private int _saveSuccessQty;
        public int SaveSucessQty
        {
            set { _saveSuccessQty = value; }
            get
            {
                // Zero also means "not set": after SaveSucessQty = 0 with three SaveSucess
                // messages in the list, the getter still returns 3.
                if (_saveSuccessQty == 0)
                {
                    return MessageList.Where(p => p.MsgType == ImportMessageType.SaveSucess).Count();
                }
                return _saveSuccessQty;
            }
        }


        private int _saveFailQty;
        public int SaveFailQty
        {
            set { _saveFailQty = value; }
            get
            {
                if (_saveFailQty == 0)
                {
                    return MessageList.Where(p => p.MsgType == ImportMessageType.SaveFail).Count();
                }
                return _saveFailQty;
            }
        }
        public List<ImportMessageResult> MessageList { get; set; }
    }
}
