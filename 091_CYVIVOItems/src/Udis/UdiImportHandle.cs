/*
 * Imports UDI products from DataRows with six named columns. Rows are grouped by five UDI
 * attributes, so each group becomes one UdiItem linked to all its material codes. These items are
 * matched to existing records by OrgCodeSeq. Changed existing records are saved, new ones get ids
 * and are batch-inserted, and material links not already present are inserted, all inside one
 * transaction scope. CreaetColumnValid fills ColumnValidList and returns the handler for chaining.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Common.Udis;
using CYVIVO.EventMessages.Common.Udis.Models;
using CYVIVO.Items.Udis.Models;
using CYVIVO.Services;
using CYVIVO.Util;
using Entity = CYVIVO.Domain.Entity;

namespace CYVIVO.Items.Udis {
    [Service(FallbackType = typeof(UdiImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class UdiImportHandle : IDisposable,IBusinessImport{
        /// <summary>
        /// The list order is the column order. ProcessBusinessDataHandle finds each cell by IndexOf
        /// of its header, and CreaetColumnValid uses index 5 for 产品编号, so reordering the list
        /// changes both.
        /// </summary>
        private List<string> columnNameList = new List<string> {
            "物料编码",
            "机器型号",
            "语言",
            "品牌",
            "组织代码",
            "产品编号"
        };

        public List<string> ColumnNameList {
            get { return columnNameList; }
            set { columnNameList = value; }
        }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        public IBusinessImport CreaetColumnValid() {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // Only the sixth column, 产品编号, gets a validation rule.
            ColumnValidList.Add(columnNameList[5], new ValidColumn(ImportDataType.String, true, true));

            return this;
        }

        /// <summary>
        /// Dispose clears the header list, after which every IndexOf returns -1, so a disposed
        /// handler cannot run another import.
        /// </summary>
        public void Dispose() {
            if (ColumnNameList?.Count > 0) {
                ColumnNameList.Clear();
            }
        }

        /// <summary>
        /// Every selected field is trimmed; a null cell in any of the six columns stays null.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs) {
            var validDatas = from dr in drs
                             select new {
                                 ProductCode = dr.Field<string>(ColumnNameList.IndexOf("物料编码"))?.Trim(),
                                 UdiModel = dr.Field<string>(ColumnNameList.IndexOf("机器型号"))?.Trim(),
                                 Language = dr.Field<string>(ColumnNameList.IndexOf("语言"))?.Trim(),
                                 Brand = dr.Field<string>(ColumnNameList.IndexOf("品牌"))?.Trim(),
                                 InvCode = dr.Field<string>(ColumnNameList.IndexOf("组织代码"))?.Trim(),
                                 ProductNum = dr.Field<string>(ColumnNameList.IndexOf("产品编号"))?.Trim()
                             };
            // ProductCode is left out of the key, so rows that differ only in 物料编码 collapse into
            // one group. For example, two rows with the same model, language, brand, org and
            // number and codes A and B give one group whose ItemCodeList is [A, B].
            var groups = from t in validDatas
                        group t by new {
                            UdiModel = t.UdiModel,
                            Language = t.Language,
                            Brand = t.Brand,
                            InvCode = t.InvCode,
                            ProductNum = t.ProductNum
                        } into g
                        select g;
            var ary = from t in groups
                      from x in t
                      select x.ProductCode;
            var itemList = AppRuntime.Service.Resolve<ItemController>().GetItems(ary.ToList());
            var udiImportModels = new List<UdiItemImportModel>();
            foreach (var t in groups) {
                // The language defaults to CHS. Only the exact text 英文 maps to ENG and 中英文 to All;
                // any other text, or null, stays CHS.
                var language = Language.CHS;
                switch (t.Key.Language) {
                    case "英文":
                        language = Language.ENG;
                        break;
                    case "中英文":
                        language = Language.All;
                        break;
                }
                // Convert.ToInt32 returns 0 for a null product number and throws FormatException
                // for non-numeric text, which aborts the whole import before anything is written.
                var item = new UdiItem {
                            Brand = t.Key.Brand,
                            OrgCode = t.Key.InvCode,
                            OrgSeqNumber = Convert.ToInt32(t.Key.ProductNum),
                            UdiModel = t.Key.UdiModel,
                            Language = language
                        };
                var importModel = new UdiItemImportModel {
                    UdiItem = item,
                    ItemCodeList = t.Select(t1 => t1.ProductCode).ToList()
                };
                udiImportModels.Add(importModel);
            }
            var udiItems = udiImportModels.Select(t => t.UdiItem).AsEntityList();
            // BuildUdiItems is called before the next line reads OrgCodeSeq from these items.
            AppRuntime.Service.Resolve<UdiItemController>().BuildUdiItems(udiItems);
            var existDatas = AppRuntime.Service.Resolve<UdiItemController>().GetExistsByGS1(udiItems.Select(t => t.OrgCodeSeq).ToList());
            var existIds = existDatas.Select(t => t.Id).ToList();
            // These are the codes already linked to any matched existing item; they are used below
            // to avoid inserting duplicate links.
            var existChildren = AppRuntime.Service.Resolve<IUdiItemService>().GetByUdiItemIds(existIds).Select(t => t.ItemCode);
            EntityList<UdiItem> entitys = new EntityList<UdiItem>();
            var itemProductViewModels = new List<UdiItemProductlViewModel>();
            // Each pass adds its changed existing record to entitys, so all changes reach Save.
            foreach (var item in existDatas) {
                // First throws if nothing matches, but each existing record was looked up by an
                // OrgCodeSeq taken from udiItems. HandleParent receives the existing record as its
                // first argument.
                var ex = udiItems.First(t => t.OrgCodeSeq == item.OrgCodeSeq);
                foreach (var changed in HandleParent(item, ex)) entitys.Add(changed);
                var itemList2 = udiImportModels.Where(t => t.UdiItem.OrgCodeSeq == item.OrgCodeSeq).SelectMany(t => t.ItemCodeList);
                var productCodeList = itemList2.Where(x => !existChildren.Contains(x));
                itemProductViewModels.AddRange(productCodeList.Select(t =>new UdiItemProductlViewModel { ItemCode = t, UdiItemId = item.Id }));
            }
            var expCodes = existDatas.Select(t => t.OrgCodeSeq);
            // udiItemsToAdd is deferred and is enumerated twice, in this loop and again at
            // BatchInsert. Because Where yields the same objects each time, the ids generated here
            // are still present at insert.
            var udiItemsToAdd = udiItems.Where(t => !expCodes.Contains(t.OrgCodeSeq));
            foreach (var item in udiItemsToAdd) {
                item.GenerateId();
                itemProductViewModels.AddRange(udiImportModels.Where(t => t.UdiItem.OrgCodeSeq == item.OrgCodeSeq).SelectMany(t => t.ItemCodeList).Select(t =>new UdiItemProductlViewModel { ItemCode = t, UdiItemId = item.Id }));
            }
            // Complete is reached only if the save, the batch insert and the link insert all
            // succeed.
            using (var scope = DbAccesserFactory.TransactionScope(ItemEntityDataProvider.ConnectionStringName)) {
                if (entitys != null) RepositoryFactory.Save(entitys);
                RepositoryFactory.BatchInsert(udiItemsToAdd.AsEntityList());
                AppRuntime.Service.Resolve<IUdiItemService>().InsertUdiItemProducts(itemProductViewModels);
                scope.Complete();
            }
        }

        /// <summary>
        /// Copies Brand, OrgCode, OrgSeqNumber, UdiModel and Language from the imported item onto
        /// the existing record ex, in place. It returns a list holding ex if any field differed,
        /// otherwise an empty list, so unchanged records are not saved.
        /// </summary>
        private static EntityList<UdiItem> HandleParent(UdiItem ex, UdiItem item) {
            var entiys = new EntityList<UdiItem>();
            var flag = false;
            if (ex.Brand != item.Brand) {
                ex.Brand = item.Brand;
                flag = true;
            }
            if (ex.OrgCode != item.OrgCode) {
                ex.OrgCode = item.OrgCode;
                flag = true;
            }
            if (ex.OrgSeqNumber != item.OrgSeqNumber) {
                ex.OrgSeqNumber = item.OrgSeqNumber;
                flag = true;
            }
            if (ex.UdiModel != item.UdiModel) {
                ex.UdiModel = item.UdiModel;
                flag = true;
            }
            if (ex.Language != item.Language) {
                ex.Language = item.Language;
                flag = true;
            }
            if (flag) entiys.Add(ex);
            return entiys;
        }
    }
}
