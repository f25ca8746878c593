/*
 * Clears the over-production number on a batch of production notes, rejecting the whole batch if
 * any note lacks one, then saves the cleared notes in one MES transaction.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.MES.ProductionNotes;
using System.Collections.Generic;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using System.Linq;
using System;
using System.Data;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        public virtual void CancelOverProduct(List<double> ids)
        {
            var prodNotes = Query<ProductionNote>().Where(p => ids.Contains(p.Id)).ToList();
            // This check runs before the transaction opens. Ids that match no note are skipped,
            // and an empty list raises no error here.
            if (prodNotes.Any(p => p.OverProductionNo.IsNullOrEmpty())) throw new ValidationException("只有已套产，才允许取消套产".L10N());

            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                prodNotes.ForEach(x => x.OverProductionNo = null);
                RepositoryFactory.Save(prodNotes);

                tran.Complete();
            }
        }
    }
}
