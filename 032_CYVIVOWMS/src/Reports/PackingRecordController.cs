/*
 * Builds the packing record report. It reads the Id of each PackingRecordLabel row, then loads the
 * PackingLabelEx labels whose own Id or RootId is among those Ids and that also match the text
 * filters in PackingRecordCriteria. Each loaded label becomes one PackingRecordReport row. The row
 * is linked to its root label through TreePId, so the result forms a tree of packages and the
 * labels inside them. PackingRecordCriteria.Fetch is what calls in here.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Common;
using CYVIVO.Core.Labels;
namespace CYVIVO.WMS.Reports
{
    public class PackingRecordController : DomainController
    {
        public virtual EntityList<PackingRecordReport> GetPackingRecordReports(PackingRecordCriteria criteria)
        {
            var lbs = Query<PackingRecordLabel>();
            if (criteria.CreateDate.BeginValue.HasValue) lbs.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue) lbs.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            var viewModels = new EntityList<PackingRecordReport>();

            // The label Ids are read into memory so they can be handed, a subset at a time, to the
            // query below.
            var ids = lbs.Select(p => p.Id).ToList<double>();

            // This starts as null, and each filled-in criterion is ANDed onto it, so a blank field
            // adds no condition. Every text filter is a substring match through Contains.
            Expression<Func<PackingLabelEx, bool>> exp = null;

            // The package number filter matches either the parent package number or the label's
            // own number.
            if (!criteria.PackageNo.IsNullOrEmpty()) exp = exp.And(p => p.PackageNo.Contains(criteria.PackageNo) || p.No.Contains(criteria.PackageNo));
            if (!criteria.No.IsNullOrEmpty()) exp = exp.And(p => p.No.Contains(criteria.No));
            if (!criteria.AsnNo.IsNullOrEmpty()) exp = exp.And(p => p.AsnNo.Contains(criteria.AsnNo));
            if (!criteria.ItemCode.IsNullOrEmpty()) exp = exp.And(p => p.Item.Code.Contains(criteria.ItemCode));
            if (!criteria.ItemName.IsNullOrEmpty()) exp = exp.And(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.SpecificationModel.IsNotEmpty())
                exp = exp.And(p => p.Item.SpecificationModel.Contains(criteria.SpecificationModel));
            if (!criteria.LotCode.IsNullOrEmpty()) exp = exp.And(p => p.Lot.Contains(criteria.LotCode));
            if (!criteria.ProductBatch.IsNullOrEmpty()) exp = exp.And(p => p.ProductBatch.Contains(criteria.ProductBatch));

            var entitys = ids.SplitContains(tmpIds =>
                 {
                     // tmpIds is the subset of Ids for this call. A label qualifies when its Id is
                     // in the subset or its RootId is, so a root is loaded together with the
                     // labels under it. The labels are loaded with their view properties
                     // eager-loaded.
                     var chunkExp = exp.And(p => tmpIds.Contains(p.Id) || tmpIds.Contains(p.RootId));
                     return Query<PackingLabelEx>().Where(chunkExp).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                 }

                );


            entitys.ForEach(e =>
            {
                var viewModel = new PackingRecordReport();
                // The Id, as a string, is the tree node key that child rows point to through
                // TreePId.
                viewModel.Id = e.Id.ToString();

                viewModel.PackingLabelId = e.Id;
                // A label whose RootId differs from its Id is a child. For example, Id 7 with
                // RootId 3 gets TreePId "3", keeps its PackageNo and shows its own No as LabelNo.
                // A root (Id 3, RootId 3) gets an empty TreePId, shows its own No as the package
                // number and has no label number.
                if (e.RootId != e.Id)
                {
                    viewModel.TreePId = e.RootId.ToString();
                    viewModel.PackageNo = e.PackageNo;
                    viewModel.LabelNo = e.No;
                }
                else
                {
                    viewModel.TreePId = "";
                    viewModel.PackageNo = e.No;
                    viewModel.LabelNo = "";
                }
                viewModel.Qty = e.Qty;//数量 
                viewModel.PackedQty = e.PackedQty;  //包内数量
                viewModel.ItemCode = e.ItemCode;
                viewModel.ItemName = e.ItemName;
                viewModel.SpecificationModel = e.ItemSpecificationModel;
                viewModel.PackingTypeName = e.PackingTypeName;
                viewModel.ItemPackageRuleName = e.ItemPackageRuleName;
                viewModel.ProductionDate = e.ProductionDate;
                viewModel.InvalidDate = e.InvalidDate;
                viewModel.CollectTime = e.CollectTime;
                viewModel.ProductBatch = e.ProductBatch;
                viewModel.Lot = e.Lot;
                viewModel.LotAtt05 = e.LotAtt05;
                viewModel.LotAtt06 = e.LotAtt06;
                viewModel.LotAtt07 = e.LotAtt07;
                viewModel.LotAtt08 = e.LotAtt08;
                viewModel.LotAtt09 = e.LotAtt09;
                viewModel.LotAtt10 = e.LotAtt10;
                viewModel.LotAtt11 = e.LotAtt11;
                viewModel.LotAtt12 = e.LotAtt12;
                viewModel.AsnNo = e.AsnNo;
                viewModel.SourceData = e.SourceData;   //客户单号
                viewModel.CreateDate = e.CreateDate;

                viewModels.Add(viewModel);
            });

            return viewModels;
        }
    }
}
