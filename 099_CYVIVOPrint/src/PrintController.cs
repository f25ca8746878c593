/*
 * Runs the life cycle of print tasks sent to remote printer endpoints. Endpoints register their
 * printers per IP through RegisterConfig. GeneratePrintTask and Reprint store a PrintTask holding
 * an entity type name and a semicolon-joined Id list. PublishTask then posts the task Id as JSON
 * to the config's Address and records the outcome on the PrintConfig and in a PrintLog row.
 * Callers fetch work through GetPrintTask and GetContent, which reloads the entities and renders
 * report content, then finish with CompletePrint, which moves the task into PrintTaskHistory, or
 * stop it with DisableTask. Several methods switch the shared AppRuntime.InvOrg to the task's own
 * value and restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Common.Prints;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Print
{
    /// <summary>
    /// 打印机控制器
    /// </summary>
    public class PrintController : DomainController, IPrinterService
    {
        /// <summary>
        /// 注册打印配置
        /// </summary>
        /// <param name="ip">IP</param>
        /// <param name="address">地址</param>
        /// <param name="printNames">打印机名称</param>
        public virtual void RegisterConfig(string ip, string address, IList<string> printNames)
        {
            Check.NotNullOrWhiteSpace(ip, nameof(ip));
            Check.NotNullOrWhiteSpace(address, nameof(address));
            Check.NotNullOrEmpty(printNames, nameof(printNames));
            // Existing configs for this IP are loaded once, before the transaction. Each printer
            // name is matched against this snapshot, so a known name updates its row in place and
            // an unknown name gets a new config.
            var configs = Query<PrintConfig>().Where(p => p.Ip == ip).ToList();
            using (var scope = DbAccesserFactory.TransactionScope(RepositoryFactory.Find(typeof(PrintConfig)), System.Data.IsolationLevel.Unspecified))
            {
                foreach (var printName in printNames)
                {
                    var config = configs.FirstOrDefault(p => p.PrintName == printName);
                    if (config == null)
                    {
                        // New configs start enabled, with the Website type, zeroed failure
                        // counters and no success or failure dates. GenerateId gives the row an Id
                        // before Save.
                        config = new PrintConfig()
                        {
                            Ip = ip,
                            PrintName = printName,
                            State = State.Enabled,
                            Type = PrintType.Website,
                            RegisterDate = DateTime.Now,
                            FailureAllCount = 0,
                            FailureCount = 0,
                            LastSucceed = false,
                            LastSucceedDate = null,
                            LastFailureDate = null
                        };
                        config.GenerateId();
                    }
                    // ConnectionDate, Address and LastTime are refreshed for new and existing
                    // configs alike, so registering again with a new address redirects later
                    // PublishTask calls for every listed printer.
                    config.ConnectionDate = DateTime.Now;
                    config.Address = address;
                    config.LastTime = DateTime.Now;
                    RepositoryFactory.Save(config);
                }
                // Complete is reached only after every Save in the loop has succeeded, so an
                // exception in the loop leaves the scope uncompleted.
                scope.Complete();
            }

        }

        /// <summary>
        /// 获取打印任务
        /// </summary>
        /// <param name="id">打印任务ID</param>
        /// <returns></returns>
        public virtual PrintTaskView GetPrintTask(double id)
        {
            // CompletePrint deletes the task, so the Id of a completed task fails here as missing.
            // A task set to Disable by DisableTask is rejected next.
            var task = GetById<PrintTaskView>(id);
            if (task == null)
                throw new ValidationException("打印任务id：{0} 不存在,请确认是否被打印过了。".L10nFormat(id));

            if (task.State == State.Disable)
                throw new ValidationException("打印任务：{0} 状态：{1} 不能打印".L10nFormat(task.Name, task.State.ToLabel()));

            return task;
        }

        /// <summary>
        /// 获取打印任务
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <returns></returns>
        public virtual PrintTaskView GetPrintTask(string ip)
        {
            // Picks the enabled task with the smallest Id for this IP and skips disabled ones. The
            // enum values are compared as ints.
            var task = Query<PrintTaskView>()
                .Where(p => p.Ip == ip && (int)p.State == (int)State.Enabled)
                .OrderBy(p => p.Id)
                .FirstOrDefault();
            if (task == null)
                throw new ValidationException("IP:{0} 暂时没有打印任务".L10nFormat(ip));

            return task;
        }

        /// <summary>
        /// 禁用打印任务
        /// </summary>
        /// <param name="taskId">打印任务ID</param>
        public virtual void DisableTask(double taskId)
        {
            var task = GetById<PrintTaskView>(taskId);
            // The current InvOrg is saved, replaced by the task's InvOrgId for the update, and
            // restored in finally even when the update throws.
            var invOrg = AppRuntime.InvOrg;
            try
            {
                AppRuntime.InvOrg = task.InvOrgId;
                DB.Update<PrintTask>()
                    .Set(p => p.State, State.Disable)
                    .Where(p => p.Id == taskId)
                    .Execute();
            }
            finally
            {
                AppRuntime.InvOrg = invOrg;
            }
        }


        /// <summary>
        /// 完成打印
        /// </summary>
        /// <param name="taskId">打印任务ID</param>
        public virtual void CompletePrint(double taskId)
        {
            // The view is read before InvOrg is switched, to check that the task exists and to
            // learn its InvOrgId. The PrintTask itself is loaded inside the scope under that
            // value.
            var view = GetById<PrintTaskView>(taskId);
            if (view == null)
                throw new ValidationException("打印任务id：{0} 不存在！！！请检查是否已被打印。".L10nFormat(taskId));

            var invOrg = AppRuntime.InvOrg;
            try
            {
                AppRuntime.InvOrg = view.InvOrgId;
                using (var scope = DbAccesserFactory.TransactionScope(RepositoryFactory.Find(typeof(PrintTask)), System.Data.IsolationLevel.Unspecified))
                {
                    var task = GetById<PrintTask>(taskId);
                    // Marking the task Removed makes Save delete it. The history row is saved in
                    // the same scope, so the task leaves the queue and enters history as one unit.
                    task.PersistenceStatus = PersistenceStatus.Removed;
                    RepositoryFactory.Save(task);

                    // History starts with ReprintCount 0 and IsReprint false. ActualPrintDate is
                    // now, while PrintDate keeps the time the task was queued.
                    var history = new PrintTaskHistory()
                    {
                        Name = task.Name,
                        DataTypeName = task.DataTypeName,
                        Ids = task.Ids,
                        Ip = task.Ip,
                        PrintName = task.PrintName,
                        ReprintCount = 0,
                        PrintById = task.PrintById,
                        PrintDate = task.PrintDate,
                        ActualPrintDate = DateTime.Now,
                        FileName = task.FileName,
                        PrintableTypeName = task.PrintableTypeName,
                        DesignType = task.DesignType,
                        IsReprint = false,
                        FilePath = task.FilePath
                    };
                    RepositoryFactory.Save(history);
                    scope.Complete();
                }
            }
            finally
            {
                AppRuntime.InvOrg = invOrg;
            }
        }

        /// <summary>
        /// 获取打印内容
        /// </summary>
        /// <param name="taskId">打印任务ID</param>
        /// <returns>键值为报表文件路径，值为报表代码内容</returns>
        public virtual Dictionary<string, string> GetContent(double taskId)
        {
            var task = GetById<PrintTaskView>(taskId);
            if (task == null)
                throw new ValidationException("打印任务id：{0} 不存在,请确认是否被打印过了。".L10nFormat(taskId));

            // PrintableTypeName must resolve through Type.GetType to a type that Activator can
            // create and that implements IPrintable. Each failed check reuses the not-found
            // message.
            var printableType = Type.GetType(task.PrintableTypeName);
            if (printableType == null)
                throw new ValidationException("打印任务id：{0} 不存在,请确认是否被打印过了。".L10nFormat(taskId));

            var printable = Activator.CreateInstance(printableType) as IPrintable;
            if (printable == null)
                throw new ValidationException("打印任务id：{0} 不存在,请确认是否被打印过了。".L10nFormat(taskId));

            // Ids is the string built by GeneratePrintTask. For example, '5;9;' trims to '5;9' and
            // splits into '5' and '9', and '5;9' gives the same result.
            var resources = task.Ids.TrimEnd(';').Split(';');

            // DataTypeName was written with GetQualifiedName in GeneratePrintTask and is resolved
            // back here to find the entity repository.
            var dataType = Type.GetType(task.DataTypeName);
            if (dataType == null)
                throw new ValidationException();

            var repository = RepositoryFactory.Find(dataType);
            var invOrg = AppRuntime.InvOrg;
            EntityList list = null;
            try
            {
                // The entities are loaded under the task's InvOrg. The previous value is restored
                // before rendering.
                AppRuntime.InvOrg = task.InvOrgId;
                list = repository.GetByIdList(resources) as EntityList;
            }
            finally
            {
                AppRuntime.InvOrg = invOrg;
            }
            // The printable instance, the template's DesignType and the loaded entities go to
            // ReportHelper.Current for rendering.
            return ReportHelper.Current.GenerateContent(printable, task.DesignType, list.OfType<Entity>());
        }

        /// <summary>
        /// 重印操作
        /// </summary>
        /// <param name="printTaskHistoryId">历史打印任务ID</param>
        public virtual void Reprint(double printTaskHistoryId)
        {
            var history = GetById<PrintTaskHistory>(printTaskHistoryId);
            if (history == null)
                throw new ValidationException("未找到历史任务ID：{0}".L10nFormat(printTaskHistoryId));

            // The new task copies the history's target printer, template and Ids, but is credited
            // to the current identity and stamped now. The history row stays in place.
            var printTask = new PrintTask
            {
                Name = history.Name,
                DataTypeName = history.DataTypeName,
                State = State.Enabled,
                Ids = history.Ids,
                Ip = history.Ip,
                PrintName = history.PrintName,
                PrintById = AppRuntime.IdentityId,
                PrintDate = DateTime.Now,
                FilePath = history.FilePath,
                FileName = history.FileName,
                PrintableTypeName = history.PrintableTypeName,
                DesignType = history.DesignType
            };

            // The ReprintCount increment and the new task commit together: a history at 2 becomes
            // 3 only if the new task is saved as well.
            using (var scope = DbAccesserFactory.TransactionScope(RepositoryFactory.Find(typeof(PrintTask)), System.Data.IsolationLevel.Unspecified))
            {
                history.ReprintCount += 1;
                RepositoryFactory.Save(history);
                RepositoryFactory.Save(printTask);
                scope.Complete();
            }


            // The config is matched by IP and printer name. If none matches or its Address is
            // blank, PublishTask returns and the task can still be fetched through
            // GetPrintTask(ip).
            var printConfig = Query<PrintConfig>()
                .Where(p => p.Ip == printTask.Ip && p.PrintName == printTask.PrintName)
                .FirstOrDefault();
            PublishTask(printTask, printConfig);
        }

        private void CheckTaskParameter(TaskParameter parameter)
        {
            Check.NotNull(parameter, nameof(parameter));
            Check.NotNullOrWhiteSpace(parameter.Name, nameof(parameter.Name));
            Check.NotNull(parameter.DataType, nameof(parameter.DataType));
            Check.NotNullOrEmpty(parameter.Datas, nameof(parameter.Datas));
            Check.NotNull(parameter.Config, nameof(parameter.Config));
            Check.NotNull(parameter.Template, nameof(parameter.Template));
            // Because of this check every item in Datas carries an Id, so the HasId filter in
            // GeneratePrintTask keeps them all.
            if (parameter.Datas.Any(p => !p.HasId))
                throw new ValidationException("打印数据列表存在没有[Id]的数据".L10N());
        }

        private void PublishTask(PrintTask task, PrintConfig config)
        {
            // Nothing is sent without a task, a config and a non-blank Address. In that case no
            // PrintLog is written either.
            if (task == null || config == null || config.Address.IsNullOrWhiteSpace())
                return;
            // Any exception from building or sending the request is caught inside the delegate and
            // recorded by PublishTaskFailure. It does not reach the caller.
            var action = CYVIVO.Threading.AsyncHelper.WithCurrentThreadContext(() =>
            {
                try
                {
                    //提交的数据
                    var parameters = new DataPortal.ApiMethodParameter[1];                   
                    // The request names PrintProviderController.PrintTask and passes the task Id
                    // as its only parameter.
                    parameters[0] = new DataPortal.ApiMethodParameter { Value = task.Id };

                    //提交上去的ApiRequest
                    var request = new DataPortal.ApiRequest();
                    request.ApiType = "PrintProviderController";
                    request.Method = "PrintTask";
                    request.Parameters = parameters;

                    var response = SendData(request, config.Address);
                    // Success is recorded as soon as SendData returns without throwing.
                    PublishTaskSucceed(config);
                }
                catch (Exception ex)
                {
                    PublishTaskFailure(config, ex);
                }
            });
            action.Invoke();
        }

        private void PublishTaskSucceed(PrintConfig config)
        {
            using (var scpoe = DbAccesserFactory.TransactionScope(RepositoryFactory.Find(typeof(PrintTask)), System.Data.IsolationLevel.Unspecified))
            {
                // Success resets the consecutive FailureCount while FailureAllCount keeps its
                // running total. Two failures and then a success give FailureCount 1, 2, 0 and
                // FailureAllCount 1, 2, 2.
                DB.Update<PrintConfig>()
                    .Set(p => p.LastSucceed, true)
                    .Set(p => p.LastSucceedDate, DateTime.Now)
                    .Set(p => p.FailureCount, 0)
                    .Where(p => p.Id == config.Id)
                    .Execute();

                var log = new PrintLog()
                {
                    PrintConfigId = config.Id,
                    Content = "发送打印成功",
                    Type = "发送打印成功",
                    PrintTime = DateTime.Now
                };
                RepositoryFactory.Save(log);
                scpoe.Complete();
            }

        }
        private void PublishTaskFailure(PrintConfig config, Exception exc)
        {
            using (var scpoe = DbAccesserFactory.TransactionScope(RepositoryFactory.Find(typeof(PrintTask)), System.Data.IsolationLevel.Unspecified))
            {
                // Both counters are incremented inside the UPDATE from the stored column values,
                // so the counts held by the passed-in config object are not used.
                DB.Update<PrintConfig>()
                    .Set(p => p.LastSucceed, false)
                    .Set(p => p.LastFailureDate, DateTime.Now)
                    .Set(p => p.FailureAllCount, p => p.FailureAllCount + 1)
                    .Set(p => p.FailureCount, p => p.FailureCount + 1)
                    .Where(p => p.Id == config.Id)
                    .Execute();

                // The full exception text, stack trace included, goes into Content, and the short
                // message goes into Remark.
                var log = new PrintLog()
                {
                    PrintConfigId = config.Id,
                    Content = exc.ToString(),
                    Type = "发送打印异常",
                    PrintTime = DateTime.Now,
                    Remark = exc.Message
                };
                RepositoryFactory.Save(log);
                scpoe.Complete();
            }
        }
        private DataPortal.ApiResponse SendData(DataPortal.ApiRequest apiRequest, string address)
        {
            byte[] responseArray;
            var client = new System.Net.WebClient();
            // The request is serialized with Json.NET, encoded as UTF-8 and posted to Address plus
            // '/api/invoke', so address 'A' yields 'A/api/invoke'. WebClient throws on an error
            // status or an unreachable host, and PublishTask logs that throw as a failure.
            var parameters = JsonConvert.SerializeObject(apiRequest);

            var clientDada = System.Text.Encoding.UTF8.GetBytes(parameters);
            client.Headers.Add("Content-Type", "application/json");
            responseArray = client.UploadData(address + "/api/invoke", "POST", clientDada);

            // The response body is decoded as UTF-8 and deserialized into an ApiResponse.
            var apiResponse = JsonConvert.DeserializeObject<DataPortal.ApiResponse>(System.Text.Encoding.UTF8.GetString(responseArray));
            return apiResponse;
        }

        /// <summary>
        /// 获取打印日志
        /// </summary>
        /// <param name="printConfigId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<PrintLog> GetPrintLogs(double printConfigId, PagingInfo pagingInfo)
        {
            // Returns one page of logs for a single config and eager-loads the view properties.
            return Query<PrintLog>()
                .Where(p => p.PrintConfigId == printConfigId)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 生成打印任务
        /// </summary>
        /// <param name="parameter"></param>
        public virtual void GeneratePrintTask(TaskParameter parameter)
        {
            CheckTaskParameter(parameter);
            // Ids are joined with ';', so entities with Ids 5 and 9 give '5;9', which GetContent
            // splits back.
            var ids = parameter.Datas.Where(p => p.HasId).Select(p => p.GetId()).ToList();
            var printTask = new PrintTask()
            {
                Name = parameter.Name,
                DataTypeName = parameter.DataType.GetQualifiedName(),
                Ids = string.Join(";", ids),
                Ip = parameter.Config.Ip,
                PrintName = parameter.Config.PrintName,
                State = State.Enabled,
                PrintById = AppRuntime.IdentityId,
                PrintDate = DateTime.Now,
                FilePath = parameter.Template.FilePath,
                FileName = parameter.Template.FileName,
                PrintableTypeName = parameter.Template.EntityType,
                DesignType = parameter.Template.Type
            };
            // The task is saved before publishing so the Id in the request refers to a stored
            // task. A failed send still leaves it queued as Enabled.
            RepositoryFactory.Save(printTask);
            PublishTask(printTask, parameter.Config);
        }
    }
}
