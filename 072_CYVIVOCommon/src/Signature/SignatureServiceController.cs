/*
 * Writes SignatureRecord rows that log who signed an operation on which model instances. SaveByApi
 * takes the trace id, signer and signature type from LogContext, while Save takes every field from
 * a SignatureInfo. Both resolve the model type to its metadata and repository, build one record
 * per distinct model id, fill a display value when the entity has a display member, and save the
 * records in one batch. Neither writes anything unless Log.EnableEntityLog is true.
 */
using Newtonsoft.Json.Linq;
using CYVIVO.Context;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ManagedProperty;


namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 签名服务
    /// </summary>
    public class SignatureServiceController : DomainController, ISignatureService
    {
        /// <summary>
        /// 通过API保存签名记录
        /// </summary>
        /// <param name="apiInfo"></param>
        public virtual void SaveByApi(ApiSignatureInfo apiInfo)
        {
            // The setting defaults to false, so without it no signature records are written.
            if (AppRuntime.Config.Get("Log.EnableEntityLog", false) == false)
            {
                return;
            }
            var traceId = LogContext.TraceId;
            var signatureBy = LogContext.SignatureById;
            // Both a trace id and a signer id must be present in LogContext; otherwise the call
            // returns without writing and without error.
            if (traceId.IsNullOrWhiteSpace() || !signatureBy.HasValue)
            {
                return;
            }

            // Thrown before the try block, so this validation error reaches the caller instead of
            // being logged.
            if (apiInfo.ModelType.IsNullOrWhiteSpace())
            {
                throw new ValidationException("模型类型名称不能为空".L10N());
            }
            string signatureType = LogContext.SignatureType;
            try
            {

                List<double> ids = apiInfo.ModelIds.ToList();
                EntityList<SignatureRecord> list = new EntityList<SignatureRecord>();
                Type modelType = Type.GetType(apiInfo.ModelType);
                if (modelType == null)
                {
                    // This one is inside the try block, so it is caught below and only logged.
                    throw new ValidationException("找不到模型类型:{0}".L10nFormat(apiInfo.ModelType));
                }
                EntityMeta modelEntityMeta = CommonModel.Entities.Find(modelType);
                EntityRepository modelRepository = RepositoryFactory.Find(modelType);
                string displayMember = modelEntityMeta?.DisplayMember;
                IManagedProperty displayMemberProperty = null;
                var infoModels = apiInfo.Models?.OfType<DataEntity>().ToList();
                // Ids of passed model objects join ModelIds. With ModelIds [5,7] and Models with
                // ids 7 and 9, the loop sees 5, 7 and 9 once each, giving three records.
                infoModels?.ForEach(p=>ids.Add(p.Id));

                if (!displayMember.IsNullOrWhiteSpace())
                {
                    displayMemberProperty = modelEntityMeta?.ManagedProperties.FindProperty(displayMember);
                }
                foreach (var modelId in ids.Distinct())
                {
                    // The repository copy is preferred; the passed model is the fallback, for
                    // example when the row no longer exists.
                    Entity model = modelRepository.GetById(modelId) as Entity;
                    if (model == null)
                    {
                        model = infoModels?.FirstOrDefault(p => p.Id == modelId);
                    }

                    var item = new SignatureRecord { TraceId = traceId, OperatorById = AppRuntime.IdentityId, SignatureById = signatureBy.Value, ModelType = apiInfo.ModelType, ModelName = modelEntityMeta?.Label, ModelId = modelId, SignatureTime = DateTime.Now, SignatureType = signatureType, CommandName = apiInfo.CommandName, CommandClass = apiInfo.CommandClass, ModuleKey = apiInfo.ModuleKey, ScopeKey = apiInfo.ScopeKey, TableName = modelEntityMeta?.TableMeta?.TableName, DisplayMember = displayMember };
                    if (model == null)
                    {
                        item.Content = "未找到模型ID：{0}，可能对象已删除".L10nFormat(modelId);
                    }
                    if (displayMemberProperty != null)
                    {
                        // Left null when the model was found nowhere, since model is null then.
                        item.DisplayMemberValue = (model?.GetProperty(displayMemberProperty))?.ToString();
                    }
                    list.Add(item);
                }
                // All records go out in one save; an exception from building or saving inside the
                // try is logged and does not reach the caller.
                RepositoryFactory.Save(list);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("保存API签名记录信息失败：{0}".L10nFormat(ex.ToString()));
            }
        }
        /// <summary>
        /// Builds records the same way as SaveByApi, but every field, including the operator, comes
        /// from info. There is no try block, so any failure propagates to the caller.
        /// </summary>
        public virtual void Save(SignatureInfo info)
        {
            if (AppRuntime.Config.Get("Log.EnableEntityLog", false) == false)
            {
                return;
            }
            EntityList<SignatureRecord> list = new EntityList<SignatureRecord>();
            Type modelType = Type.GetType(info.ModelType);
            EntityMeta modelEntityMeta = CommonModel.Entities.Find(modelType);
            EntityRepository modelRepository = RepositoryFactory.Find(modelType);
            string displayMember = modelEntityMeta?.DisplayMember;
            IManagedProperty displayMemberProperty = null;
            var infoModels = info.Models?.OfType<DataEntity>().ToList();
            if (!displayMember.IsNullOrWhiteSpace())
            {
                displayMemberProperty = modelEntityMeta?.ManagedProperties.FindProperty(displayMember);
            }
            // Only ModelIds drive the loop here; info.Models serves just as a fallback, so a
            // passed model whose id is absent from ModelIds gets no record.
            foreach (var modelId in info.ModelIds.Distinct())
            {
                Entity model = modelRepository.GetById(modelId) as Entity;
                if (model == null)
                {
                    model = infoModels?.FirstOrDefault(p => p.Id == modelId);
                }
                var item = new SignatureRecord { TraceId = info.TraceId, OperatorById = info.OperatorBy, SignatureById = info.SignatureBy, ModelType = info.ModelType, ModelName = info.ModelName, ModelId = modelId, SignatureTime = DateTime.Now, SignatureType = info.SignatureType, CommandName = info.CommandName, CommandClass = info.CommandClass, ModuleKey = info.ModuleKey, ScopeKey = info.ScopeKey, TableName = modelEntityMeta?.TableMeta?.TableName, DisplayMember = displayMember };
                if (model == null)
                {
                    item.Content = "未找到模型ID：{0}，可能对象已删除".L10nFormat(modelId);
                }
                if (displayMemberProperty != null)
                {
                    item.DisplayMemberValue = (model?.GetProperty(displayMemberProperty))?.ToString();
                }
                list.Add(item);
            }
            RepositoryFactory.Save(list);
        }

    }
}
