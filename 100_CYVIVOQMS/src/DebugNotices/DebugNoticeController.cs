/*
 * Moves debug notices through a fixed chain of review stages, and also looks up the current
 * factory, the current user and a production note's process. Stages run from phenomenon
 * description through product, process and preservation analysis to improvement effect. Submit
 * treats the base notice type as one in-memory state machine: it checks the current stage's text,
 * advances InspectionStatus, records who acted and when, appends a detail row for the step and
 * saves the whole card. SubmitSilk and SubmitLawn handle two concrete notice kinds another way. A
 * type string picks one stage, per-stage Yes/No flags take the place of a single status, and
 * single columns are written straight to the database. In those two methods a submit saves a
 * detail row first and then updates the card, while a draft save writes only that stage's text
 * columns.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Tech.Processs;
using CYVIVO.Rbac.Users;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.QMS.DebugNotices;
using CYVIVO.QMS.SilkDebugNotices;
using CYVIVO.QMS.LawnDebugNotices;
 
namespace CYVIVO.QMS.DebugNotices
{
    /// <summary>
    /// Query reads through LINQ, RepositoryFactory saves whole entities and DB issues column-level
    /// updates; none of the three is declared here. Every public method is virtual, so a subclass
    /// can replace one step without copying the others.
    /// </summary>
    public  class DebugNoticeController : DomainController
    {
        /// <summary>
        /// Finds the enterprise for the current inventory organisation: the org is resolved from
        /// the code held in AppRuntime.InvOrg, and the enterprise is then matched on that org's
        /// Name.
        /// </summary>
        public virtual Enterprise GetFactory()
        {
            // The runtime holds an org code rather than an id, and after this call the org's Name
            // is the only link used to reach Enterprise.
            InvOrg invOrg = AppRuntime.Service.Resolve<InvOrgController>().GetByCode(AppRuntime.InvOrg.Value);
            // Matching is by name alone with no ordering, so if several enterprises share the
            // org's name, the query decides which one comes first; no match gives null.
            var queryer = Query<Enterprise>().Where(p=>p.Name== invOrg.Name);
            return queryer.FirstOrDefault();
        }
        /// <summary>
        /// Returns the Employee whose Id equals the signed-in identity, so employee ids and
        /// identity ids must refer to the same record; null when no employee has that id.
        /// </summary>
        public virtual Employee GetUser()
        {
            var queryer = Query<Employee>().Where(p => p.Id == AppRuntime.IdentityId);
            return queryer.FirstOrDefault();
        }
        /// <summary>
        /// Lookup in two steps: the production note by id, then the process named by the note's
        /// ProcessId. Either miss gives null, whether no note has this id or the note's ProcessId
        /// matches no Process.
        /// </summary>
        public virtual Process GetProcess(double ProductionNoteId)
        {
            // FirstOrDefault runs the note query at once, so queryp is already a loaded entity or
            // null before the process query is built from its ProcessId.
            var queryp = Query<ProductionNote>().Where(p=>p.Id== ProductionNoteId).FirstOrDefault();
            if (queryp!=null)
            {
                var queryer = Query<Process>().Where(p => p.Id == queryp.ProcessId);
                return queryer.FirstOrDefault();
            }
            return null;
        }
        /// <summary>
        /// Saves the card through the repository as it stands: no stage text is checked,
        /// InspectionStatus is left alone and no detail row is added, unlike Submit.
        /// </summary>
        public virtual void Save(DebugNoticeBase card)
        {
            RepositoryFactory.Save(card);
        }
        /// <summary>
        /// Moves a base-type notice forward by one stage, chosen by its current InspectionStatus.
        /// The text for that stage must be filled; otherwise a ValidationException is thrown before
        /// the detail is attached or anything is saved. On success the card takes the next status
        /// and records the acting identity and time against the stage just finished. Example: a
        /// card at ProcessAnalysis with its ProcessAnalysis text filled moves to
        /// PreservationAnalysis, with ProcessTorId and ProcessTime set.
        /// </summary>
        public virtual void Submit(DebugNoticeBase card)
        {
            // One timestamp serves the whole call, so the detail's ProcessDate and the stage time
            // on the card always match.
            DateTime SubmitDate = DateTime.Now;
            // The detail comes from the repository for the card's own Details list, so each notice
            // kind gets the detail type that belongs to it rather than a fixed class.
            DebugNoticeDetailBase Detail = RepositoryFactory.Find(card.Details.EntityType).New() as DebugNoticeDetailBase;
            // Ties the detail to this card as its parent, where SubmitSilk and SubmitLawn set
            // DebugNoticeId by hand instead.
            Detail.SetParentEntity(card);
            // Node is read before the branches below change InspectionStatus, so it records the
            // stage being left; NextNode is filled in only after them.
            Detail.Node = card.InspectionStatus;
            Detail.ProcessById = AppRuntime.IdentityId;
            Detail.ProcessDate = SubmitDate;
            // Each branch checks its own text, moves the status one step along the chain and
            // stamps the acting identity and time on the fields of the stage it leaves.
            if (card.InspectionStatus== InspectionStatusEnum.PhenomenonDescription)
            {
                // The message goes through L10N, so the text the user sees depends on the active
                // localisation.
                if (card.PhDescription == "")
                    throw new Domain.Validation.ValidationException("请填写异常现象描述。".L10N());
                // The new status is the next stage, while the inspector stamp set below belongs to
                // the description stage just completed.
                card.InspectionStatus = InspectionStatusEnum.ProductAnalysis;
                card.PhInspectorId = AppRuntime.IdentityId;
                card.PhInspectime = SubmitDate;
            }
            else if (card.InspectionStatus == InspectionStatusEnum.ProductAnalysis)
            {
                // Same pattern for the product stage: its analysis text is required and the card
                // moves on to ProcessAnalysis.
                if (card.ProductAnalysis == "")
                    throw new Domain.Validation.ValidationException("请填写现场领班分析及处理过程。".L10N());
                card.InspectionStatus = InspectionStatusEnum.ProcessAnalysis;
                card.ProductTorId = AppRuntime.IdentityId;
                card.ProductTime = SubmitDate;
            }
            else if (card.InspectionStatus == InspectionStatusEnum.ProcessAnalysis)
            {
                // The process stage needs its own analysis text and leads on to
                // PreservationAnalysis.
                if (card.ProcessAnalysis == "")
                    throw new Domain.Validation.ValidationException("请填写工艺员分析及处理过程。".L10N());
                card.InspectionStatus = InspectionStatusEnum.PreservationAnalysis;
                card.ProcessTorId = AppRuntime.IdentityId;
                card.ProcessTime = SubmitDate;
            }
            else if (card.InspectionStatus == InspectionStatusEnum.PreservationAnalysis)
            {
                // The preservation stage needs its text and leads on to ImprovementEffect, the
                // only stage that can send a card back.
                if (card.PreservatAnalysis == "")
                    throw new Domain.Validation.ValidationException("请填写保全组长分析及处理过程。".L10N());
                card.InspectionStatus = InspectionStatusEnum.ImprovementEffect;
                card.PreservatTorId = AppRuntime.IdentityId;
                card.PreservatTime = SubmitDate;
            }
            else if (card.InspectionStatus == InspectionStatusEnum.ImprovementEffect)
            {
                // The effect text is required whether the result is a pass or a failure.
                if (card.ImproveEffect == "")
                    throw new Domain.Validation.ValidationException("请填写改善效果确认。".L10N());
                // Only this stage copies the pass or fail result onto the detail, so the history
                // shows why the card closed or went back.
                Detail.EffectResult = card.EffectResult;
                // A Failed result with a reject node sends the card back to that node; a pass, or
                // a failure without a reject node, closes it. Example: Failed with
                // EffectRejectNode ProductAnalysis gives ProductAnalysis, and Failed with
                // EffectRejectNode null gives Closed.
                card.InspectionStatus = (card.EffectRejectNode != null && card.EffectResult == InspectionResult.Failed) ? card.EffectRejectNode.Value : InspectionStatusEnum.Closed;
                card.ImproveTorId = AppRuntime.IdentityId;
                card.ImproveTime = SubmitDate;
            }
            // Set after the branches, so NextNode holds the status just reached; together with
            // Node it records both ends of the step.
            Detail.NextNode = card.InspectionStatus;
            // The history row is added to the card's collection and goes to the database with the
            // card in the single save call below.
            card.Details.Add(Detail);
            RepositoryFactory.Save(card);
        }

        /// <summary>
        /// Works on one stage of a silk notice, chosen by Type: "ph", "product", "process",
        /// "preservation" or "effect". No InspectionStatus is read or written here; each stage has
        /// its own Yes/No flag instead. An IsSubmit of "1" is a real submit, and any other value,
        /// null included, saves the stage text as a draft without a flag, stamp or detail row. The
        /// card object is never assigned to; only the listed columns of the row whose Id equals
        /// card.Id change.
        /// </summary>
        public virtual void SubmitSilk(SilkDebugNotice card, string IsSubmit,string Type)
        {
            // The Type checks are separate ifs using exact, case-sensitive matches, so at most one
            // runs and any other Type value writes nothing.
            if (Type == "ph")
            {
                if (IsSubmit == "1")
                {
                    // The check runs before the detail is saved, so a rejected submit leaves both
                    // the detail and the card row unwritten.
                    if (card.PhDescription == "")
                        throw new Domain.Validation.ValidationException("请填写异常现象描述。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    // This detail is a plain new object tied to the card only through
                    // DebugNoticeId, and only Node is set, not NextNode.
                    SilkDebugNoticeDetail Detail = new SilkDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.PhenomenonDescription;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    // The detail row is written as its own save before the card update below.
                    RepositoryFactory.Save(Detail);
                    // Besides the description, this stage also writes ColorMasterBatch, ItemId and
                    // ExceptionQty, on both submit and draft; IsPhenomenon set to Yes marks the
                    // stage done.
                    DB.Update<SilkDebugNotice>()
                    .Set(p => p.PhDescription, card.PhDescription)
                    .Set(p => p.IsPhenomenon, YesNo.Yes)
                    .Set(p => p.ColorMasterBatch, card.ColorMasterBatch)
                    .Set(p => p.ItemId, card.ItemId)
                    .Set(p => p.ExceptionQty, card.ExceptionQty)
                    .Set(p => p.PhInspectorId, AppRuntime.IdentityId)
                    .Set(p => p.PhInspectime, SubmitDate)
                    .Where(p => p.Id == card.Id)
                    .Execute();
                }
                else
                {
                    // Draft save: the same data columns, but no flag, no inspector stamp and no
                    // detail row.
                    DB.Update<SilkDebugNotice>()
                    .Set(p => p.PhDescription, card.PhDescription)
                    .Set(p => p.ColorMasterBatch, card.ColorMasterBatch)
                    .Set(p => p.ItemId, card.ItemId)
                    .Set(p => p.ExceptionQty, card.ExceptionQty)
                    .Where(p => p.Id == card.Id)
                    .Execute();
                }
            }
            // The product stage follows the ph pattern with just its own analysis text, flag and
            // stamp.
            if (Type== "product")
            {
                if (IsSubmit == "1")
                {
                    if (card.ProductAnalysis == "")
                        throw new Domain.Validation.ValidationException("请填写现场领班分析及处理过程。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    SilkDebugNoticeDetail Detail = new SilkDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.ProductAnalysis;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    RepositoryFactory.Save(Detail);
                    // IsProduct set to Yes marks this stage done, and the acting identity and time
                    // are stored with it.
                    DB.Update<SilkDebugNotice>()
                   .Set(p => p.ProductAnalysis, card.ProductAnalysis)
                   .Set(p => p.IsProduct, YesNo.Yes)
                   .Set(p => p.ProductTorId, AppRuntime.IdentityId)
                   .Set(p => p.ProductTime, SubmitDate)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
                else
                {
                    // A draft writes only the analysis text, so the stage stays open.
                    DB.Update<SilkDebugNotice>()
                   .Set(p => p.ProductAnalysis, card.ProductAnalysis)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
            }
            // The process stage pairs its text with the IsProcess flag.
            if (Type == "process")
            {
                if (IsSubmit == "1")
                {
                    if (card.ProcessAnalysis == "")
                        throw new Domain.Validation.ValidationException("请填写工艺员分析及处理过程。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    SilkDebugNoticeDetail Detail = new SilkDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.ProcessAnalysis;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    RepositoryFactory.Save(Detail);
                    DB.Update<SilkDebugNotice>()
                   .Set(p => p.ProcessAnalysis, card.ProcessAnalysis)
                   .Set(p => p.IsProcess, YesNo.Yes)
                   .Set(p => p.ProcessTorId, AppRuntime.IdentityId)
                   .Set(p => p.ProcessTime, SubmitDate)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
                else
                {
                    // A draft here leaves IsProcess and the stamps as they were.
                    DB.Update<SilkDebugNotice>()
                   .Set(p => p.ProcessAnalysis, card.ProcessAnalysis)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
            }
            // The preservation stage pairs its text with the IsPreservation flag.
            if (Type == "preservation")
            {
                if (IsSubmit == "1")
                {
                    if (card.PreservatAnalysis == "")
                        throw new Domain.Validation.ValidationException("请填写保全组长分析及处理过程。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    SilkDebugNoticeDetail Detail = new SilkDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.PreservationAnalysis;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    RepositoryFactory.Save(Detail);
                    DB.Update<SilkDebugNotice>()
                   .Set(p => p.PreservatAnalysis, card.PreservatAnalysis)
                   .Set(p => p.IsPreservation, YesNo.Yes)
                   .Set(p => p.PreservatTorId, AppRuntime.IdentityId)
                   .Set(p => p.PreservatTime, SubmitDate)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
                else
                {
                    // A draft here leaves IsPreservation and the stamps as they were.
                    DB.Update<SilkDebugNotice>()
                   .Set(p => p.PreservatAnalysis, card.PreservatAnalysis)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
            }

            // The effect stage is the only one that can reopen earlier stages, which it does by
            // clearing their flags.
            if (Type == "effect")
            {
                if (IsSubmit == "1")
                {
                    // The text is checked before the detail is saved, so a missing effect text
                    // writes nothing.
                    if (card.ImproveEffect == "")
                        throw new Domain.Validation.ValidationException("请填写改善效果确认。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    SilkDebugNoticeDetail Detail = new SilkDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.ImprovementEffect;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    RepositoryFactory.Save(Detail);
                    // The reject path needs both a reject node and a Failed result; a pass, or a
                    // failure without a reject node, takes the else branch and marks the effect
                    // stage done.
                    if (card.EffectRejectNode != null && card.EffectResult == InspectionResult.Failed)
                    {
                        // Each reject target clears IsImprovement and that target's own flag and
                        // keeps every other flag. Example: Failed with EffectRejectNode
                        // ProcessAnalysis sets IsImprovement and IsProcess to No, while
                        // IsPhenomenon, IsProduct and IsPreservation keep their values.
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.PhenomenonDescription)
                        {
                            DB.Update<SilkDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.IsPhenomenon, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                        // Sending the notice back to the product stage clears IsProduct, so that
                        // analysis has to be submitted again.
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.ProductAnalysis)
                        {
                            DB.Update<SilkDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.IsProduct, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                        // Sending it back to the process stage clears IsProcess.
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.ProcessAnalysis)
                        {
                            DB.Update<SilkDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.IsProcess, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                        // Sending it back to the preservation stage clears IsPreservation.
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.PreservationAnalysis)
                        {
                            DB.Update<SilkDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.IsPreservation, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                        // Sending it back to the effect stage clears only IsImprovement, so just
                        // this stage has to be submitted again.
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.ImprovementEffect)
                        {
                            DB.Update<SilkDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                    }
                    else
                    {
                        // The result and reject node are stored as they were given, even on this
                        // completing path, and IsImprovement set to Yes closes the effect stage.
                        DB.Update<SilkDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.Yes)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                    }
                }
                else
                {
                    // A draft stores the effect text, result and reject node but leaves
                    // IsImprovement and the stamps alone.
                    DB.Update<SilkDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                }
            }
        }
        /// <summary>
        /// Handles the stages of a lawn notice the same way SubmitSilk does, with two differences:
        /// submit is chosen by a bool instead of the string "1", and the ph stage writes only the
        /// description, not ColorMasterBatch, ItemId or ExceptionQty.
        /// </summary>
        public virtual void SubmitLawn(LawnDebugNotice card, bool isSubmit, string type)
        {
            // type is matched exactly, as in SubmitSilk, so any other value leaves the row as it
            // is.
            if (type == "ph")
            {
                if (isSubmit)
                {
                    if (card.PhDescription == "")
                        throw new Domain.Validation.ValidationException("请填写异常现象描述。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    LawnDebugNoticeDetail Detail = new LawnDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.PhenomenonDescription;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    // The detail is saved ahead of the card update; a failed check above stops
                    // both writes.
                    RepositoryFactory.Save(Detail);
                    // Sets IsPhenomenon to Yes and stores the acting identity and time along with
                    // the description.
                    DB.Update<LawnDebugNotice>()
                    .Set(p => p.PhDescription, card.PhDescription)
                    .Set(p => p.IsPhenomenon, YesNo.Yes)
                    .Set(p => p.PhInspectorId, AppRuntime.IdentityId)
                    .Set(p => p.PhInspectime, SubmitDate)
                    .Where(p => p.Id == card.Id)
                    .Execute();
                }
                else
                {
                    // A draft writes only the description text.
                    DB.Update<LawnDebugNotice>()
                    .Set(p => p.PhDescription, card.PhDescription)
                    .Where(p => p.Id == card.Id)
                    .Execute();
                }
            }
            // The product stage pairs its text with IsProduct.
            if (type == "product")
            {
                if (isSubmit)
                {
                    if (card.ProductAnalysis == "")
                        throw new Domain.Validation.ValidationException("请填写现场领班分析及处理过程。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    LawnDebugNoticeDetail Detail = new LawnDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.ProductAnalysis;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    RepositoryFactory.Save(Detail);
                    DB.Update<LawnDebugNotice>()
                   .Set(p => p.ProductAnalysis, card.ProductAnalysis)
                   .Set(p => p.IsProduct, YesNo.Yes)
                   .Set(p => p.ProductTorId, AppRuntime.IdentityId)
                   .Set(p => p.ProductTime, SubmitDate)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
                else
                {
                    DB.Update<LawnDebugNotice>()
                   .Set(p => p.ProductAnalysis, card.ProductAnalysis)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
            }
            // The process stage pairs its text with IsProcess.
            if (type == "process")
            {
                if (isSubmit)
                {
                    if (card.ProcessAnalysis == "")
                        throw new Domain.Validation.ValidationException("请填写工艺员分析及处理过程。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    LawnDebugNoticeDetail Detail = new LawnDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.ProcessAnalysis;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    RepositoryFactory.Save(Detail);
                    DB.Update<LawnDebugNotice>()
                   .Set(p => p.ProcessAnalysis, card.ProcessAnalysis)
                   .Set(p => p.IsProcess, YesNo.Yes)
                   .Set(p => p.ProcessTorId, AppRuntime.IdentityId)
                   .Set(p => p.ProcessTime, SubmitDate)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
                else
                {
                    DB.Update<LawnDebugNotice>()
                   .Set(p => p.ProcessAnalysis, card.ProcessAnalysis)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
            }
            // The preservation stage pairs its text with IsPreservation.
            if (type == "preservation")
            {
                if (isSubmit)
                {
                    if (card.PreservatAnalysis == "")
                        throw new Domain.Validation.ValidationException("请填写保全组长分析及处理过程。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    LawnDebugNoticeDetail Detail = new LawnDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.PreservationAnalysis;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    RepositoryFactory.Save(Detail);
                    DB.Update<LawnDebugNotice>()
                   .Set(p => p.PreservatAnalysis, card.PreservatAnalysis)
                   .Set(p => p.IsPreservation, YesNo.Yes)
                   .Set(p => p.PreservatTorId, AppRuntime.IdentityId)
                   .Set(p => p.PreservatTime, SubmitDate)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
                else
                {
                    DB.Update<LawnDebugNotice>()
                   .Set(p => p.PreservatAnalysis, card.PreservatAnalysis)
                   .Where(p => p.Id == card.Id)
                   .Execute();
                }
            }

            // The effect stage can reopen earlier lawn stages by clearing their flags.
            if (type == "effect")
            {
                if (isSubmit)
                {
                    if (card.ImproveEffect == "")
                        throw new Domain.Validation.ValidationException("请填写改善效果确认。".L10N());
                    DateTime SubmitDate = DateTime.Now;
                    LawnDebugNoticeDetail Detail = new LawnDebugNoticeDetail();
                    Detail.Node = InspectionStatusEnum.ImprovementEffect;
                    Detail.ProcessById = AppRuntime.IdentityId;
                    Detail.ProcessDate = SubmitDate;
                    Detail.DebugNoticeId = card.Id;
                    RepositoryFactory.Save(Detail);
                    // The reject rule is the same as in SubmitSilk: a Failed result with a reject
                    // node clears IsImprovement and the target stage's flag, and any other outcome
                    // completes the stage.
                    if (card.EffectRejectNode != null && card.EffectResult == InspectionResult.Failed)
                    {
                        // Example: a reject to PhenomenonDescription sets IsImprovement and
                        // IsPhenomenon to No, so the description must be submitted again before
                        // the later stages follow.
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.PhenomenonDescription)
                        {
                            DB.Update<LawnDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.IsPhenomenon, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.ProductAnalysis)
                        {
                            DB.Update<LawnDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.IsProduct, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.ProcessAnalysis)
                        {
                            DB.Update<LawnDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.IsProcess, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.PreservationAnalysis)
                        {
                            DB.Update<LawnDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.IsPreservation, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                        // A reject to ImprovementEffect clears only IsImprovement.
                        if (card.EffectRejectNode.Value == InspectionStatusEnum.ImprovementEffect)
                        {
                            DB.Update<LawnDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.No)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                        }
                    }
                    else
                    {
                        // The completing path stores the result and reject node as given and sets
                        // IsImprovement to Yes.
                        DB.Update<LawnDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Set(p => p.IsImprovement, YesNo.Yes)
                              .Set(p => p.ImproveTorId, AppRuntime.IdentityId)
                              .Set(p => p.ImproveTime, SubmitDate)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                    }
                }
                else
                {
                    // A draft stores the text, result and reject node without changing the flag or
                    // the stamps.
                    DB.Update<LawnDebugNotice>()
                              .Set(p => p.ImproveEffect, card.ImproveEffect)
                              .Set(p => p.EffectResult, card.EffectResult)
                              .Set(p => p.EffectRejectNode, card.EffectRejectNode)
                              .Where(p => p.Id == card.Id)
                              .Execute();
                }
            }
        }
    }
}
