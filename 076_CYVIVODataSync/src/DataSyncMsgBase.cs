/*
 * Empty serializable base that push-sync message types derive from.
 */
namespace CYVIVO.DataSync
{
	using System;

    [Serializable]
    public abstract class DataSyncMsgBase
    {
        protected DataSyncMsgBase()
        {
        }
    }
}
