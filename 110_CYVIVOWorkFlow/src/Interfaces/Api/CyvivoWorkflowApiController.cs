/*
 * Exposes workflow operations as API services for the current user. These cover counting and
 * listing flow tasks, cancelling, rejecting and transferring workflows, reading task details and
 * process records, and uploading, listing, deleting and locating attachments. Most calls check
 * their arguments and then delegate to injected controllers or to controllers resolved from
 * AppRuntime.Service. Task queries default the handler to AppRuntime.IdentityId when the criteria
 * leave it null or 0. Uploads decode base64 content into FlowTaskAttachment entities and save them
 * as one list, and deletions run inside one transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Base.FlowInstances.ApiModels;

namespace CYVIVO.WorkFlow.Interfaces.Api
{
    /// <summary>
    /// 流程相关API
    /// </summary>
    public class CyvivoWorkflowApiController : DomainController
    {
        /// <summary>
        /// Injected collaborators; several endpoints instead resolve other controllers from
        /// AppRuntime.Service on each call.
        /// </summary>
        private readonly FlowTaskController _flowTaskController;
        private readonly CyvivoWorkflowController _cyvivoWorkflowController;
        private readonly CYVIVO.WorkFlow.Controller.RejectController _rejectController;
        private readonly CYVIVO.WorkFlow.Controller.ITrunController _trunController;

        public CyvivoWorkflowApiController(FlowTaskController flowTaskController,
            CyvivoWorkflowController cyvivoWorkflowController,
            CYVIVO.WorkFlow.Controller.RejectController rejectController,
            CYVIVO.WorkFlow.Controller.ITrunController trunController)
        {

            _flowTaskController = flowTaskController;
            _cyvivoWorkflowController = cyvivoWorkflowController;
            _rejectController = rejectController;
            _trunController = trunController;
        }

        [ApiService("查询未完成任务数量")]
        [return: ApiReturn("工作流任务数量")]
        public virtual int GetWorkflowUndoTasksCount()
        {
            // Counts tasks that are not executed or still executing, scoped to the calling
            // identity.
            List<WorkFlowHandleStatus> list = new List<WorkFlowHandleStatus>
            {
                WorkFlowHandleStatus.NoExecuted,
                WorkFlowHandleStatus.Executing,
            };
            var criteria = new FlowTaskApiCriteriaModel
            {
                HandlerId = AppRuntime.IdentityId,
                WorkFlowHandleStatusList = list
            };
            return _flowTaskController.GetWorkflowTasksCount(criteria);
        }

        [ApiService("自定义查询工作流任务数量")]
        [return: ApiReturn("工作流任务数量")]
        public virtual int GetWorkflowTasksCount(FlowTaskApiCriteriaModel criteria)
        {
            // Null and 0 both default to the current user; any other handler id is used as given.
            if (criteria.HandlerId == null || criteria.HandlerId == 0)
            {
                criteria.HandlerId = AppRuntime.IdentityId;
            }

            return _flowTaskController.GetWorkflowTasksCount(criteria);
        }

        [ApiService("查询工作流任务")]
        [return: ApiReturn("工作流任务集合")]
        public virtual List<FlowTask> GetWorkflowTasks(FlowTaskApiCriteriaPageModel criteria)
        {
            // Same handler defaulting as the count query, applied before the paged query runs.
            if (criteria.HandlerId == null || criteria.HandlerId == 0)
            {
                criteria.HandlerId = AppRuntime.IdentityId;
            }

            return _flowTaskController.GetWorkflowTasks(criteria);
        }

        [ApiService("撤销流程")]
        public virtual void CancelWorkflow([ApiParameter("流程实例ID")] double flowInstanceId,
            [ApiParameter("撤销原因")] string reason)
        {
            _cyvivoWorkflowController.CancelWorkflow(flowInstanceId, reason);
        }

        [ApiService("查询可驳回节点")]
        [return: ApiReturn("可驳回节点集合")]
        public virtual List<ViewModels.ActivityViewModel> GetExecutedActivities([ApiParameter("工作流ID")] double taskId)
        {
            // Reject targets come from the task's process records and are returned as a list.
            var exist = _rejectController.GetExecutedActivitiesFromFlowProcessRecord(taskId);
            return exist.ToList();
        }

        [ApiService("驳回")]
        public virtual void RejectWorkflow([ApiParameter("流程任务ID")]  double flowTaskId,
            [ApiParameter("驳回原因")] string reason,
            [ApiParameter("驳回目标节点（当为空，自动查找目标节点）")] string rejectActivitieId)
        {
            var flowTask = _flowTaskController.GetTaskById(flowTaskId);
            // The reason is checked before the task lookup result, so an empty reason is reported
            // even for an unknown task id.
            if (string.IsNullOrEmpty(reason))
            {
                throw new ValidationException("驳回原因不能为空。".L10N());
            }

            if (flowTask == null)
            {
                throw new ValidationException("流程任务不存在。".L10N());
            }

            // An empty target id lets the controller find the reject target; otherwise the given
            // activity id is used. Both paths pass the task's activity id and its flow instance's
            // workflow instance id.
            if (string.IsNullOrEmpty(rejectActivitieId))
            {
                _cyvivoWorkflowController.RejectWorkflowAuto(flowTask.ActivityId, flowTask.FlowInstance.WorkflowInstanceId, flowTaskId, reason);
            }
            else
            {
                _cyvivoWorkflowController.RejectWorkflowCustom(flowTask.ActivityId, flowTask.FlowInstance.WorkflowInstanceId, flowTaskId, reason, rejectActivitieId);
            }
        }

        [ApiService("转办")]
        public virtual void TrunWorkflow([ApiParameter("流程任务ID")]  double flowTaskId,
            [ApiParameter("驳回原因")] string reason,
            [ApiParameter("转办人ID")] double? trunToPeopleId)
        {
            var flowTask = _flowTaskController.GetTaskById(flowTaskId);
            // Checks run in order: reason, task existence, then a non-null, non-zero target person
            // id.
            if (string.IsNullOrEmpty(reason))
            {
                throw new ValidationException("驳回原因不能为空。".L10N());
            }

            if (flowTask == null)
            {
                throw new ValidationException("流程任务不存在。".L10N());
            }

            if (trunToPeopleId == null || trunToPeopleId == 0)
            {
                throw new ValidationException("转办人不能为空。".L10N());
            }

            // Passes the task's activity type and activity id plus its flow instance's workflow
            // instance id, along with the checked target id and reason.
            _trunController.Trigger(flowTask.ActivityType, flowTask.ActivityId, flowTask.FlowInstance.WorkflowInstanceId, flowTaskId, trunToPeopleId.Value, reason);
        }

        [ApiService("获取流程任务明细")]
        [return: ApiReturn("流程任务明细")]
        public virtual CYVIVO.WorkFlow.Models.FlowTaskInfo GetFlowTaskInfoWithData([ApiParameter("流程任务ID")] double taskId)
        {
            return AppRuntime.Service.Resolve<CYVIVO.WorkFlow.WorkFlowInstances.WorkFlowTaskController>()
                .GetFlowTaskInfoWithData(taskId);
        }

        [ApiService("获取流程处理记录")]
        [return: ApiReturn("流程处理记录")]
        public virtual List<CYVIVO.WorkFlow.Base.FlowInstances.FlowProcessActivityViewModel> GetFlowProcessRecords([ApiParameter("流程任务ID")] double taskId)
        {
            return AppRuntime.Service.Resolve<FlowProcessRecordController>()
                .GetFlowProcessActivities(taskId).ToList();
        }

        [ApiService("上传附件")]
        public virtual List<CYVIVO.Common.Attachments.ApiModels.UploadFileInfo> UploadWorkflowAttachment(List<CYVIVO.Common.Attachments.ApiModels.AttachmentModel> attachmentList)
        {
            // A null or empty list is rejected with a validation error before any entity is built.
            if (attachmentList != null
              && attachmentList != null
              && attachmentList.Count() > 0)
            {
                return UploadAttachment(attachmentList);
            }
            else
            {
                throw new CYVIVO.Domain.Validation.ValidationException("请上传附件数据！");
            }
        }

        private List<CYVIVO.Common.Attachments.ApiModels.UploadFileInfo> UploadAttachment(List<CYVIVO.Common.Attachments.ApiModels.AttachmentModel> attachmentList)
        {
            var uploadFileInfos = new List<CYVIVO.Common.Attachments.ApiModels.UploadFileInfo>();
            var fileEntityList = new EntityList<FlowTaskAttachment>();
            if (attachmentList != null && attachmentList.Count > 0)
            {
                var type = typeof(FlowTaskAttachment);
                foreach (var attach in attachmentList)
                {
                    // Each attachment becomes a new FlowTaskAttachment marked New, so the single
                    // Save call below inserts them all.
                    var file = System.Activator.CreateInstance(type) as FlowTaskAttachment;
                    file.FileExtesion = attach.FileExtension;
                    file.FileName = attach.FileName;
                    file.FileSize = attach.FileSize;
                    // IndexOf returns -1 when the marker is absent, which makes headerIndex 6. For
                    // data:image/png;base64,AAAA the marker is at 15, so headerIndex is 22 and
                    // only AAAA is decoded.
                    var headerIndex = attach.Content.IndexOf("base64,") + "base64,".Length;
                    if (attach.Content.Length > headerIndex)
                    {
                        var subString = attach.Content.Substring(headerIndex);
                        // Content without the marker but longer than 6 characters still reaches
                        // this branch, so this check makes it decode the whole content instead.
                        if (attach.Content.Contains("base64,"))
                        {
                            file.Content = System.Convert.FromBase64String(subString);
                        }
                        else
                        {
                            file.Content = System.Convert.FromBase64String(attach.Content);
                        }
                    }
                    else
                    {
                        file.Content = System.Convert.FromBase64String(attach.Content);
                    }

                    file.OwnerId = attach.OwnerId; //所有者id
                    file.PersistenceStatus = Domain.PersistenceStatus.New;
                    fileEntityList.Add(file);
                }
                // Saving is skipped when no entity was built.
                if (fileEntityList.Any())
                {
                    RepositoryFactory.Save(fileEntityList);
                }
            }

            // Returns the id and file path of each saved entity, in input order.
            foreach (FlowTaskAttachment file in fileEntityList)
            {
                var uploadfile = new CYVIVO.Common.Attachments.ApiModels.UploadFileInfo
                {
                    Id = file.Id,
                    FliePath = file.FilePath
                };
                uploadFileInfos.Add(uploadfile);
            }

            return uploadFileInfos;
        }

        [ApiService("获取附件")]
        public virtual List<CYVIVO.Common.Attachments.ApiModels.AttachmentInfo> GetAttachmentsInfo([ApiParameter("流程任务ID")]  double flowInstanceId)
        {
            // Only these exact lowercase extensions, written without a dot, count as photos.
            var photoSuffixs = "jpg,png,jpeg".Split(',').ToList();
            var result = new List<CYVIVO.Common.Attachments.ApiModels.AttachmentInfo>();
            var attachList = AppRuntime.Service.Resolve<CYVIVO.WorkFlow.WorkFlowInstances.FlowInstanceController>().GetAttachmentList(flowInstanceId);
            // A null attachment list yields an empty result rather than an error.
            if (attachList == null)
            {
                return result;
            }
            var attachController = AppRuntime.Service.Resolve<CYVIVO.Common.Attachments.AttachmentController>();
            attachList.ForEach(attach =>
            {
                // Content is downloaded for every attachment but placed in ContentBase64 only for
                // photo extensions; other files keep an empty string.
                var content = attachController.FileDownload(attach.FilePath, attach.FileName);
                var attachmentInfo = new CYVIVO.Common.Attachments.ApiModels.AttachmentInfo()
                {
                    Id = attach.Id,
                    FileName = attach.FileName,
                    FlieExtension = attach.FileExtesion,
                    FliePath = attach.FilePath,
                    FileSize = attach.FileSize,
                    OwnerId = attach.OwnerId, //所有者id
                    ActivityId = attach.ActivityId,//节点ID
                    CreateUser = attach.CreateByName,
                    ContentBase64 = "",
                    CreateUserId = RF.GetById<CYVIVO.Common.Employees.Employee>(attach.CreateBy)?.UserId ?? null, //上传人ID
                };
                if (photoSuffixs.Contains(attach.FileExtesion))
                {
                    attachmentInfo.ContentBase64 = Convert.ToBase64String(content);
                }
                result.Add(attachmentInfo);
            });
            return result;
        }

        [ApiService("删除附件")]
        public virtual bool DeleteWorkflowAttachment([ApiParameter("要删除的附件Id集合")]  List<double> attachIds)
        {
            // All deletions share one transaction scope, and Complete is reached only when every
            // id was found and saved.
            using (var ts = DbAccesserFactory.TransactionScope())
            {
                attachIds.ForEach(attachId =>
                {
                    var attach = RF.GetById<WorkFlowTaskAttachment>(attachId);
                    if (attach == null)
                    {
                        // One missing id throws and ends the loop, so later ids are not processed
                        // and Complete is not called.
                        throw new ValidationException("该附件并不存在。请刷新后再操作。".L10N());
                    }
                    attach.PersistenceStatus = PersistenceStatus.Deleted;
                    RepositoryFactory.Save(attach);
                });

                ts.Complete();
                return true;
            }
        }

        [ApiService("获取附件下载地址")]
        public virtual string GetAttachmentFilePath([ApiParameter("附件ID")] double attachId)
        {
            // Returns only the stored path; a missing attachment raises a validation error instead
            // of returning null.
            var attach = RF.GetById<WorkFlowTaskAttachment>(attachId);
            if (attach == null)
            {
                throw new ValidationException("该附件并不存在。请刷新后再操作。".L10N());
            }
            else
            {
                return attach.FilePath;
            }
        }
    }
}
