/*
 * Stores and answers which entity commands require a signature. Each SignCmdPermission row is
 * identified by Platform, ParentEntityType, EntityType and OperationKey. The check methods filter
 * on these fields directly, while the list and save methods join them into one "@"-separated key
 * string to match commands against stored rows. SaveSignCmdPermissions and SyncSignCmdPermission
 * write inside a transaction scope opened on MedCoreDataProvider's connection setting. The sync
 * switches AppRuntime.InvOrg for its writes and restores it in a finally block.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.InvOrg;
using CYVIVO.Common.Platform;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Roles;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Web;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Log;
using CYVIVO.Core.Configs;
using CYVIVO.Signature;
using CYVIVO.Common.Signature;

namespace CYVIVO.MED.Core.Signature
{
    public class SignCmdPermissionController : DomainController,CYVIVO.Signature.ISignature
    {
        /// <summary>
        /// 签名配置界面的查询数据
        /// </summary>
        public virtual EntityList<SignCmdPermission> GetSignCmdPermissionModel(SignCmdPermissionCriteria criteria)
        {
            var queryer = Query<SignCmdPermission>();
            // Each filter is added only when its criterion has text, so empty criteria return
            // every row, ordered and paged as the criteria specify.
            if (criteria.Command.IsNotEmpty())
                queryer.Where(p => p.OperationKey.Contains(criteria.Command));
            // A module matches on the parent's name, or on the entity's own name only for rows
            // whose ParentEntityType is an empty string.
            if (criteria.Module.IsNotEmpty())
                queryer.Where(p => (p.ParentEntityName.Contains(criteria.Module)) || ((p.EntityName.Contains(criteria.Module) && p.ParentEntityType == "")));
          
            var list = queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // Reshapes rows that have no parent name for display. For example, a row with
            // EntityName X and no parent ends up with ParentEntityName X and EntityName null. Only
            // the returned objects change; nothing is saved here.
            list.ForEach(p =>
            {
                if (p.ParentEntityName.IsNullOrEmpty())
                {
                    p.ParentEntityName = p.EntityName;
                    p.EntityName = null;
                }
            });
            return list;
        }

        /// <summary>
        /// 判断指定实体命令是否需要弹窗签名,若指定创建人也可以签名，参数需指定创建人
        /// </summary>
        /// <param name="entityType">实体名称</param>
        /// <param name="cmdKey">命令</param>
        /// <param name="isAllowCreater">是否创建人</param>
        /// <returns></returns>
        public virtual bool CheckIsSignCmd(string parentEntityType, string entityType, string cmdKey, Platform platform, bool? isAllowCreater = null)
        {
            var queryer = Query<SignCmdPermission>();
            // With no parent type, ParentEntityType is left out of the filter, so a row with any
            // parent type counts if its entity, command and platform match.
            if (parentEntityType.IsNullOrEmpty())
            {
                queryer.Where(p => p.EntityType == entityType && p.OperationKey == cmdKey &&  p.Platform==platform);
            }
            else
            {
                queryer.Where(p => p.ParentEntityType == parentEntityType && p.EntityType == entityType && p.OperationKey == cmdKey && p.Platform==platform);
            }
            // A null isAllowCreater ignores the IsAllowCreater column; with a value, only rows
            // having exactly that flag count.
            if (isAllowCreater.HasValue)
            {
                queryer.Where(p => p.IsAllowCreater == isAllowCreater);
            }
            return queryer.Count() > 0;
        }

        /// <summary>
        /// 获取需要签名的命令key
        /// </summary>
        /// <returns></returns>
        public virtual IList<string> GetSignCmdPermissions()
        {
            // Keys have the form Platform@ParentEntityType@EntityType@OperationKey. An empty
            // parent type yields two adjacent @ signs, and Distinct drops repeated keys.
            return Query<SignCmdPermission>().Select(p => p.Platform + "@" + p.ParentEntityType + "@" + p.EntityType + "@" + p.OperationKey).Distinct().ToList<string>();
        }

        /// <summary>
        /// Builds the same key as GetSignCmdPermissions but without Distinct, and adds the row Id
        /// and the IsAllowCreater flag. SaveSignCmdPermissions uses these to find an existing row
        /// for a checked command and compare its flag.
        /// </summary>
        public virtual IList<SignCmdPermissionData> GetSignCmdPermissionDatas()
        {
            return Query<SignCmdPermission>().Select(p => new {
                Key = p.Platform + "@" + p.ParentEntityType + "@" + p.EntityType + "@" + p.OperationKey ,
                Id = p.Id,
                IsAllowCreater = p.IsAllowCreater
                }).ToList<SignCmdPermissionData>();
        }

        /// <summary>
        /// 保存签名命令
        /// </summary>
        /// <param name="entityList"></param>
        public virtual void SaveSignCmdPermissions(List<SignCmdPermission> CheckedCmds,List<double> NoCheckedCmdIds)
        {
            // Both lists are required, but empty lists are accepted; an empty list simply skips
            // its update or delete loop.
            if (CheckedCmds == null)
            {
                throw new ArgumentNullException("{0}数据参数不能为空".L10nFormat("CheckedCmds"));
            }
            if (NoCheckedCmdIds == null)
            {
                throw new ArgumentNullException("{0}数据参数不能为空".L10nFormat("NoCheckedCmdIds"));
            }

            EntityList<SignCmdPermission> permissions = new EntityList<SignCmdPermission>();
            List<double> updateTrue = new List<double>();
            List<double> updateFalse = new List<double>();
            // Existing rows are loaded once before the loop, so each checked command is matched in
            // memory rather than by its own query.
            var signCmdPermissionList = GetSignCmdPermissionDatas();
            // Checked commands that repeat all four key fields are collapsed first, so the same
            // new permission is not queued twice.
            CheckedCmds.Distinct((x,y)=>x.EntityType==y.EntityType && x.ParentEntityType==y.ParentEntityType && x.OperationKey==y.OperationKey && x.Platform==y.Platform)
                .ForEach(o =>
                    {
                        // Built in the same Platform@Parent@Entity@Operation shape as the stored
                        // keys, with Platform cast to int.
                        var key = ((int)o.Platform) + "@" + o.ParentEntityType + "@" + o.EntityType + "@" + o.OperationKey;
                        var record = signCmdPermissionList.FirstOrDefault(a => a.Key == key);
                        // If no row is stored, the checked entity itself is marked New and queued
                        // for insert. If a stored row has a different IsAllowCreater, its Id goes
                        // to updateTrue or updateFalse according to the new flag. If the flags are
                        // equal, nothing is done.
                        if (record == null)
                        {
                            o.PersistenceStatus = PersistenceStatus.New;
                            permissions.Add(o);
                        }
                        else
                        {
                            if (record.IsAllowCreater != o.IsAllowCreater)
                            {
                                if (o.IsAllowCreater)
                                {
                                    updateTrue.Add(record.Id);
                                }
                                else
                                {
                                    updateFalse.Add(record.Id);
                                }
                            }
                        }
                    }
                );
            // Complete is called only after the insert, both update passes and the delete have all
            // run, so an exception in any step leaves the scope uncompleted.
            using (var scope = DbAccesserFactory.TransactionScope(MedCoreDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(permissions, true);
                if(updateTrue.Count>0){
                    // Ids are handled in chunks of 1000. For 2500 ids, Ceiling(2.5) gives 3
                    // passes, covering ids 0-999, 1000-1999 and 2000-2499, so no UPDATE gets more
                    // than 1000 ids.
                    for (int i = 0; i < Math.Ceiling((updateTrue.Count / 1000.0)); i++)
                    {
                        DB.Update<SignCmdPermission>().Where(p => updateTrue.Skip(i * 1000).Take(1000).Contains(p.Id)).Set(f => f.IsAllowCreater, true).Execute();
                    }

                }

                if(updateFalse.Count>0){
                    // Uses the same 1000-id chunking, this time clearing the flag.
                    for (int i = 0; i < Math.Ceiling((updateFalse.Count / 1000.0)); i++)
                    {
                        DB.Update<SignCmdPermission>().Where(p => updateFalse.Skip(i * 1000).Take(1000).Contains(p.Id)).Set(f => f.IsAllowCreater, false).Execute();
                    }

                }

                if(NoCheckedCmdIds.Count>0){
                    // Unchecked commands are deleted by Id in the same 1000-id chunks.
                    for (int i = 0; i < Math.Ceiling((NoCheckedCmdIds.Count / 1000.0)); i++)
                    {
                        DB.Delete<SignCmdPermission>().Where(p => NoCheckedCmdIds.Skip(i * 1000).Take(1000).Contains(p.Id)).Execute();
                    }
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 判断某个单据是否需要签名
        /// </summary>
        /// <param name="signature"></param>
        /// <returns></returns>
        public virtual bool CheckIsNeedToSign(SignatureData signature)
        {
            // Passes no creator flag, so any configured row for the command means a signature is
            // required.
            return CheckIsSignCmd(signature.ParentType, signature.EntityType, signature.CommandName, (Platform)signature.Platform);
        }

        /// <summary>
        /// 判断当前人员是否拥有此单据权限签名 /// 
        /// </summary>
        /// <param name="signature"></param>
        /// <returns></returns>
        public virtual bool CheckCanSignByMe(SignatureData signatureData)
        {
            // Passes true, so only rows with IsAllowCreater set count.
            return CheckIsSignCmd(signatureData.ParentType, signatureData.EntityType, signatureData.CommandName, (Platform)signatureData.Platform, true);
        }

        /// <summary>
        /// 判断是否是登录方式签名
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSignByLogin()
        {
            // True only when the electronic signature type config is set to Login.
            return ConfigService.GetConfig(new ElecSignTypeConfig()).ElecSignTypeValue == ElecSignTypeValue.Login;
        }
        /// <summary>
        /// 库存签名命令权限同步
        /// </summary>
        /// <param name="invOrgCode"></param>
        public virtual void SyncSignCmdPermission(int invOrgCode)
        {
            var currentInvOrg = AppRuntime.InvOrg;
            // The target org must differ from the caller's org and must appear among the known org
            // codes. Either failure throws a ValidationException before anything is read or
            // written.
            if (currentInvOrg == invOrgCode)
                throw new ValidationException("同步的库存组织：{0} 不能与当前操作人的库存组织：{1}  一样".L10nFormat(invOrgCode, currentInvOrg));

            var list = AppRuntime.Service.Resolve<IInvOrgCodeService>().GetAllInvOrgCode();

            if(!(list.Any(p => p == invOrgCode)))
                throw new ValidationException("库存组织编码：{0} 不存在".L10nFormat(invOrgCode));


            // Read before AppRuntime.InvOrg is switched, so these are the caller's org
            // permissions.
            var permissions = GetAll<SignCmdPermission>();
            try
            {

                // Switched inside the try block, so the finally block restores the caller's org
                // even if the delete or save throws.
                AppRuntime.InvOrg = invOrgCode;
                using (var scope = DbAccesserFactory.TransactionScope(MedCoreDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    // Removes all rows while the target org is active, then copies each source
                    // row's fields into a fresh entity. The Id is not copied, so every copy is
                    // saved as a new row.
                    DB.Delete<SignCmdPermission>().Execute();


                    var newPermissions = new EntityList<SignCmdPermission>();
                    foreach (var permission in permissions)
                    {
                        var newPermission = new SignCmdPermission();
                        newPermission.ParentEntityName = permission.ParentEntityName;
                        newPermission.EntityType = permission.EntityType;
                        newPermission.OperationKey = permission.OperationKey;
                        newPermission.ParentEntityType = permission.ParentEntityType;
                        newPermission.EntityName = permission.EntityName;
                        newPermission.Platform = permission.Platform;
                        newPermission.IsAllowCreater = permission.IsAllowCreater;
                        newPermissions.Add(newPermission);
                    }
                    RepositoryFactory.Save(newPermissions);
                    scope.Complete();
                }
            }
            finally
            {

                AppRuntime.InvOrg = currentInvOrg;
            }
        }
       
        /// <summary>
        /// 操作人密码验证
        /// </summary>
        /// <param name="userCode"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public virtual SignatureUserInfo SignCheck(string userCode, string password, SignatureData signatureData)
        {
            return null;
        }

        /// <summary>
        /// 保存签名日志信息
        /// </summary>
        /// <param name="info"></param>
        public virtual void SaveLog(SignatureInfo info)
        {
        }

     }
}
