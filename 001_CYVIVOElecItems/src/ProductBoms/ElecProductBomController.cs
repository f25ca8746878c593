/*
 * Manages product BOM import solutions, builds a flattened parent/child tree of BOM lines, and
 * imports BOM lines from a spreadsheet table. An import runs through ProcessImportData in a fixed
 * order. Per-row columns become view models first, then fixed-cell values are applied to every
 * model. Codes, alternates, process segments and point counts are then checked, and item-property
 * text is collected and checked. Last, CheckImportData replaces the target BOM's lines inside a
 * transaction scope. The validation steps write ItemId, ProcessSegmentId, IsSplit and Precision
 * back into the view models, and the save step depends on those values. Split process segments
 * turn each line's points into deck rows using CAD detail data, and SaveBomDeck groups those rows
 * per deck.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Elec.Core;
using CYVIVO.Elec.Core.Common;
using CYVIVO.Elec.Core.Enums;
using CYVIVO.Elec.Core.Electronics;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Elec.Items.CAD;
using CYVIVO.Elec.Items.ProductBoms.ViewModels;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Serialization;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.Elec.Items.ProductBoms
{
   /// <summary>
   /// Adds the import, tree and deck handling for product BOMs to the shared
   /// ElecCoreProductBomController base; it calls base members such as Query, DB,
   /// GetProductBomDetailAlternativeList and GetVitruItemBom.
   /// </summary>
   public class ElecProductBomController : ElecCoreProductBomController
   {
      /// <summary>
      /// 查询产品BOM导入方案
      /// </summary>
      /// <param name="state">状态</param>
      /// <returns></returns>
      public virtual EntityList<ProductBomImportSolution> GetProductBomImportSolutionList(State? state = null)
      {
         // A null state leaves the query unfiltered, so every import solution is returned.
         var q = Query<ProductBomImportSolution>();
         if (state != null)
            q.Where(w => w.State == state);
         // View properties are eager-loaded so that display fields reached through references are
         // filled without extra queries per row.
         return q.ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
      }

      /// <summary>
      /// 按Id查询产品BOM导入方案
      /// </summary>
      /// <param name="id"></param>
      /// <returns></returns>
      public virtual ProductBomImportSolution GetProductBomImportSolutionById(Double id)
      {
         // Returns null rather than throwing when no solution has this id.
         return Query<ProductBomImportSolution>().Where(w => w.Id == id).FirstOrDefault(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
      }

      /// <summary>
      /// 删除产品BOM导入方案
      /// </summary>
      /// <param name="id"></param>
      public virtual void DeleteSolution(Double id)
      {
         var entity = RF.GetById<ProductBomImportSolution>(id);
         // A missing id raises a validation error before any delete is attempted.
         if (entity == null)
            throw new Domain.Validation.ValidationException(System.StringExtension.L10N("不存在该数据，请检查"));
         // The entity is marked Removed and then saved, so the deletion goes through the
         // repository save path rather than a direct SQL delete.
         entity.PersistenceStatus = PersistenceStatus.Removed;
         RepositoryFactory.Save(entity);
      }

      /// <summary>
      /// 按Id设置BOM导入方案状态
      /// </summary>
      /// <param name="id"></param>
      /// <param name="state"></param>
      public virtual void SetState(Double id, State state)
      {
         // Updates the column directly without loading the entity; unlike DeleteSolution, this
         // method does not check that the id exists.
         DB.Update<ProductBomImportSolution>()
             .Set(f => f.State, state).Where(w => w.Id == id)
             .Execute();
      }

      /// <summary>
      /// 导入对应的属性
      /// </summary>
      /// <returns></returns>
      public virtual Dictionary<String, String> GetPropertyDic()
      {
         // Builds the choices for mapping a spreadsheet column to a target. The keys are what
         // solution details store in PropertyName: a ProductBomDetail property name, the literal
         // "MainMaterialCode", or an item-property definition Id written as a string.
         EntityMeta meta = CommonModel.Entities.Find(typeof(ProductBomDetail));
         Dictionary<String, String> myDictionary = new Dictionary<String, String>();
         // Properties are sorted by name, and only the whitelist in HasProperty is offered; the
         // label falls back to the property name when no label is set.
         foreach (IManagedProperty property in meta.ManagedProperties.GetProperties().OrderBy(p=>p.Name))
         {
            if (HasProperty(property) && meta.Property(property)!=null)
            {
               PropertyMeta pro = meta.Property(property);
               String name = pro.Label != null ? pro.Label : property.Name;
               myDictionary.Add(property.Name, name);
            }
         }
         // This key is matched as a literal string by the import readers, where a non-empty value
         // marks the row as an alternate material.
         myDictionary.Add("MainMaterialCode", "主料编码");
         EntityList<ItemPropertyDefinition> definitionList = AppRuntime.Service.Resolve<ItemElectronicsController>().GetItemPropertyDefinitionList();
         definitionList.ForEach(e => myDictionary.Add(e.Id.ToString(), "物料属性-"+e.Name));
         return myDictionary;
      }

      /// <summary>
      /// Whitelist of the five detail properties that can be imported: item code, item name, unit
      /// quantity, process segment name and the Gssp point list.
      /// </summary>
      private bool HasProperty(IManagedProperty property)
      {
         return property == ProductBomDetail.ItemCodeProperty || property == ProductBomDetail.ItemNameProperty || property == ProductBomDetail.UnitQtyProperty
            || property == ProductBomDetail.ProcessSegmentNameProperty || property == ProductBomDetailExtension.GsspProperty;
      }

      /// <summary>
      /// 查询产品BOM的子件集合
      /// </summary>
      /// <param name="productId">产品Id</param>
      /// <returns></returns>
      public virtual EntityList<ProductBomDetail> GetProductBomDetails(Double productId)
      {
         // Only details that belong to the product's default BOM are returned, through the join on
         // IsDefault.
         return Query<ProductBomDetail>().Join<ProductBom>((x, y) => x.ProductBomId == y.Id && y.ProductId == productId && y.IsDefault)
            .ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty()); ;
      }

      /// <summary>
      /// 查询产品BOM的子件集合
      /// </summary>
      /// <param name="detailIds">BOMDetailId集合</param>
      /// <returns></returns>
      public virtual EntityList<ProductBomDetail> GetProductBomDetails(List<Double> detailIds)
      {
         // Loads details whose Id is in the given list; ids that do not exist are simply absent
         // from the result.
         return Query<ProductBomDetail>().Where(w => detailIds.Contains(w.Id))
          .ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
      }

      /// <summary>
      ///  按BomId的第一层子件和以第一层子件为父件的BomId的子件 组装树形的集合
      /// </summary>
      /// <param name="criteria">BOM Id。批量获取产品BOM树形结构的查询条件</param>
      /// <returns></returns>
      public virtual EntityList<ProductBomDetailTreeViewModel> GetProductBomDetailTreeByBomId(ProductBomDetailTreeViewModelCriteria criteria)
      {
         // Every header BOM produces one root node followed by all nodes under it, in depth-first
         // order.
         var empList = new EntityList<ProductBomDetailTreeViewModel>();
         if (criteria == null)
            throw new ArgumentNullException(nameof(criteria));
         var q = Query<ElecProductBom>().Where(w => w.IsDefault);
         if (!string.IsNullOrEmpty(criteria.ProductName))
            q.Join<Item>((x, y) => x.ProductId == y.Id && y.Name.Contains(criteria.ProductName));
         // ProductId is required even when a product name is given; the check runs before the
         // query executes.
         if (string.IsNullOrEmpty(criteria.ProductId))  //产品为空时，不允许查询
            throw new Domain.Validation.ValidationException(System.StringExtension.L10N("产品必须选择，请检查！"));
         if (criteria.ProductId.IsNotEmpty())
         {
            // ProductId is a comma-separated id list. For example, "12,15" keeps the default BOMs
            // of products 12 and 15, because each product id is compared in its string form.
            string[] arr = criteria.ProductId.Split(',');
            q.Where(e => arr.Contains(e.ProductId + ""));
         }
         // Paging and ordering apply to the BOM headers, so one page can yield many more tree rows
         // than the page size.
         var p = q.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
         foreach (ElecProductBom bom in p)
         {
            // Node ids encode the path. For example, BOM 7 gives "mainId-7", its detail 31 gives
            // "mainId-7-31", and an alternate 5 under it gives "alt-mainId-7-5".
            string treePId = "mainId-" + bom.Id.ToString();   //产品|ProductId
            empList.Add(new ProductBomDetailTreeViewModel { // 产品记录的主表信息
               Id = treePId,
               ItemId = bom.ProductId,
               ItemCode = bom.ProductCode,
               ItemName = bom.ProductName,
               SpecificationModel = bom.ProductSpecificationModel,
               UnitQty = 0,  //主表BOM没有这个字段
               Point = "",
               Deck=null,
               ItemUnitCode=bom.ProductUnitName,
               IsAltMaterial = false,
               MainMaterialCode = "",
               TreePId = ""
            });
            // The product's own id seeds the ancestor list, so a BOM that contains its own product
            // does not expand into itself.
            empList.AddRange(GetDetailViewModel(bom.ProductId, treePId, new List<double>() { bom.ProductId }));   //产品BOM对应的所有层级
         }
         return empList;
      }

      /// <summary>
      /// Recursively expands the default BOM of productId. Each detail becomes a node under
      /// treePId, followed by its alternates as siblings under the same parent. Then each
      /// alternate's own BOM is expanded under the alternate's node, and the detail item's own BOM
      /// under the detail's node. productIdList holds the ancestor ids of the current branch. It is
      /// copied before each recursive call so that sibling branches do not share entries. An item
      /// without a default BOM yields no rows and becomes a leaf.
      /// </summary>
      private EntityList<ProductBomDetailTreeViewModel> GetDetailViewModel(Double productId,string treePId,List<Double> productIdList)
      {
         var empList = new EntityList<ProductBomDetailTreeViewModel>();
         // This uses the plain ProductBom entity and the default BOM only; non-default BOMs of
         // sub-items are never expanded.
         var bom = Query<ProductBom>().Where(w => w.ProductId == productId && w.IsDefault).FirstOrDefault();
         if (bom == null)    //如果该产品下面没有手工录入的BOM，直接返回
            return empList;
         EntityList<ProductBomDetail> productBomDetailList =Query<ProductBomDetail>().Where(w => w.ProductBomId == bom.Id)
            .ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());   //查出所有子件
         List<Double> bomDetailIdList = productBomDetailList.Select(s => s.Id).ToList();
         // Alternates for all details of this BOM are fetched in one call and then filtered in
         // memory for each detail.
         var allAlternativeList = GetProductBomDetailAlternativeList(bomDetailIdList);  //查出子件对应的所有替代料
         foreach (ProductBomDetail item in productBomDetailList)
         {
            string treeDetailPId = treePId + "-" + item.Id.ToString();  //子件|ProductBomDetailId
            empList.Add(new ProductBomDetailTreeViewModel { // BOM子件的信息
               Id = treeDetailPId,
               ItemId = item.ItemId,
               ItemCode = item.ItemCode,
               ItemName = item.ItemName,
               SpecificationModel = item.ItemSpecificationModel,
               UnitQty = item.UnitQty,
               Point = item.GetGssp(),
               ItemUnitCode = item.ItemUnitName,
               IsAltMaterial = false,
               MainMaterialCode = "",
               TreePId = treePId,
               ProcessSegmentId = item.ProcessSegmentId,
               ProcessSegmentName = item.ProcessSegmentName,
               LossRate = item.LossRate,
            });
            var alterList = allAlternativeList.Where(w => w.BomDetailId == item.Id).ToList();   //子件对应的所有替代料
            foreach (ProductBomDetailAlternative alter in alterList)
            {
               // The "alt-" prefix keeps alternate node ids apart from detail node ids that end in
               // the same numeric Id.
               string treeAltPId = "alt-" + treePId + "-" + alter.Id.ToString();  //替代料|ProductBomDetailId
               empList.Add(new ProductBomDetailTreeViewModel {     //替代料的|treeAltPId
                  Id = treeAltPId,
                  ItemId = alter.ItemId,
                  ItemCode = alter.ItemCode,
                  ItemName = alter.ItemName,
                  SpecificationModel = alter.ItemSpecificationModel,
                  UnitQty = item.UnitQty,
                  Point = item.GetGssp(),  //替代料的位号是和主料一样的
                  ItemUnitCode = alter.ItemUnitName,
                  IsAltMaterial = true,
                  MainMaterialCode = item.ItemCode,
                  TreePId = treePId,   //treePId 是和主料一样的
                  ProcessSegmentId = item.ProcessSegmentId,
                  ProcessSegmentName = item.ProcessSegmentName,
                  LossRate = item.LossRate,
               });
               // An alternate is expanded only if its item is not already an ancestor on this
               // branch, which stops cycles such as A containing B containing A.
               if (!productIdList.Contains(alter.ItemId))
               {
                  List<Double> temp = new List<double>();
                  temp.AddRange(productIdList);
                  temp.Add(alter.ItemId);
                  empList.AddRange(GetDetailViewModel(alter.ItemId, treeAltPId, temp));
               }
            }
            // The same ancestor check guards expansion of the detail item's own BOM.
            if (!productIdList.Contains(item.ItemId))
            {
               List<Double> temp = new List<double>();
               temp.AddRange(productIdList);
               temp.Add(item.ItemId);
               empList.AddRange(GetDetailViewModel(item.ItemId, treeDetailPId, temp));
            }
         }
         return empList;
      }

      /// <summary>
      /// 解析并返回导入数据
      /// </summary>
      public virtual BomReturnInfoViewModel ProcessImportData(DataTable importTable, ProductBomImportSolution solution, ProductBomImportInfo importInfo)
      {
         // Each stage below returns as soon as StrMsg is non-empty, leaving DataList unset; only
         // CheckImportData touches the database.
         BomReturnInfoViewModel result = new BomReturnInfoViewModel { StrMsg = string.Empty };
         // Property definitions are loaded once and passed to every stage that needs them.
         EntityList<ItemPropertyDefinition> definitionList = AppRuntime.Service.Resolve<ItemElectronicsController>().GetItemPropertyDefinitionList();
         List<ProductBomDetailViewModel> empList = GetExcelRowList(importTable, solution);  //优先处理按Excel列和Excel行的
         // hasExcelRows records whether any per-row columns were configured. CheckItemPropertyRow
         // rejects property columns read per row when there are no per-row data rows to attach
         // them to.
         bool hasExcelRows = empList.Any();
         // This must run after the per-row read, because it writes fixed-cell values into every
         // row model. If there are no row models, it creates one.
         GetNoExcelRowList(empList, importTable, solution);  //处理只有列（行无数据）的
         // Besides checking, this step fills ItemId, ProcessSegmentId, IsSplit and Precision into
         // the models, and the property and save steps read those values.
         result.StrMsg += CheckItemId(empList);
         if (!string.IsNullOrEmpty(result.StrMsg))
            return result;
         result.StrMsg += CheckItemProperty(empList, solution, definitionList, importTable, hasExcelRows);
         if (!string.IsNullOrEmpty(result.StrMsg))
            return result;
         string strMsg = string.Empty;
         // Deletes and rewrites the BOM's details; on failure it sets strMsg, and the returned
         // list is discarded below.
         result.DataList = CheckImportData(empList, importInfo, definitionList, ref strMsg);
         if (strMsg != string.Empty)
         {
            result.StrMsg = string.Format(strMsg);
            // A failed save returns the message with an empty data list, so the caller never sees
            // partial rows.
            result.DataList = new List<ProductBomDetailViewModel>();
         }
         return result;
      }
      /// <summary>
      /// 根据解决方案获取Excel指定列的值，返回Bom明细模型(按列和行的)
      /// </summary>
      /// <param name="importTable">Excel数据源表</param>
      /// /// <param name="solution">解决方案</param>
      /// <returns>返回Detail实体</returns>
      private List<ProductBomDetailViewModel> GetExcelRowList(DataTable importTable, ProductBomImportSolution solution)
      {
         // Per-row mappings are solution details with no ExcelRow that are not item properties;
         // every table row from BeginRow to the end becomes one model.
         List<ProductBomDetailViewModel> empList = new List<ProductBomDetailViewModel> { };
         var solutionDetailList = solution.DetailList.Where(w => w.ExcelRow == null && w.IsProperty == false).ToList();
         if (solutionDetailList == null || !solutionDetailList.Any())
            return empList;
         // BeginRow is 1-based. With BeginRow 2, reading starts at table index 1, so index 0
         // (typically headers) is skipped. Blank rows inside the range still produce models; if
         // item code is mapped per row, CheckItemId later rejects them as empty codes.
         int index = solution.BeginRow - 1;
         for (int j = index; j < importTable.Rows.Count; j++)    //根据行数
         {
            ProductBomDetailViewModel staffImportViewModel = new ProductBomDetailViewModel() { IsAltMaterial = false };
            foreach (var item in solutionDetailList)
            {
               int colIndex = ExcelConvert.ToIndex(item.ExcelColumn);   //Excel列索引
               // Convert.ToString turns a DBNull cell into an empty string, so blank cells behave
               // like empty text.
               string cellval = Convert.ToString(importTable.Rows[j][colIndex]);    //Excel单元格的值
               if (item.PropertyName == ProductBomDetail.ItemCodeProperty.Name)
                  staffImportViewModel.ItemCode = cellval;
               else if (item.PropertyName == ProductBomDetail.ItemNameProperty.Name)
                  staffImportViewModel.ItemName = cellval;
               else if (item.PropertyName == ProductBomDetail.UnitQtyProperty.Name)
                  staffImportViewModel.UnitQty = string.IsNullOrEmpty(cellval) ? 0 : Convert.ToDecimal(cellval);
               else if (item.PropertyName == ProductBomDetailExtension.GsspProperty.Name)
               {
                  // Semicolons become commas, so "R1;R2" is stored as "R1,R2"; an empty cell
                  // leaves Point null.
                  if (!string.IsNullOrEmpty(cellval))
                     staffImportViewModel.Point = cellval.Replace(";", ",");
               }
               else if (item.PropertyName == ProductBomDetail.ProcessSegmentNameProperty.Name)
                  staffImportViewModel.ProcessSegmentName = cellval;
               else if (item.PropertyName == "MainMaterialCode" && !string.IsNullOrEmpty(cellval))
               {
                  // A non-empty main-material code turns this row into an alternate of that main
                  // item. An empty cell leaves the row as a main material.
                  staffImportViewModel.MainMaterialCode = cellval;
                  staffImportViewModel.IsAltMaterial = true;
               }
            }
            empList.Add(staffImportViewModel);
         }
         return empList;
      }

      /// <summary>
      /// 处理按Excel列的值
      /// </summary>
      /// <param name="importTable"></param>
      private void GetNoExcelRowList(List<ProductBomDetailViewModel> empList, DataTable importTable, ProductBomImportSolution solution)
      {
         // Fixed-cell mappings name one cell by ExcelRow and column, and that single value is
         // copied into every model.
         var solutionDetailList = solution.DetailList.Where(w => w.ExcelRow != null && w.IsProperty == false).ToList();
         if (solutionDetailList == null || !solutionDetailList.Any())
            return;
         if (empList.Count <= 0)   //处理情形: 如果"行数据"为空，那么默认新增一行，并赋值(可能存在有其他数据行，但是那些数据行用algh无法监测到，忽略不处理)
         {
            empList.Add(new ProductBomDetailViewModel() { IsAltMaterial = false });
         }
         foreach (var item in solutionDetailList)
         {
            // ExcelRow is 1-based, so ExcelRow 3 reads table index 2; a row past the end of the
            // table throws.
            int row = item.ExcelRow.Value - 1;  //Excel行索引
            int colIndex = ExcelConvert.ToIndex(item.ExcelColumn);  //Excel列索引
            var listItem = importTable.Rows[row][colIndex];
            string cellval = Convert.ToString(listItem);   //Excel单元格的值
            // Fixed values are applied after the per-row values, so a property mapped both ways
            // ends up with the fixed cell's value in every row.
            foreach (var model in empList)
            {
               if (item.PropertyName == ProductBomDetail.ItemCodeProperty.Name)
                  model.ItemCode = cellval;
               else if (item.PropertyName == ProductBomDetail.ItemNameProperty.Name)
                  model.ItemName = cellval;
               else if (item.PropertyName == ProductBomDetail.UnitQtyProperty.Name)
                  model.UnitQty = string.IsNullOrEmpty(cellval) ? 0 : Convert.ToDecimal(cellval);
               else if (item.PropertyName ==ProductBomDetailExtension.GsspProperty.Name)
               {
                  if (!string.IsNullOrEmpty(cellval))
                     model.Point = cellval.Replace(";", ",");
               }
               else if (item.PropertyName == ProductBomDetail.ProcessSegmentNameProperty.Name)
                  model.ProcessSegmentName = cellval;
               else if (item.PropertyName == "MainMaterialCode" && !string.IsNullOrEmpty(cellval))
               {
                  model.MainMaterialCode = cellval;
                  model.IsAltMaterial = true;
               }
            }
         }
      }

      #region 检查数据
      /// <summary>
      /// 检查集合中的是否存在重复物料编码
      /// </summary>
      /// <param name="empList"></param>
      /// <returns></returns>
      private string CheckItemId(List<ProductBomDetailViewModel> empList)
      {
         //物料编码不能为空
         var itemCodeIsNull = empList.Where(w => string.IsNullOrEmpty(w.ItemCode)).ToList();
         // Only the first failed check's message is returned; later checks are skipped.
         if (itemCodeIsNull.Any())
            return System.StringExtension.L10N("不能导入空的物料编码");
         //物料不能重复
         var validModeCodeList = empList.Where(w => !string.IsNullOrEmpty(w.ItemCode) && !w.IsAltMaterial).Select(s => s.ItemCode).Distinct().ToList();
         var validModeCodelistAll = empList.Where(w => !string.IsNullOrEmpty(w.ItemCode) && !w.IsAltMaterial).ToList();
         // Main-material codes must be unique. For example, codes A, B, A give 2 distinct against
         // 3 rows, and the import is rejected.
         if (validModeCodeList.Count != validModeCodelistAll.Count)
            return System.StringExtension.L10N("不能导入重复主料物料编码");

         // Alternates are grouped by their main code, and within each group an alternate code may
         // appear only once. For example, main M with alternates X and X is rejected.
         var listGroup = empList.Where(w => w.IsAltMaterial).GroupBy(g => new { g.MainMaterialCode }).Select(s => new { s.Key.MainMaterialCode }).ToList();
         foreach (var group in listGroup)
         {
            var groupRows = empList.Where(w => w.MainMaterialCode == group.MainMaterialCode).ToList();
            var validModeCodeList1 = groupRows.Select(s => s.ItemCode).Distinct().ToList();
            if (groupRows.Count != validModeCodeList1.Count)
            {
               return System.StringExtension.L10N("同个主料不能导入重复替代料");
            }
         }
         //筛出所有的物料编码
         var validModeCodeList2 = empList.Where(w => !string.IsNullOrEmpty(w.ItemCode)).Select(s => s.ItemCode).Distinct().ToList();
         // Items are fetched once for all distinct codes, mains and alternates alike, for
         // CheckProcessSegment to resolve.
         var itemList = AppRuntime.Service.Resolve<ItemController>().GetItems(validModeCodeList2);   //筛出所有的物料
         //检测是否存在工段名称
         List<string> ProcessSegmentList = empList.Where(w => !w.ProcessSegmentName.IsNullOrEmpty()).Select(s => s.ProcessSegmentName).Distinct().ToList();
         EntityList<ProcessSegment> processSegments = new EntityList<ProcessSegment>();
         if (ProcessSegmentList.Any())
            processSegments = AppRuntime.Service.Resolve<ProcessSegmentController>().GetProcessSegmentsFromName(ProcessSegmentList);

         // The message from CheckProcessSegment is held back; the main-material and point-count
         // checks below take precedence over it.
         string resultMsg = CheckProcessSegment(empList, itemList, processSegments); //检查工段的值

         //检测主料是否存在
         var mainMaterialCodeList = empList.Where(s => string.IsNullOrEmpty(s.MainMaterialCode)).Select(s => s.ItemCode).ToList();
         var mainMaterialList = empList.Where(s => !string.IsNullOrEmpty(s.MainMaterialCode)).ToList();   //筛出所有替代料
         foreach (var mainMaterial in mainMaterialList)
         {
            if (!mainMaterialCodeList.Contains(mainMaterial.MainMaterialCode))
                return string.Format(System.StringExtension.L10N("主料编码{0}不存在"), mainMaterial.MainMaterialCode);
         }

         //检查单位用量和点位必须一致
         foreach (var m in empList)
         {
            if (m.Point.IsNotEmpty())
            {
               // Full-width commas are normalised first. "R1,R2,R3" with UnitQty 3 passes, while a
               // UnitQty of 2 or 2.5 is rejected because the count must equal the quantity
               // exactly.
               List<string> points = m.Point.Replace("，", ",").Split(',').ToList();
               if (points.Count != m.UnitQty)
                  return System.StringExtension.L10N("单位用量与点位个数不一致时，不允许导入");
            }
         }
         return resultMsg;
      }

      /// <summary>
      /// Resolves each model against the items and segments already loaded and writes the resolved
      /// ids back into the model. It stops at the first failure. Models processed before the
      /// failure keep the values written to them.
      /// </summary>
      private string CheckProcessSegment(List<ProductBomDetailViewModel> empList, EntityList<Item> itemList, EntityList<ProcessSegment> processSegments)
      {
         foreach (ProductBomDetailViewModel emp in empList)
         {
            var item = itemList.FirstOrDefault(w => w.Code == emp.ItemCode);
            if (item == null)
               return string.Format(System.StringExtension.L10N("物料编码{0}不存在"), emp.ItemCode);
            // The item name is optional in the import; when given, it must match the stored name
            // exactly.
            if (!string.IsNullOrEmpty(emp.ItemName) && item.Name != emp.ItemName)
               return string.Format(System.StringExtension.L10N("导入物料名称{0}与基础物料名称{1}不对应"), emp.ItemName, item.Name);
            if (!string.IsNullOrEmpty(emp.ProcessSegmentName))
            {
               var p = processSegments.FirstOrDefault(w => w.Name == emp.ProcessSegmentName);
               if (p == null)
                  return string.Format(System.StringExtension.L10N("工段{0}不存在"), emp.ProcessSegmentName);
               emp.ProcessSegmentId = p.Id;
               emp.ProcessSegmentName = p.Name;
               // IsSplit comes from the segment and later decides whether the line's points are
               // split into deck rows during save.
               emp.IsSplit = p.IsSplit;
            }
            // Only raw material and semi-product items may be BOM lines.
            if (item.Type != ItemType.RawMaterial && item.Type != ItemType.SemiProduct)
               return string.Format(System.StringExtension.L10N("物料{0}不是原材料/半成品类型的"), emp.ItemCode);
            emp.ItemId = item.Id;
            emp.ItemName = item.Name;
            emp.Precision = item.Precision;
         }
         return string.Empty;
      }

      /// <summary>
      /// 处理 物料属性
      /// </summary>
      /// <param name="empList"></param>
      /// <param name="solution"></param>
      /// <param name="definitionList"></param>
      /// <param name="importTable"></param>
      /// <param name="flag"></param>
      /// <returns></returns>
      private string CheckItemProperty(List<ProductBomDetailViewModel> empList, ProductBomImportSolution solution, EntityList<ItemPropertyDefinition> definitionList, DataTable importTable, bool flag)
      {
         // Fixed-cell property values are appended to every model first; then per-row values are
         // appended and the combined text is checked. Either result string is returned as found.
         string result = CheckItemPropertyNoRow(empList, solution, definitionList, importTable);   //按列
         result += CheckItemPropertyRow(empList, solution, definitionList, importTable,flag); //按列和行
         return result;
      }

      /// <summary>
      /// 检查物料属性处理按Excel列的值
      /// </summary>
      /// <param name="importTable"></param>
      private string CheckItemPropertyNoRow(List<ProductBomDetailViewModel> empList, ProductBomImportSolution solution, EntityList<ItemPropertyDefinition> definitionList, DataTable importTable)
      {
         var solutionDetailList = solution.DetailList.Where(w => w.IsProperty && w.ExcelRow != null).ToList();
         string itemPropertyValue = string.Empty;
         foreach (var item in solutionDetailList)
         {
            int row = item.ExcelRow.Value - 1;  //Excel行索引
            int colIndex = ExcelConvert.ToIndex(item.ExcelColumn);  //Excel列索引
            var listItem = importTable.Rows[row][colIndex];
            string cellval = Convert.ToString(listItem);   //Excel单元格的值
            var def = definitionList.FirstOrDefault(w => w.Id == Convert.ToDouble(item.PropertyName));
            if (def == null)
               return string.Format(System.StringExtension.L10N("物料属性定义Id为{0}不存在"), item.PropertyName);
            // Builds "Name:value;" entries. For example, cells Red and 10 for definitions Color
            // and Size give "Color:Red;Size:10;". Unlike the per-row reader, an empty cell is kept
            // here as "Color:;".
            string val = def.Name + ":" + cellval;
            if (!itemPropertyValue.Contains(val))
               itemPropertyValue += val + ";";
         }
         // The same text is appended to every model, after anything already in ItemPropertyValue.
         empList.ForEach(e => e.ItemPropertyValue += itemPropertyValue);
         return string.Empty;
      }

      /// <summary>
      /// 检查物料属性处理按Excel行和列的值
      /// </summary>
      /// <param name="importTable"></param>
      /// <param name="flag">已经按行和列的值处理过，行数遍历就从0开始</param>
      private string CheckItemPropertyRow(List<ProductBomDetailViewModel> empList, ProductBomImportSolution solution, EntityList<ItemPropertyDefinition> definitionList, DataTable importTable,bool flag)
      {
         var solutionDetailList = solution.DetailList.Where(w => w.IsProperty && w.ExcelRow==null).ToList();
         // Per-row property columns need per-row data rows to attach to; flag is false when no
         // per-row data column was configured.
         if (!flag && solutionDetailList.Any())
         {
            return System.StringExtension.L10N("只有【物料属性】是按【行】设置，请检查！");
         }
         // forIndex pairs table row j with model forIndex. Both readers start at BeginRow and run
         // to the end of the table, so the counts line up with GetExcelRowList's models.
         int forIndex = 0;    //初始化（遍历empList时的索引）
         if (solutionDetailList.Any())
         {
            int index = solution.BeginRow - 1;
            for (int j = index; j < importTable.Rows.Count; j++)    //根据行数
            {
               string itemPropertyValue = string.Empty;
               foreach (var item in solutionDetailList)     //遍历该行所有的相关列
               {
                  int colIndex = ExcelConvert.ToIndex(item.ExcelColumn);   //Excel列索引
                  string cellval = Convert.ToString(importTable.Rows[j][colIndex]);    //Excel单元格的值
                  // Empty cells are skipped, so a blank property cell adds nothing for that row.
                  if (!string.IsNullOrEmpty(cellval))
                  {
                     var def = definitionList.FirstOrDefault(w => w.Id == Convert.ToDouble(item.PropertyName));
                     if (def == null)
                        return string.Format(System.StringExtension.L10N("物料属性定义Id为{0}不存在"),item.PropertyName);
                     string val = def.Name + ":" + cellval;
                     if (!itemPropertyValue.Contains(val))
                        itemPropertyValue += val + ";";
                  }
               }
               empList[forIndex].ItemPropertyValue += itemPropertyValue;
               forIndex++;
            }
         }

         // Items are reloaded by the ItemId that CheckProcessSegment filled in, so the
         // item-property settings are available for the check.
         var itemIdList = empList.Select(s => s.ItemId).Distinct().ToList();
         var itemList = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIdList);   //筛出所有的物料
         foreach (var emp in empList)
         {
            var item = itemList.FirstOrDefault(w => w.Id == emp.ItemId);
            // When an item is not found, that model's property text is cleared and the method
            // returns success at once, without checking the remaining models.
            if (item == null)
            {
               emp.ItemPropertyValue = string.Empty;
               return string.Empty;
            }
            // Strips the trailing separator, for example "Color:Red;Size:10;" becomes
            // "Color:Red;Size:10".
            emp.ItemPropertyValue = emp.ItemPropertyValue.Length > 0 ? emp.ItemPropertyValue.Substring(0, emp.ItemPropertyValue.Length - 1) : emp.ItemPropertyValue;
            // CheckItemPropertyValue reports problems by throwing a ValidationException rather
            // than by returning text.
            var falg = CheckItemPropertyValue(item, emp.ItemPropertyValue, definitionList);
            if (!string.IsNullOrEmpty(falg))
               return falg;
         }
         return string.Empty;
      }

      /// <summary>
      /// 检查物料属性是否存在
      /// </summary>
      /// <param name="item"></param>
      /// <param name="itemPropertyValue"></param>
      /// <param name="definitionList"></param>
      public virtual string CheckItemPropertyValue(Item item, string itemPropertyValue, EntityList<ItemPropertyDefinition> definitionList)
      {
         // Items without extended properties pass with any text. For items with extended
         // properties, empty text throws. When the item has property values, every definition it
         // uses must appear exactly once, because each matched id is removed and a repeat then
         // fails the lookup. For example, an item with Color and Size rejects "Color:Red" (Size
         // left over) and "Color:Red;Size:10;Weight:2" (Weight unknown to the item).
         if (item.EnableExtendProperty)
         {
            if (string.IsNullOrEmpty(itemPropertyValue))
               throw new Domain.Validation.ValidationException(System.StringExtension.L10nFormat("物料{0}启用扩展属性，各类型的属性必须维护一个值！",item.Code));
            if (item.PropertyValueList.Any())
            {
               List<double> itemDefintionIds = item.PropertyValueList.Select(s => s.DefinitionId).Distinct().ToList();
               string[] strarr = itemPropertyValue.Split(';');
               foreach (string str in strarr)
               {
                  string[] values = str.Split(':');
                  var defintion = definitionList.FirstOrDefault(w => w.Name == values[0]);
                  if (defintion == null || !itemDefintionIds.Contains(defintion.Id))
                     throw new Domain.Validation.ValidationException(System.StringExtension.L10nFormat("物料属性【{0}】不存在！", values[0]));
                  itemDefintionIds.Remove(defintion.Id);
               }
               if(itemDefintionIds.Any())
                  throw new Domain.Validation.ValidationException(System.StringExtension.L10nFormat("物料{0}启用扩展属性，各类型的属性必须维护一个值！", item.Code));
            }
         }
         return string.Empty;
      }

      #endregion

      #region 保存数据
      /// <summary>
      /// 保存实体
      /// </summary>
      /// <param name="empList">视图模型</param>
      /// <param name="importInfo">导入信息</param>
      /// <param name="definitionList">物属性定义集合</param>
      /// <param name="strMsg">检查消息</param>
      /// <returns></returns>
      private List<ProductBomDetailViewModel> CheckImportData(List<ProductBomDetailViewModel> empList, ProductBomImportInfo importInfo, EntityList<ItemPropertyDefinition> definitionList, ref string strMsg)
      {
         // All deletes and saves below run inside one transaction scope. Any early return leaves
         // the scope without calling Complete.
         List<ProductBomDetailViewModel> returnList = new List<ProductBomDetailViewModel>();
         using (var tran = DbAccesserFactory.TransactionScope())
         {
            if (empList.Any())
            {
               // Only main materials become ProductBomDetail rows; alternates are attached to
               // their main row further down.
               var saveList = empList.Where(w => !w.IsAltMaterial).ToList();  //筛出主料
               if (saveList.Any())
               {
                  // The import replaces the BOM rather than merging into it: every existing detail
                  // of the target BOM is deleted before the new rows are saved. This happens only
                  // when at least one main row exists.
                  DB.Delete<ProductBomDetail>().Where(w => w.ProductBomId == importInfo.BomId).Execute();   //先物理删除该产品BOM下面所有的子件
                  var mainProduct=AppRuntime.Service.Resolve<ItemController>().GetItem(importInfo.ProductId);
                  double productIdTemp = importInfo.ProductId;
                  // For a virtual-part product, CAD points are looked up on its nearest
                  // non-virtual ancestor. When no ancestor is found, the product's own id is kept.
                  if (mainProduct.IsVirtualPart)
                  {
                     var parent = GetVirtualPartParent(mainProduct);
                     if (parent != null)
                        productIdTemp = parent.Id;
                  }
                  var cadManageDetailList =AppRuntime.Service.Resolve<CadManageController>().GetCadManageDetailList(productIdTemp);  //得到CAD明细表
                  foreach (var saveBo in saveList)
                  {
                     decimal tempUnitQty = 0; //临时用量
                     string tempGsspString = string.Empty; //临时位号
                     // A point missing from CAD sets strMsg. The method then returns, and the rows
                     // saved so far are left inside the uncompleted scope.
                     var deckList = GetProductBomDeckList(saveBo, cadManageDetailList, ref strMsg);
                     if (!string.IsNullOrEmpty(strMsg))
                     {
                        return returnList;
                     }
                     ProductBomDetail entity = new ProductBomDetail
                     {
                        ProductBomId = importInfo.BomId,    //关联外键：生产BOM
                        ItemId = saveBo.ItemId,
                        ProcessSegmentId = saveBo.ProcessSegmentId
                     };
                     if (deckList.Any())
                     {
                        // A split line takes its quantity and points from the CAD match, not from
                        // the spreadsheet. For example, points R1, R2 and R3 give a UnitQty of 3.
                        tempUnitQty = deckList.Count();   //拆分的个数就是用量
                        tempGsspString = string.Join(",", deckList.Select(s => s.Point).ToList());   //点位
                     }
                     else
                     {
                        if (saveBo.UnitQty <= 0)
                        {
                           strMsg = System.StringExtension.L10N("单位用量必须大于0");
                           return returnList;
                        }
                        if (saveBo.Precision.HasValue)
                           tempUnitQty = Math.Round(saveBo.UnitQty, saveBo.Precision.Value);
                        else
                           tempUnitQty = saveBo.UnitQty;
                        tempGsspString = (saveBo.Point ?? string.Empty).Replace("，", ",");
                     }
                     entity.SetGssp(tempGsspString);
                     entity.UnitQty = tempUnitQty;
                     entity.PropertyValueList.AddRange(GetPropertyValueList(saveBo.ItemPropertyValue, definitionList));  //物料属性
                     // Alternates are the rows whose main code equals this main's code; their
                     // ItemId was filled in during validation.
                     var wList = empList.Where(w => !string.IsNullOrEmpty(w.MainMaterialCode) && w.MainMaterialCode == saveBo.ItemCode).ToList();
                     wList.ForEach(e => entity.AlternativeList.Add(new ProductBomDetailAlternative { ItemId = e.ItemId }));  //替代料

                     //重新赋值 PropertyValueStr 和 PropertyValueJson
                     List<string> propertyValue = new List<string>();
                     foreach (var pv in entity.PropertyValueList)
                     {
                        // Definition may be absent on new values that carry only DefinitionId, and
                        // then the entry has an empty name. Entries are joined with a full-width
                        // semicolon, unlike the ASCII separator used in the import text.
                        propertyValue.Add(pv.Definition?.Name + ":" + pv.Value);
                     }
                     entity.PropertyValueStr = string.Join("；", propertyValue);
                     string propertyValueJson = Newtonsoft.Json.JsonConvert.SerializeObject(entity.PropertyValueList);
                     entity.PropertyValueJson = propertyValueJson;
                     // Saving assigns entity.Id, which the deck rows need as their foreign key on
                     // the next lines.
                     RepositoryFactory.Save(entity);

                     //关联外键：BOM子件明细
                     deckList.ForEach(e=>e.ProductBomDetailId=entity.Id);
                     SaveBomDeck(deckList, new List<Double>() { entity.Id });
                  }

                  /*
                   * 需求：当虚拟子件下面的子件进行变更时，生产BOM引用该虚拟子件的非虚拟子件需要联动更新
                   */

                  var bomDetails = Query<ProductBomDetail>().Where(n => n.ProductBomId == importInfo.BomId).ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
                  var vitruItemDetails = new EntityList<ProductBomDetail>();
                  // The deck rebuild below runs only when the new BOM contains at least one
                  // virtual-part line.
                  var vitruChildItems = bomDetails.Where(m => m.ItemIsVirtualPart).ToList();
                  if (vitruChildItems.Any())
                  {
                     // Details taken from the virtual parts' own BOMs are combined with this BOM's
                     // non-virtual details, and decks are regenerated for all of them.
                     var vitruBomDetails = GetVitruItemBom(vitruChildItems);
                     if (vitruBomDetails.Any())
                        vitruItemDetails.AddRange(vitruBomDetails);

                     //非虚拟子件集合
                     var otherBomDetails = bomDetails.Where(m => !m.ItemIsVirtualPart).ToList();
                     if (otherBomDetails.Any())
                     {
                        vitruItemDetails.AddRange(otherBomDetails);
                     }

                     //生产BOM拖线数据更新如下
                     foreach (ProductBomDetail bomDetail in vitruItemDetails)
                     {
                        ProductBomDetailViewModel saveVm = new ProductBomDetailViewModel();
                        saveVm.Id = bomDetail.Id.ToString();
                        saveVm.ItemId = bomDetail.ItemId;
                        saveVm.ItemCode = bomDetail.ItemCode;
                        saveVm.ItemName = bomDetail.ItemName;
                        saveVm.SpecificationModel = bomDetail.ItemSpecificationModel;
                        saveVm.UnitQty = bomDetail.UnitQty;
                        saveVm.Point = bomDetail.GetGssp();
                        saveVm.ItemUnitCode = bomDetail.ItemUnitName;
                        saveVm.IsAltMaterial = false;
                        saveVm.MainMaterialCode = "";
                        saveVm.ProcessSegmentId = bomDetail.ProcessSegmentId;
                        saveVm.ProcessSegmentName = bomDetail.ProcessSegmentName;
                        saveVm.IsSplit = bomDetail.IsSplit;
                        saveVm.BomDetailId = bomDetail.Id;
                        saveVm.LossRate = bomDetail.LossRate;
                        saveVm.ItemPropertyValue = bomDetail.PropertyValueJson;

                        var deckLists = GetProductBomDeckList(saveVm, cadManageDetailList, ref strMsg);
                        if (!string.IsNullOrEmpty(strMsg))
                        {
                           return returnList;
                        }

                        // Old deck rows are deleted only when new ones were produced; a line with
                        // no split keeps its existing decks.
                        if (deckLists.Any())
                        {
                           //删除原来的
                           DB.Delete<ProductBomDeck>().Where(w => w.ProductBomDetailId == bomDetail.Id).Execute();
                        }

                        //关联外键：BOM子件明细
                        deckLists.ForEach(e => e.ProductBomDetailId = bomDetail.Id);
                        SaveBomDeck(deckLists, new List<Double>() { bomDetail.Id });
                     }
                  }
               }
            }
            //处理返回数据
            returnList.AddRange(empList);
            tran.Complete();
         }
         return returnList;
      }


      /// <summary>
      /// 获取虚拟子件的父件（产品）
      /// </summary>
      /// <param name="virtualPartItem"></param>
      /// <returns></returns>
      private Item GetVirtualPartParent(Item virtualPartItem)
      {
         // Walks up the chain through the BOM that contains the item, recursing while the
         // containing product is itself a virtual part. The result is null when a virtual part is
         // not found in any BOM, and the item itself when it is not virtual.
         Item parentItem = null;
         Item entity = AppRuntime.Service.Resolve<ItemController>().GetItem(virtualPartItem.Id);
         if (entity.IsVirtualPart)
         {
            var bom = AppRuntime.Service.Resolve<ItemController>().GetProductBomByItemId(entity.Id);
            if (bom != null)
            {
               if (bom.Product.IsVirtualPart)
                  parentItem = GetVirtualPartParent(bom.Product);
               else
                  parentItem = bom.Product;
            }
         }
         else
            parentItem = entity;
         return parentItem;
      }


      /// <summary>
      /// 得到产品BOM子件的工段拆分明细
      /// </summary>
      /// <param name="saveBo"></param>
      /// <param name="cadManageDetailList"></param>
      /// <param name="strMsg"></param>
      /// <returns></returns>
      private EntityList<ProductBomDeck> GetProductBomDeckList(ProductBomDetailViewModel saveBo, EntityList<CadDetail> cadManageDetailList, ref string strMsg)
      {
         EntityList<ProductBomDeck> productBomDeckList = new EntityList<ProductBomDeck>();
         // Splitting happens only for lines whose segment has IsSplit set and only when the
         // product has CAD details; otherwise the list is empty.
         if (saveBo.IsSplit == true && cadManageDetailList.Any())
         {
            List<string> points = GetPositionList(saveBo.Point);
            foreach (string point in points)
            {
               // Each point must exist in CAD. The first missing one sets strMsg and returns the
               // list built so far, so callers must check strMsg before using the list.
               var cadDetail = cadManageDetailList.FirstOrDefault(w => w.Point == point);
               if (cadDetail == null)
               {
                  strMsg = string.Format(System.StringExtension.L10N("点位{0}不存在CAD"), point);
                  return productBomDeckList;
               }
               // Each point becomes its own deck row with quantity 1; SaveBomDeck later merges
               // rows that share a deck.
               productBomDeckList.Add(new ProductBomDeck { Point = point, Deck = cadDetail.DeckMarking, UnitQty = 1 });
            }
         }
         return productBomDeckList;
      }

      /// <summary>
      /// Parses "Name:value" entries separated by ";". For example, "Color:Red;Size:10" gives two
      /// values. Names that match no definition are skipped without an error.
      /// </summary>
      private EntityList<ProductBomDetailPropertyValue> GetPropertyValueList(string pvStr, EntityList<ItemPropertyDefinition> definitionList)
      {
         EntityList<ProductBomDetailPropertyValue> pvList = new EntityList<ProductBomDetailPropertyValue>();
         if (!string.IsNullOrEmpty(pvStr))
         {
            string[] strarr = pvStr.Split(';');
            foreach (string str in strarr)
            {
               string[] values = str.Split(':');
               var defintion = definitionList.FirstOrDefault(w => w.Name == values[0]);
               if (defintion != null)
               {
                  ProductBomDetailPropertyValue productBomDetailPropertyValue = new ProductBomDetailPropertyValue
                  {
                     DefinitionId = defintion.Id,
                     Value = values[1],
                  };
                  pvList.Add(productBomDetailPropertyValue);
               }
            }
         }
         return pvList;
      }

      /// <summary>
      /// 保存产品BOM子件明细
      /// </summary>
      /// <param name="bomDeckList">产品BOM子件明细</param>
      /// <param name="detailIds">产品BOM子件IdList</param>
      public virtual void SaveBomDeck(EntityList<ProductBomDeck> bomDeckList, List<Double> detailIds)
      {
         //保存产品BOM子件明细，如果不是工段拆分，这忽略
         if (bomDeckList.Any())
         {
            // Groups point-level rows by deck within each detail id. For example, R1 on deck A, R2
            // on deck A and R3 on deck B become "R1,R2" on A with quantity 2 and "R3" on B with
            // quantity 1. Only rows whose ProductBomDetailId is in detailIds are saved, so callers
            // set that id first.
            EntityList<ProductBomDeck> saveProductBomDecks = new EntityList<ProductBomDeck>();
            foreach (var detailId in detailIds)
            {
               var filterList = bomDeckList.Where(w => w.ProductBomDetailId == detailId).ToList();
               var deckList = filterList.Select(g => new { g.Deck }).Distinct().ToList();
               foreach (var group in deckList)
               {
                  var points = filterList.Where(w => w.Deck == group.Deck).Select(s => s.Point).ToList();
                  string tempPoint=string.Join(",", points);
                  // UnitQty is recomputed as the point count, so any quantity on the incoming rows
                  // is discarded.
                  saveProductBomDecks.Add(new ProductBomDeck { Point = tempPoint, Deck = group.Deck, UnitQty = points.Count, ProductBomDetailId = detailId });
               }
            }
            RepositoryFactory.Save(saveProductBomDecks);
         }
      }

      /// <summary>
      /// 添加产品BOM子件用料明细
      /// </summary>
      /// <param name="productBomDetail"></param>
      public virtual void AddProductBomDeck(ProductBomDetail productBomDetail)
      {
         //保存产品BOM子件明细，如果不是工段拆分，这忽略
         if (productBomDetail.ProcessSegment?.IsSplit != null && productBomDetail.ProcessSegment.IsSplit.Value)
         {
            EntityList<ProductBomDeck> bomDeckList = new EntityList<ProductBomDeck>();
            string gsspString = productBomDetail.GetGssp();
            // CAD details come straight from the BOM's product, without the virtual-part ancestor
            // lookup that the import uses.
            var cadManageDetailList = AppRuntime.Service.Resolve<CadManageController>().GetCadManageDetailList(productBomDetail.ProductBom.ProductId);  //得到CAD明细表
            List<string> points = GetPositionList(gsspString);
            foreach (string point in points)
            {
               var cadDetail = cadManageDetailList.FirstOrDefault(w => w.Point == point);
               // Unlike the import, a point with no CAD match is skipped here rather than
               // reported.
               if (cadDetail == null)
                  continue;
               ProductBomDeck productBomDeck = new ProductBomDeck();
               productBomDeck.ProductBomDetailId = productBomDetail.Id;
               productBomDeck.Point = point;
               productBomDeck.Deck = cadDetail.DeckMarking;
               // The detail's full quantity is placed on each row, but SaveBomDeck replaces it
               // with the grouped point count.
               productBomDeck.UnitQty = productBomDetail.UnitQty;
               bomDeckList.Add(productBomDeck);
            }
            SaveBomDeck(bomDeckList, new List<Double>() { productBomDetail.Id });
         }

      }

      /// <summary>
      /// 得到点位的集合
      /// </summary>
      /// <param name="gsspString"></param>
      /// <returns></returns>
      public virtual List<String> GetPositionList(string gsspString)
      {
         // Null or empty text gives an empty list.
         if (string.IsNullOrEmpty(gsspString))
            return new List<String>();
         gsspString = gsspString.Replace("，", ",");
         // Full-width commas are normalised. Entries are not trimmed, so "R1, R2" yields " R2",
         // which does not match a CAD point named "R2".
         return gsspString.Split(',').ToList();
      }
      /// <summary>
      /// 修改产品BOM子件用料明细
      /// </summary>
      /// <param name="productBomDetail"></param>
      public virtual void UpdateProductBomDeck(ProductBomDetail productBomDetail)
      {
         // Existing deck rows are deleted before they are rebuilt. A detail that is no longer
         // split ends up with no deck rows, because AddProductBomDeck then adds nothing.
         using (var tran = DbAccesserFactory.TransactionScope())
         {
            DB.Delete<ProductBomDeck>().Where(w => w.ProductBomDetailId == productBomDetail.Id).Execute();
            AddProductBomDeck(productBomDetail);
            tran.Complete();
         }
      }

      #endregion 
   }
}
