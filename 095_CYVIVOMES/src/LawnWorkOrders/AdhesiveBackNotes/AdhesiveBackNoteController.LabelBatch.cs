/*
 * Turns the item labels named in one batch from the created status to normal in a single bulk
 * update, stamping each changed label's update date.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    public partial class AdhesiveBackNoteController : DomainController
    {
        /// <summary>
        /// 背胶报工（四）生成物料标签：卷上仍为“已创建”的物料标签转为正常标签（一批至多 1000 个标签号）
        /// </summary>
        /// <param name="labels">标签号</param>
        private void HandleLabelBatch(List<string> labels)
        {
            // Only labels still marked created are changed, so labels in any other status stay as
            // they are and a repeated call with the same numbers changes nothing more.
            DB.Update<ItemLabel>()
                .Set(p => p.LabelStatus, LabelStatus.Normal)
                .Set(p => p.UpdateDate, DateTime.Now)
                .Where(p => labels.Contains(p.Label) && p.LabelStatus == LabelStatus.Created)
                .Execute();
        }
    }
}
