/*
 * Collects a document in Data and a queue of Operation steps through chained calls, then Execute
 * hands the whole object to the IUploadExecutor resolved from the service container. The executor
 * dequeues each Operation. Each one reads Data, posts it, appends itself to Records and reports
 * failures to every handler in CatchList. An Operation can call Stop, after which later ones
 * return early. Execute returns an ExecuteResult wrapping this same order.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer.Http;
using CYVIVO.ERPInterface.Request.KindeeTrancefer;
using CYVIVO.ERPInterface.Request.KindeeTrancefer.Delegates;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
namespace CYVIVO.ERPInterface.K3.Common.KindeeTrancefer
{
    public abstract class BaseOrder<T> where T : Entity, new()
    {
        internal List<OnErrorDelegate<T>> CatchList;
        internal Action FinallyAction;

        public BaseOrder()
        {
            this.CatchList = new List<OnErrorDelegate<T>>();
            // DefaultUploadExecutor empties this queue by dequeuing, so a second Execute sends
            // nothing unless Then adds new operations.
            this.Operations = new System.Collections.Concurrent.ConcurrentQueue<Operation<T>>();
            this.Records = new OprationRecord<T>();
        }

        /// <summary>
        /// Nothing resets this once Stop sets it; every later DoUpload on this order returns at its
        /// first check.
        /// </summary>
        public bool IsStop { get; private set; } = false;
        internal bool IsWriteLog = false;
        internal bool Async = false;

        internal void Stop()
        {
            IsStop = true;
        }


        public OprationRecord<T> Records { get; private set; }
        public BaseOrder<T> SetOrder(T Order)
        {
            this.Data = Order;
            return this;
        }

        public BaseOrder<T> WriteToLog()
        {
            IsWriteLog = true;
            return this;
        }
        protected internal abstract void WriteLog();

        /// <summary>
        /// Only one action is kept, so calling Finally again replaces the earlier one, unlike
        /// Catch, which accumulates handlers.
        /// </summary>
        public virtual void Finally(Action action)
        {
            this.FinallyAction = action;
        }
        internal System.Collections.Concurrent.ConcurrentQueue<Operation<T>> Operations { get; set; }
        public T Data { get; set; }

        public BaseOrder<T> Then(Operation<T> operation)
        {
            Operations.Enqueue(operation);
            return this;
        }

        public BaseOrder<T> UseAsynchronous()
        {
            Async = true;
            return this;
        }

        public ExecuteResult<T> Execute()
        {
            // Only Data is checked; an empty Operations queue is allowed and just runs the logging
            // and Finally steps.
            if (Data == null) throw new ArgumentException("请设置单据");
            AppRuntime.Service.Resolve<IUploadExecutor>().ExecuteUpload(this);
            return new ExecuteResult<T>(this);
        }

        public BaseOrder<T> Catch(OnErrorDelegate<T> action)
        {
            CatchList.Add(action);
            return this;
        }
    }
}
