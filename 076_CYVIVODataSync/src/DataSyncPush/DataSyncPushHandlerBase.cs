/*
 * The non-generic base lets handlers for different message types share one list.
 * DataSyncPushHandler<T> casts the incoming message to T and forwards it to ExecuteSync, which
 * subclasses override.
 */
namespace CYVIVO.DataSync.DataSyncPush
{
	using System;

	/// <summary>
    /// 数据同步推送类型处理器基类
    /// </summary>

    [Serializable]
    public abstract class DataSyncPushHandlerBase
    {
        public abstract void Execute(DataSyncMsgBase msg);
    }

    /// <summary>
    /// 数据同步推送类型处理器
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DataSyncPushHandler<T> : DataSyncPushHandlerBase where T : DataSyncMsgBase
    {
        public sealed override void Execute(DataSyncMsgBase msg)
        {
            ExecuteSync(msg as T);
        }

        public virtual void ExecuteSync(T msg)
        {
        }
    }
}
