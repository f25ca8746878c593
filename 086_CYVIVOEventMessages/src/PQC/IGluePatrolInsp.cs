/*
 * Declares glue patrol inspection operations. Most take one GluePatrolInspEvent and generate,
 * modify on material return, or look up an inspection. Others finish by production note or create
 * inspections in bulk from models.
 */
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.PQC
{
    [Service(FallbackType = typeof(DefaultGluePatrolInsp))]
    public interface IGluePatrolInsp
    {
        DateTime? GetAppointAsnTransactionDate();
        void FinishGluePatrolInsp(double productionNoteId);


        void CreateGlueInsp(List<GluePatrolInspModel> inspModels);

        void GenerateGluePatrolInsp(GluePatrolInspEvent inspEvent);
        void MatRtnModifyGluePatrolInsp(GluePatrolInspEvent inspEvent);

        /// <summary>
        /// The id is nullable, so callers must handle the case where no inspection is found.
        /// </summary>
        double? GetGluePatrolInspId(GluePatrolInspEvent inspEvent);
    }
}
