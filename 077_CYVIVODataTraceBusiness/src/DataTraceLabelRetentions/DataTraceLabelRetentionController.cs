/*
 * Reads, creates and syncs label retention bills, and handles the sample images stored as
 * retention default photos. A pushed message enters through SynDataTrace, which creates the bill
 * and then registers it in the trace main detail list inside one transaction. Lookups by trace
 * main data id serve the workflow activity and the entity provider. The photo methods convert
 * images between data URL strings and byte arrays.
 */
using System;
using System.Linq;
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.LabelRetention;
using CYVIVO.Resources;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
  public class DataTraceLabelRetentionController : DomainController
  {

    /// <summary>
    /// Returns the first bill for the main data id with view properties eager-loaded, or null when
    /// there is none.
    /// </summary>
    public virtual DataTraceLabelRetention GetDataTraceLabelRetention(double traceMainDataId)
    {
      return Query<DataTraceLabelRetention>().Where(p => p.TraceMainDataId == traceMainDataId)
        .FirstOrDefault(options: new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
    }
  

    public virtual void SynDataTrace(LabelRetentionMsg msg, TraceMainData mainData)
    {

      // The bill save and the detail sync share one transaction on the trace business connection;
      // Complete is reached only after both steps return.
      using (var transactionScope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
      {
        // Can return without saving when the work order is not found; the detail sync below still
        // runs, marked as not finished.
        this.CreateDataTraceLabelRetention(msg, mainData);

        //同步主数据列表
        AppRuntime.Service.Resolve<TraceMainDtlController>()
          .SyncTraceMainDtl(new TraceMainDtlMsg
                               {
                                 TraceMainDataId = mainData.Id,
          EntityType = typeof(DataTraceLabelRetention).FullName, 
                                 IsFinish = false
          });

        transactionScope.Complete();
      }
    }

    void CreateDataTraceLabelRetention(LabelRetentionMsg msg, TraceMainData mainData)
    {
      var workOrder = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);
      // An unknown work order id is skipped silently instead of raising an error.
      if (workOrder == default)
        return;

      // Product and order fields are copied from the work order into the bill's own columns, and
      // the audit state starts as not audited.
      var entity = new DataTraceLabelRetention
      {
        TraceMainDataId = mainData.Id,
        DocumentNo = AppRuntime.Service.Resolve<CatalogController>()
          .GetCatalog("EAPPROVAL_DOCUMENT", "样品留样标签")?.Name ?? "",
        WorkOrderId  = msg.WorkOrderId,
        ItemId = workOrder.ProductId,
        ItemName = workOrder.ProductName,
        ProductModelCode = workOrder.ProductModelCode,
        ProductModelName = workOrder.ProductModelName,
        ItemModel = workOrder.Product.SpecificationModel,
        ErpWorkOrderNo = workOrder.ErpWorkOrderNo,
        ErpWorkOrderLineNo = workOrder.ErpWorkOrderLineNo,
        AuditState = DataTraceAuditState.未审核
      };
      RepositoryFactory.Save(entity);
    }

    /// <summary>
    /// Expects a data URL such as "data:image/png;base64,AAAA". Splitting on the comma leaves the
    /// header in part 0 and the Base64 payload in part 1, which is decoded to bytes. A string with
    /// no comma has no part 1, so the indexing throws. fileName is stored as the suffix that
    /// getSignPhoto later puts after "data:image/".
    /// </summary>
    public virtual void RetentionUploadImage(double id, string fileContent, string fileName)
    {
      var retentionDefaultPhoto = RF.GetById<RetentionDefaultPhoto>(id);
      var fileContents = fileContent.Split(',');
      var img = Convert.FromBase64String(fileContents[1]);
      retentionDefaultPhoto.SingPhoto = img;
      retentionDefaultPhoto.FileSuffix = fileName;
      RepositoryFactory.Save(retentionDefaultPhoto);
    }

    /// <summary>
    /// Rebuilds a data URL from the stored bytes. With FileSuffix "png", the result is
    /// "data:image/png;base64," followed by the Base64 of the image. A record with no bytes raises
    /// a validation error instead.
    /// </summary>
    public virtual string getSignPhoto(double Id)
    {
      var retentionDefaultPhoto = RF.GetById<RetentionDefaultPhoto>(Id);

      if (retentionDefaultPhoto.SingPhoto == null)
      { 
        throw new ValidationException("图片不存在");        
      }
      const string pre = "data:image/";
      var photoUrl = pre + retentionDefaultPhoto.FileSuffix + ";" + "base64,";
      var photo = Convert.ToBase64String(retentionDefaultPhoto.SingPhoto);

      return photoUrl + photo;
    }

    public virtual byte[] GetRetentionDefaultPhoto(string photoName)
    {
      // Takes the first photo whose name matches and returns its bytes.
      var defaultPhoto = Query<RetentionDefaultPhoto>().Where(p => p.PhotoName == photoName).FirstOrDefault();
      return defaultPhoto.SingPhoto;

    }
  }
}
