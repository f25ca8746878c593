/*
 * Records a scanned product passing through a workcell's process and moves it along its work order
 * routing. It also tracks which work order each resource is running. Collect first checks the
 * scanned codes against the process collect steps. Then, inside one MES transaction, it resolves
 * the product (a runtime product from RuntimeController, or one built from the barcode record, its
 * unfinished WipProductVersion and the work order routing), checks the work order, gets or creates
 * the version and builds a WipProductProcess record. Only a Finish state advances the routing, in
 * ComputeNextProcessFinish, before OnWipProductProcessFinished saves and publishes events; Move is
 * Collect with the state forced to Finish.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Core.Barcodes;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WIP.Runtime;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using WorkOrder = CYVIVO.Core.WorkOrders.WorkOrder;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 在制品采集控制器的基类：验证条码与工单、按工作单元采集（过站），
    /// 记录工序采集并推进产品的工艺路线。各类采集（老化、包装、维修...）在子类中扩展。
    /// </summary>
    public class WipController : DomainController
    {
        #region 资源当前工单

        /// <summary>
        /// 取资源当前生产的工单，没有时返回 null
        /// </summary>
        public virtual WipResourceWorkOrder GetWipResourceWorkOrder(Workcell workcell)
        {
            if (workcell == null) throw new ArgumentNullException(nameof(workcell));
            // Assumes one row per resource; ChangeWipResourceWorkOrder keeps it that way by
            // updating the existing row instead of adding another.
            return Query<WipResourceWorkOrder>().Where(p => p.ResourceId == workcell.ResourceId).FirstOrDefault();
        }

        /// <summary>
        /// 把资源当前生产的工单切换为指定工单
        /// </summary>
        public virtual void ChangeWipResourceWorkOrder(double workOrderId, Workcell workcell)
        {
            if (workcell == null) throw new ArgumentNullException(nameof(workcell));
            // The work order is checked before the resource row is touched, so an unknown id
            // leaves the current assignment unchanged.
            var workOrder = GetById<WorkOrder>(workOrderId);
            if (workOrder == null) throw new ValidationException("工单【{0}】不存在！".L10nFormat(workOrderId));
            // Reuses the resource's existing row when there is one, otherwise starts a new one for
            // this resource; either way the single Save below writes it.
            var resourceWorkOrder = GetWipResourceWorkOrder(workcell) ?? new WipResourceWorkOrder { ResourceId = workcell.ResourceId };
            resourceWorkOrder.WorkOrderId = workOrderId;
            resourceWorkOrder.EmployeeId = workcell.EmployeeId;
            resourceWorkOrder.ChangeTime = DateTime.Now;
            RepositoryFactory.Save(resourceWorkOrder);
        }

        #endregion

        #region 验证

        /// <summary>
        /// 验证采集条码：产品存在、可生产，返回产品所属工单与物料
        /// </summary>
        public virtual ProductInfo Validate(CollectBarcode barcode, Workcell workcell)
        {
            Check.NotNull(barcode, "barcode");
            Check.NotNull(workcell, "workcell");
            // The product is resolved first because the work order to check is taken from it.
            var product = ValidateProduct(barcode, workcell);
            ValidateWorkOrder(product);
            return new ProductInfo { WorkOrderId = product.WorkOrderId, ItemId = product.ItemId };
        }

        /// <summary>
        /// 验证条码并取运行时产品：先找内存中的产品，没有时按条码与未完成的在制品版本建立
        /// </summary>
        protected virtual product ValidateProduct(CollectBarcode barcode, Workcell workcell)
        {
            Check.NotNull(barcode, "barcode");
            if (string.IsNullOrWhiteSpace(barcode.Code)) throw new ValidationException("条码不能为空！".L10N());

            // A product RuntimeController already holds under this code and type is returned as
            // is, without the barcode record checks or the routing load below.
            Dictionary<string, product> found = RuntimeController.FindProduct(new[] { barcode.Code }, barcode.Type);
            if (found.TryGetValue(barcode.Code, out var existing)) return existing;

            // Only reached for a code not yet held at runtime; the barcode record then decides
            // scrap, pending and work order.
            var sn = Resolve<BarcodeController>().GetBarcode(barcode.Code);
            if (sn == null) throw new ValidationException("条码【{0}】不存在！".L10nFormat(barcode.Code));
            if (sn.IsScraped) throw new ValidationException("条码【{0}】已报废！".L10nFormat(barcode.Code));
            if (sn.IsPending) throw new ValidationException("条码【{0}】已挂起！".L10nFormat(barcode.Code));
            // A work order id is required because WorkOrderId below is read with .Value.
            if (sn.WorkOrderId == null) throw new ValidationException("条码【{0}】没有所属工单！".L10nFormat(barcode.Code));

            // For an existing unfinished version its product's Puid is reused; with none, as on a
            // first scan, Puid falls back to the code itself, e.g. SN001 gives Puid SN001.
            var version = GetCurrentVersion(barcode.Code);
            var product = new product
            {
                Puid = version?.Product?.Puid ?? barcode.Code,
                WorkOrderId = sn.WorkOrderId.Value,
                ItemId = sn.ProductId
            };
            // Stores the code under its barcode type, the same type the FindProduct lookup above
            // used.
            product.Barcodes[barcode.Type] = barcode.Code;
            // The routing is loaded before AddProduct, so the registered product already carries
            // its processes and current process.
            LoadRouting(product, version, workcell);
            RuntimeController.AddProduct(product);
            return product;
        }

        /// <summary>
        /// 验证产品所属工单：存在、已下达或生产中、未暂停
        /// </summary>
        protected virtual void ValidateWorkOrder(product product)
        {
            Check.NotNull(product, "product");
            var workOrder = GetById<WorkOrder>(product.WorkOrderId);
            if (workOrder == null) throw new ValidationException("工单不存在！".L10N());
            // Only the Release and Produce states allow collection; any other state throws with
            // the state's label.
            if (workOrder.State != WorkOrderState.Release && workOrder.State != WorkOrderState.Produce)
                throw new ValidationException("工单【{0}】状态为【{1}】，不能采集！".L10nFormat(workOrder.No, workOrder.State.ToLabel()));
            if (workOrder.IsPause == YesNo.Yes)
                throw new ValidationException("工单【{0}】已暂停生产！".L10nFormat(workOrder.No));
        }

        /// <summary>
        /// 按工序的采集步骤验证采集条码：第 i 个条码对应第 i 个步骤，取步骤的条码类型；
        /// 第一个条码为产品条码（collectBarcode）。不验证步骤时，其余非空条码按关键件条码采集。
        /// </summary>
        protected virtual IList<CollectBarcode> ValidateCollectStep(string[] barcodes, ProcessCollectStep[] steps, CollectBarcode collectBarcode,
            bool noValidateStep)
        {
            var barcodeList = new List<CollectBarcode>();
            // When steps are checked, codes and steps must match one to one, e.g. 2 codes against
            // 3 steps throws; Collect turns checking off only when the process has no steps.
            if (!noValidateStep && barcodes.Length != steps.Length)
                throw new ValidationException("采集条码数量[{0}]与工序采集步骤数量[{1}]不一致".L10nFormat(barcodes.Length, steps.Length));
            for (int i = 0; i < barcodes.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(barcodes[i]))
                {
                    // Without step checks a blank entry is dropped, so the returned list can be
                    // shorter than barcodes.
                    if (noValidateStep) continue;
                    throw new ValidationException("条码类型：{0} 的条码不允许为空".L10nFormat(steps[i].BarcodeType.ToLabel()));
                }
                // The first code reuses the caller's CollectBarcode object. When steps are
                // checked, its Type is overwritten with step 0's type, and because Collect passes
                // its main barcode here, that changed type is what ValidateProduct later looks up.
                if (i == 0 && collectBarcode != null && collectBarcode.Code == barcodes[i])
                {
                    if (!noValidateStep) collectBarcode.Type = steps[i].BarcodeType;
                    barcodeList.Add(collectBarcode);
                    continue;
                }
                // Example without steps: ["A", "", "B"] gives A as Sn and B as KeyOne; with steps,
                // each code takes its own step's type.
                var type = noValidateStep ? (i == 0 ? BarcodeType.Sn : BarcodeType.KeyOne) : steps[i].BarcodeType;
                barcodeList.Add(new CollectBarcode(barcodes[i], type));
            }
            return barcodeList;
        }

        #endregion

        #region 采集

        /// <summary>
        /// 采集：第一个条码为产品条码，验证后记录在当前工作单元的工序采集并推进工艺路线
        /// </summary>
        public virtual void Collect(string[] barcodes, CollectData collectData, Workcell workcell)
        {
            // Only the first code must be non-blank here; blank later codes are handled by
            // ValidateCollectStep.
            if (barcodes == null || barcodes.Length == 0 || string.IsNullOrWhiteSpace(barcodes[0]))
                throw new ValidationException("采集条码不能为空！".L10N());
            if (collectData == null) throw new ArgumentNullException(nameof(collectData));
            Check.NotNull(workcell, "workcell");

            // The caller's CollectBarcode is used only when it names the same code as barcodes[0];
            // otherwise the product code is taken as an Sn barcode.
            var main = collectData.CollectBarcode != null && collectData.CollectBarcode.Code == barcodes[0]
                ? collectData.CollectBarcode
                : new CollectBarcode(barcodes[0], BarcodeType.Sn);
            // Steps are ordered by Step so that barcodes[i] lines up with the i-th step; an empty
            // list turns step checking off.
            var steps = Query<ProcessCollectStep>().Where(p => p.ProcessId == workcell.ProcessId).OrderBy(p => p.Step).ToList().ToArray();
            // Step checks run before the transaction opens, so a mismatch throws before any query
            // or save inside it.
            IList<CollectBarcode> collectBarcodes = ValidateCollectStep(barcodes, steps, main, steps.Length == 0);

            // ts.Complete is reached only when every step below succeeds; the saves in
            // CreateVersion and OnWipProductProcessFinished all run inside this scope.
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                var product = ValidateProduct(main, workcell);
                ValidateWorkOrder(product);

                // The version is looked up again here. CreateVersion saves a new product and
                // version at once when the code has no unfinished version.
                var version = GetCurrentVersion(main.Code) ?? CreateVersion(product, main.Code);
                var wipProductProcess = new WipProductProcess
                {
                    Version = version,
                    Barcode = main.Code,
                    ResourceId = workcell.ResourceId,
                    ProcessId = workcell.ProcessId,
                    StationId = workcell.StationId,
                    EmployeeId = workcell.EmployeeId,
                    State = collectData.State,
                    Result = collectData.Result
                };

                // Only a Finish state moves the routing; any other state still saves the process
                // record and publishes the collected event, with the version unchanged.
                if (collectData.State == WipProductProcessState.Finish)
                    ComputeNextProcessFinish(wipProductProcess, product, collectBarcodes, collectData, workcell);
                // Runs for every state, not only Finish.
                OnWipProductProcessFinished(wipProductProcess, product, collectBarcodes, collectData, workcell);
                ts.Complete();
            }
        }

        /// <summary>
        /// 过站：以合格结果完成当前工序的采集
        /// </summary>
        public virtual void Move(string[] barcodes, CollectData collectData, Workcell workcell)
        {
            // Overwrites State on the caller's object, so Collect always takes the Finish branch.
            if (collectData == null) throw new ArgumentNullException(nameof(collectData));
            collectData.State = WipProductProcessState.Finish;
            Collect(barcodes, collectData, workcell);
        }

        /// <summary>
        /// 工序完成：取下个工序。合格时进入当前工序的下一个工序，
        /// 没有下一个工序时在制品版本完成；不合格时停在当前工序。
        /// </summary>
        protected virtual void ComputeNextProcessFinish(WipProductProcess wipProductProcess, product product, IList<CollectBarcode> barcodes, CollectData collectData, Workcell workcell)
        {
            var version = wipProductProcess.Version;
            var processes = product.Routing.Processes;
            // Falls back to the routing entry for the workcell's process when the product has no
            // current process.
            var current = product.Routing.Current ?? processes.FirstOrDefault(p => p.ProcessId == workcell.ProcessId);
            // A Fail result leaves Routing.Current and the version as they are, so the product
            // stays at this process.
            if (collectData.Result == ResultType.Fail) return;

            var index = current == null ? -1 : processes.IndexOf(current);
            // Example: processes [P1, P2, P3] with current P2 give P3; current P3, or a current
            // not in the list (index -1), gives null.
            var next = index >= 0 && index + 1 < processes.Count ? processes[index + 1] : null;
            product.Routing.Current = next;
            // Routing.Current has already moved by this check, so the runtime product advances
            // even without a version.
            if (version == null) return;
            if (next == null)
            {
                version.NextProcessId = null;
                version.IsFinish = true;
                if (version.Product != null) version.Product.State = WipProductState.Finish;
            }
            else
            {
                version.NextProcessId = next.ProcessId;
            }
        }

        /// <summary>
        /// 工序采集完成：保存在制品版本与工序采集记录并发布采集事件；版本完成时移出运行时产品并发布完工事件
        /// </summary>
        protected virtual void OnWipProductProcessFinished(WipProductProcess wipProductProcess, product product, IList<CollectBarcode> barcodes, CollectData collectData, Workcell workcell)
        {
            var version = wipProductProcess.Version;
            if (version != null)
            {
                // Saves run product, then version, then process record, each before the entity
                // that refers to it.
                if (version.Product != null) RepositoryFactory.Save(version.Product);
                RepositoryFactory.Save(version);
            }
            RepositoryFactory.Save(wipProductProcess);
            // Published after the saves, so WipProductProcessId is read only once the record has
            // been saved.
            AppRuntime.EventBus.Publish(new WipCollectedEvent
            {
                WorkOrderId = product.WorkOrderId,
                ItemId = product.ItemId,
                Sn = wipProductProcess.Barcode,
                ResourceId = workcell.ResourceId,
                ProcessId = workcell.ProcessId,
                StationId = workcell.StationId,
                EmployeeId = workcell.EmployeeId,
                Result = wipProductProcess.Result,
                WipProductProcessId = wipProductProcess.Id
            });
            // A finished version removes the product from RuntimeController, so a later scan of
            // the code rebuilds it through ValidateProduct.
            if (version != null && version.IsFinish)
            {
                RuntimeController.RemoveProduct(product);
                AppRuntime.EventBus.Publish(new WipFinishedEvent
                {
                    WorkOrderId = product.WorkOrderId,
                    ItemId = product.ItemId,
                    Sn = wipProductProcess.Barcode,
                    ResourceId = workcell.ResourceId,
                    ProcessId = workcell.ProcessId,
                    EmployeeId = workcell.EmployeeId
                });
            }
        }

        #endregion

        #region 在制品版本与工艺路线

        /// <summary>
        /// 条码当前（未完成）的在制品版本
        /// </summary>
        protected virtual WipProductVersion GetCurrentVersion(string sn)
        {
            // Finished versions are ignored, so a code whose versions are all finished gets null
            // and Collect creates a new one.
            return Query<WipProductVersion>().Where(p => p.Sn == sn && !p.IsFinish).FirstOrDefault();
        }

        /// <summary>
        /// 按条码列表取各条码的当前在制品版本（未完成且为在制品的当前版本）
        /// </summary>
        public virtual EntityList<WipProductVersion> GetCurrentWipProductVersionsBySnList(List<string> sns)
        {
            // A null or empty list returns an empty list without querying.
            if (sns == null || sns.Count == 0) return new EntityList<WipProductVersion>();
            // SplitContains hands the codes to the query in batches and gathers the results; the
            // CurrentVersionId test keeps only the version each product currently points at.
            return sns.SplitContains((List<string> batch) => Query<WipProductVersion>()
                .Where(p => batch.Contains(p.Sn) && !p.IsFinish && p.Product.CurrentVersionId == p.Id).ToList());
        }

        /// <summary>
        /// 按条码列表取在制品版本（含已完成的）
        /// </summary>
        public virtual EntityList<WipProductVersion> GetWipProductVersionsBySnList(List<string> sns)
        {
            if (sns == null || sns.Count == 0) return new EntityList<WipProductVersion>();
            // Unlike the method above, this returns every version of each code, finished or not.
            return sns.SplitContains((List<string> batch) => Query<WipProductVersion>().Where(p => batch.Contains(p.Sn)).ToList());
        }

        /// <summary>
        /// 为产品建立在制品与在制品版本（未保存，采集完成时保存）
        /// </summary>
        protected virtual WipProductVersion CreateVersion(product product, string sn)
        {
            // Products are matched by Puid, so a new version for a known Puid is attached to the
            // existing product instead of a new one.
            var wipProduct = Query<WipProduct>().Where(p => p.Puid == product.Puid).FirstOrDefault()
                ?? new WipProduct { Puid = product.Puid, WorkOrderId = product.WorkOrderId, State = WipProductState.Work };
            // The product is saved first so the version below can refer to it.
            RepositoryFactory.Save(wipProduct);
            var version = new WipProductVersion
            {
                Product = wipProduct,
                WorkOrderId = product.WorkOrderId,
                Sn = sn,
                NextProcessId = product.Routing.Current?.ProcessId
            };
            RepositoryFactory.Save(version);
            // Set after the version save because only then is version.Id read; the product
            // carrying it is saved again in OnWipProductProcessFinished.
            wipProduct.CurrentVersionId = version.Id;
            return version;
        }

        /// <summary>
        /// 按工单工序清单建立运行时工艺路线；当前工序取版本的下一工序，没有时取工作单元的工序
        /// </summary>
        protected virtual void LoadRouting(product product, WipProductVersion version, Workcell workcell)
        {
            // Group rows are left out and the rest ordered by Index, so Routing.Processes follows
            // the work order's process order.
            var routingProcesses = Query<WorkOrderRoutingProcess>()
                .Where(p => p.WorkOrderId == product.WorkOrderId && !p.IsGroup)
                .OrderBy(p => p.Index)
                .ToList();
            foreach (var routingProcess in routingProcesses)
            {
                // Rows with no process never become routing entries.
                if (routingProcess.ProcessId == null) continue;
                // Each bom copies its process's IsBuckleMaterial flag.
                product.Routing.Processes.Add(new process
                {
                    ProcessId = routingProcess.ProcessId.Value,
                    Boms = routingProcess.BomConfigList.Select(b => new bom { ItemId = b.ItemId, IsBuckleMaterial = routingProcess.IsBuckleMaterial }).ToList()
                });
            }
            // The current process is the version's NextProcessId, else the workcell's process,
            // else the first process. For example, no version and a workcell process missing from
            // the routing give the first process, and an empty routing gives null.
            var currentProcessId = version?.NextProcessId ?? workcell?.ProcessId;
            product.Routing.Current = product.Routing.Processes.FirstOrDefault(p => p.ProcessId == currentProcessId)
                ?? product.Routing.Processes.FirstOrDefault();
        }

        #endregion
    }
}
