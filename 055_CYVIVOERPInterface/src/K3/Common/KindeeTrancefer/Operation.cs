/*
 * One ERP call in an order's chain. A subclass builds the request body from the order's Data,
 * supplies FormId and RouteUrl, and may react to the reply. DoUpload wraps the body in a JSON
 * array with FormId and sends it through the resolved IErpRequestExecutor. It stores timings and
 * the ErpResult on Request and adds itself to the order's Records. Exceptions are caught and
 * passed to every Catch handler on the order. Calling Break during MakeParamter skips sending and
 * stops all later operations of the order.
 */
using System;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Request.KindeeTrancefer;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer.Http;
namespace CYVIVO.ERPInterface.K3.Common.KindeeTrancefer
{
    public abstract class Operation<T> where T : Entity, new()
    {
        private bool _break = false;

        protected Operation(string operationType, K3.Enums.CloudType cloudType)
        {
            this.Request = new OperationRequest();
            OperationType = operationType;
            CloudType = cloudType;
        }

        protected void Break()
        {
            _break = true;
        }

        public OperationRequest Request { get; set; }



        /// <summary>
        /// 云端类型API提交、审核
        /// </summary>
        public K3.Enums.CloudType CloudType { get; private set; }

        public string OperationType { get; private set; }
        public BaseOrder<T> BelongOrder { get; private set; }

        public void DoUpload(BaseOrder<T> order)
        {
            BelongOrder = order;

            EventMessages.ErpUpdaLoad.Data.ErpResult result = null;
            Exception addctcomposeEx = null;
            try
            {
                // Returning here still runs the finally block, so a skipped operation is added to
                // Records with a null Result and an unset RequestTime.
                if (order.IsStop == true) return;
                //请求executor
                IErpRequestExecutor httpWebRequestExecutor = AppRuntime.Service.Resolve<IErpRequestExecutor>();

                object submitParam = MakeParamter(order.Data);
                // Breaking stops the whole order, and the finally block then leaves this operation
                // out of Records.
                if (_break)
                {
                    order.Stop();
                    return;
                }
                string paramData = MarkUploadParam(submitParam);

                Request.RequestTime = DateTime.Now;
                // No failure callback is passed, so errors reach the catch below.
                result = httpWebRequestExecutor.SendRequest(RouteUrl, paramData);


                AfterUpload(order.Data, result);

                
            }
            catch (Exception ex)
            {
                // Caught exceptions are not rethrown, so Execute does not see them; callers learn
                // of failures only through Catch handlers or a null recorded Result.
                addctcomposeEx = ex;
            }
            finally
            {


                // The operation is recorded even on failure: Result is null if sending threw, and
                // set if only AfterUpload threw.
                if (!_break)
                {
                    Request.ResponseTime = DateTime.Now;
                    Request.Result = result;
                    BelongOrder.Records.Add(this);
                } 


                if (addctcomposeEx != null)
                {
                    foreach (var catchAction in BelongOrder.CatchList)
                        catchAction(order, addctcomposeEx);
                }

            }
        }

        /// <summary>
        /// Example: FormId "F" and a parameter object give the body ["F",{...}], while
        /// RequestString keeps only {...}; null properties are left out of both, and when
        /// IsNotEmpty rejects FormId the body is just [{...}].
        /// </summary>
        private string MarkUploadParam(object param)
        {
            System.Collections.Generic.List<object> valuePairs = new System.Collections.Generic.List<object>();
            if (FormId.IsNotEmpty()) valuePairs.Add(FormId);
            valuePairs.Add(param);
            var setting = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
            Request.RequestString = JsonConvert.SerializeObject(param, setting);
            return JsonConvert.SerializeObject(valuePairs, setting);
        }

        protected abstract string RouteUrl { get; }
        public abstract string FormId { get; }
        protected abstract object MakeParamter(T data);
        /// <summary>
        /// Called only after a reply was parsed without exception; an exception thrown here is
        /// handled like a send failure.
        /// </summary>
        public virtual void AfterUpload(T order, EventMessages.ErpUpdaLoad.Data.ErpResult result)
        {

        }
    }
}
