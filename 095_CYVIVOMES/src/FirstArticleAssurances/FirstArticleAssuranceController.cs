/*
 * Creates, queries and edits the first-article confirmation records of a production note. When
 * GetFirstArticleAssurance finds no records for a note, it generates one for each preparation item
 * of the note's process, saves them and reads them back. GetFirstArticleAssurances calls it first,
 * so a paged list query always triggers generation for an empty note. There are two sets of audit
 * methods. The id-based ones reload each record, require a result or a value, and save inside one
 * transaction. The list-based ones change the entities passed in and save them in a single batch.
 * Every audit stamps the current identity as confirmer and sets the state to Audit or Save.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.PrenatalPreparas;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.MES.ProductionNotes;
using System.Data;
using System.Linq;
using CYVIVO.Resources.Employees;


namespace CYVIVO.MES.FirstArticleAssurances
{
    public class FirstArticleAssuranceController : DomainController
    {
        /// <summary>
        /// 获取生产通知单的首件确认列表
        /// </summary>
        /// <param name="prodNoteId"></param>
        /// <param name="type">1 自检  2 终检</param>
        /// <returns></returns>
        public virtual EntityList<FirstArticleAssurance> GetFirstArticleAssurance(double prodNoteId, int type)
        {
            var entityQueryer = Query<FirstArticleAssurance>().Where(p => p.ProductionNoteId == prodNoteId);
            var lists = entityQueryer.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            // An empty result is what triggers generation; once a note has any records, later
            // calls skip generation.
            if (lists == null || lists.Count == 0)
            {
                // For example, if the note's process has three preparation items, the first call
                // saves three records and the query below returns them. If the note is missing,
                // nothing is saved, an empty list comes back, and the next call tries to generate
                // again.
                GenerateFirstArticleAssurance(prodNoteId);
            }
            // The query is rebuilt after generation so that the records just saved are included in
            // the result.
            var prodNote = Query<FirstArticleAssurance>().Where(
                p => p.ProductionNoteId == prodNoteId);
            if (type == 2)
            {
                var emp = RF.GetById<Employee>(AppRuntime.Identity.Id);
                prodNote.Where(p => (p.PrenatalPrepara.ConfirmEnterprise )== emp.ConfirmEnterprise);
            }
            var result = prodNote.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 生成首件确认列表
        /// </summary>
        /// <param name="prodNoteId"></param>
        private void GenerateFirstArticleAssurance(double prodNoteId)
        {
            var prodNote = RF.GetById<ProductionNote>(prodNoteId,
                new EagerLoadOptions().LoadWithViewProperty());
            // If the production note does not exist, the method returns without saving anything.
            if (prodNote == null) { return; }
            var resultFirstArticleAssurance = new EntityList<FirstArticleAssurance>();
            // Each preparation item whose ProcessId matches the note's process yields one record.
            // If no items match, an empty list is saved.
            var prenatalPreparas = Query<PrenatalPrepara>().Where(
                p => p.ProcessId == prodNote.ProcessId).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            foreach (var prenatalPrepara in prenatalPreparas)
            {
                var firstArticleCheck = new FirstArticleAssurance();
                firstArticleCheck.ProductionNoteId = prodNoteId;
                firstArticleCheck.PrenatalPreparaId = prenatalPrepara.Id;
                //定性项目为定性，其余为定量
                firstArticleCheck.ConfirmType = prenatalPrepara.ConfirmType == ConnfirmTypeEnum.Qualitative
                    ? CheckTag.Qualitative : CheckTag.Quantitative;
               
                resultFirstArticleAssurance.Add(firstArticleCheck);
            }
            // All generated records are saved together in one Save call.
            RepositoryFactory.Save(resultFirstArticleAssurance);
        }
        
        /// <summary>
        /// 审核FFA
        /// </summary>
        /// <param name="planIdList"></param>
        /// <returns></returns>
        public virtual void AuditFFA( List<double> planIdList)
        {

            // Complete is only reached after every id in the list passes the check, so a
            // validation exception leaves the scope uncompleted and the saves made earlier in the
            // loop are not committed.
            using (var transaction = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                foreach (var planId in planIdList)
                {
                    var ffa = RF.GetById<FirstArticleAssurance>(planId);
                    // A record needs at least one of ResultValue or FfaConfirmResult; it fails
                    // only when both are null.
                    if (ffa.ResultValue==null && ffa.FfaConfirmResult==null)
                    {
                      throw new ValidationException("确认结果和数值不能同时为空".L10N());
                    }
                    ffa.ComfirmById = AppRuntime.IdentityId;
                    ffa.FfaState = FfaState.Audit;
                    RepositoryFactory.Save(ffa);
                }
                transaction.Complete();
            }
        }
        
        /// <summary>
        /// 取消审核FFA
        /// </summary>
        /// <param name="planIdList"></param>
        /// <returns></returns>
        public virtual void CancelAuditFFA( List<double> planIdList)
        {

            using (var transaction = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                foreach (var planId in planIdList)
                {
                    var ffa = RF.GetById<FirstArticleAssurance>(planId);
                    // Cancelling uses the same value check as auditing and also replaces the
                    // confirmer with the current user before setting the state back to Save.
                    if (ffa.ResultValue==null && ffa.FfaConfirmResult==null)
                    {
                        throw new ValidationException("确认结果和数值不能同时为空".L10N());
                    }
                    ffa.ComfirmById = AppRuntime.IdentityId;
                    ffa.FfaState = FfaState.Save;
                    RepositoryFactory.Save(ffa);
                }
                transaction.Complete();
            }
        }


        /// <summary>
        ///  首件维护界面查询
        /// </summary>
        /// <param name="type">1 自检  2 终检</param>
        /// <param name="prodNoteId"></param>
        /// <param name="checkTag"></param>
        /// <param name="confirmEnterprise"></param>
        /// <param name="processId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<FirstArticleAssurance> GetFirstArticleAssurances(double prodNoteId, int type,
            CheckTag checkTag, ConfirmEnterpriseEnum confirmEnterprise, double processId, PagingInfo pagingInfo)
        {
            //列表显示之前先检查是否生成了首件确认单
            this.GetFirstArticleAssurance(prodNoteId, type);
            // Rows are selected by production note and by the confirm type that the caller passes
            // in.
            var query = Query<FirstArticleAssurance>().Where(p => p.ProductionNoteId == prodNoteId && p.ConfirmType == checkTag);
           
            query.Join< PrenatalPrepara>((x, y) => x.PrenatalPreparaId == y.Id && y.ConfirmEnterprise == confirmEnterprise&&y.ProcessId == processId);
            
           
            // Results are paged by pagingInfo and loaded with view properties, so
            // ConfirmEnterprise, ConfirmProject, Standard and ComfirmByName are filled.
            return query.ToList(pagingInfo,new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存定性和定量
        /// </summary>
        /// <param name="qualitativeFirstArticleList"></param>
        /// <param name="QuantitativeFirstArticleList"></param>
        public virtual void SaveFirstArticleAssurances(List<FirstArticleAssurance> qualitativeFirstArticleList,
            List<FirstArticleAssurance> QuantitativeFirstArticleList)
        {
            // Both input lists are merged so that a single Save call writes them together; if both
            // are empty, nothing is saved.
            var qualitativeFirstarticleLists = new EntityList<FirstArticleAssurance>();
            foreach (var first in qualitativeFirstArticleList)
            {
                qualitativeFirstarticleLists.Add(first);
            }
            foreach (var first in QuantitativeFirstArticleList)
            {
                qualitativeFirstarticleLists.Add(first);
            }
            if (qualitativeFirstarticleLists.Count > 0)
            {
                RepositoryFactory.Save(qualitativeFirstarticleLists);
            }
        }


        /// <summary>
        /// 获取数据库时间
        /// </summary>
        /// <returns></returns>
        public virtual DateTime GetDbTime()
        {
            // Returns the database server's time rather than the local clock.
            var result = RepositoryFactory.Find<FirstArticleAssurance>().GetDbTime();
            return result;
        }

        
        /// <summary>
        /// 审核首件
        /// </summary>
        /// <param name="qualitativeFirstArticleList"></param>
        /// <param name="QuantitativeFirstArticleList"></param>
        /// <returns></returns>
        public virtual string AuditFirstArticleAssurances(List<FirstArticleAssurance> qualitativeFirstArticleList,
            List<FirstArticleAssurance> QuantitativeFirstArticleList)
        {
            var entities = new EntityList<FirstArticleAssurance>();
            // The identity is read once, so every record in both lists gets the same confirmer.
            var identityId = AppRuntime.IdentityId;
            // The null-conditional operator makes the returned name null when no employee matches
            // the identity; the records are still saved in that case.
            string name = RF.GetById<Employee>(identityId)?.Name;
            foreach (var first in qualitativeFirstArticleList)
            {
                first.FfaState = FfaState.Audit;
                first.ComfirmById = identityId;
                entities.Add(first);
            }

            foreach (var first in QuantitativeFirstArticleList)
            {
                first.FfaState = FfaState.Audit;
                first.ComfirmById = identityId;
                entities.Add(first);
            }

            if (entities.Count > 0)
            {
                RepositoryFactory.Save(entities);
            }

            // Returns the confirmer's name.
            return name;
        }

        /// <summary>
        /// 取消审核首件
        /// </summary>
        /// <param name="qualitativeFirstArticleList"></param>
        /// <param name="QuantitativeFirstArticleList"></param>
        public virtual void CancelAuditFirstArticleAssurances(List<FirstArticleAssurance> qualitativeFirstArticleList,
            List<FirstArticleAssurance> QuantitativeFirstArticleList)
        {
            // Sets the state back to Save and stamps the current user. Unlike CancelAuditFFA, it
            // checks no values and works on the passed entities rather than reloading them by id.
            var entities = new EntityList<FirstArticleAssurance>();
            var identityId = AppRuntime.IdentityId;
            string name = RF.GetById<Employee>(identityId)?.Name;
            foreach (var first in qualitativeFirstArticleList)
            {
                first.FfaState = FfaState.Save;
                first.ComfirmById = identityId;
                entities.Add(first);
            }

            foreach (var first in QuantitativeFirstArticleList)
            {
                first.FfaState = FfaState.Save;
                first.ComfirmById = identityId;
                entities.Add(first);
            }

            if (entities.Count > 0)
            {
                RepositoryFactory.Save(entities);
            }
        }
    }
}
