/*
 * Runs an order's queued operations one after another under a single lock held by this instance.
 * It then writes the log if requested and invokes the order's Finally action. This happens either
 * on the calling thread or through AsyncHelper when the order asked for asynchronous execution.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
using CYVIVO.ERPInterface.Request.KindeeTrancefer.Delegates;
using CYVIVO.Threading;
namespace CYVIVO.ERPInterface.K3.Common.KindeeTrancefer
{
    public class DefaultUploadExecutor : IUploadExecutor
    {
        private readonly object _queueLock; // 添加线程锁对象

        public DefaultUploadExecutor()
        {
            _queueLock = new object(); // 初始化线程锁
        }

        public void ExecuteUpload<T>(BaseOrder<T> order) where T : Entity, new()
        {
            Action action = () =>
            {
                // The lock covers the whole run, so orders sharing this executor run their
                // operations one order at a time, even when started asynchronously.
                lock (_queueLock) // 使用线程锁
                {
                    try
                    {
                        while (order.Operations.Count > 0)
                        {
                            // DoUpload catches exceptions from building, sending and AfterUpload
                            // and passes them to Catch handlers, so a failed request does not end
                            // this loop; later steps skip themselves only once the order is
                            // stopped.
                            if (order.Operations.TryDequeue(out Operation<T> operationTask))
                                operationTask.DoUpload(order);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        // Logging and the Finally action run even when an exception leaves the
                        // loop.
                        if (order.IsWriteLog) order.WriteLog();
                        order.FinallyAction?.Invoke();
                    }
                }
            };

            if (order.Async)
            {
                // 异步执行线程
                AsyncHelper.InvokeSafe(action);
            }
            else
            {
                // 同步执行线程
                action?.Invoke();
            }
        }
    }
}
