/*
 * Holds two per-instance caches for one work-order session: the first RegisterInfo for the last
 * product id requested, and a WorkOrderSnapshot of work-order fields. BuildSnapshot captures those
 * fields once. ApplySnapshot then copies them onto each WOSecurity row, adds default status values
 * and applies mode-dependent flags. InvalidateCache clears both caches, while InvalidateSnapshot
 * clears only the snapshot. ApplySnapshot leaves rows untouched until BuildSnapshot has run.
 */
using System;
using System.Linq;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.MES.WIP.Security;
using CYVIVO.Wpf.MES.Security.V2.Models;

namespace CYVIVO.Wpf.MES.Security.V2.Services
{
    /// <summary>
    /// 工单缓存服务 — 缓存RegisterInfo和数据快照
    /// </summary>
    public class WorkOrderCacheService
    {
        /// <summary>
        /// Together with _cachedProductId, this holds only the most recent product. Asking for a
        /// different id replaces it.
        /// </summary>
        private RegisterInfo _cachedRegisterInfo;
        private double? _cachedProductId;
        private WorkOrderSnapshot _snapshot;

        /// <summary>
        /// 获取RegisterInfo（带缓存）
        /// </summary>
        public RegisterInfo GetRegisterInfo(double productId)
        {
            // 缓存命中
            if (_cachedProductId == productId && _cachedRegisterInfo != null)
            {
                // A hit needs both the same id and a non-null result. A product that has no
                // register info is therefore queried again on every call.
                return _cachedRegisterInfo;
            }

            // 缓存未命中，查询数据库
            var controller = AppRuntime.Service.Resolve<RegisterInfoController>();
            // Takes the first record only, or null when there is none.
            _cachedRegisterInfo = controller.GetRegisterInfos(productId).FirstOrDefault();
            _cachedProductId = productId;

            return _cachedRegisterInfo;
        }

        /// <summary>
        /// 构建工单快照
        /// </summary>
        public void BuildSnapshot(
            double? workOrderId, string workOrderNo,
            MachineConfig? machineConfig, string departMentName,
            string languageTypeName, LangType? langType,
            string inspectorNo, DateTime? qualifiedDate,
            string customerRemark, string prodName, string prodNameEn,
            string diCode, string batchNo, string manufactureDate,
            DateTime? produceDate, double processId, double stationId,
            bool madeInChina, bool madeInChinaForBox, bool madeInChinaForQualified,
            bool batchPrintModel, bool workMode, string udiModel)
        {
            // Replaces the whole snapshot. Rows that were already applied keep the values from the
            // older snapshot. The udiModel argument fills both ModelTypeName and UdiModel.
            _snapshot = new WorkOrderSnapshot
            {
                WorkOrderId = workOrderId,
                WorkOrderNo = workOrderNo,
                MachineConfig = machineConfig,
                DepartMentName = departMentName,
                LanguageTypeName = languageTypeName,
                LangType = langType,
                InspectorNo = inspectorNo,
                QualifiedDate = qualifiedDate,
                CustomerRemark = customerRemark,
                ProdName = prodName,
                ProdNameEn = prodNameEn,
                DiCode = diCode,
                BatchNo = batchNo,
                ManufactureDate = manufactureDate,
                ProduceDate = produceDate,
                ProcessId = processId,
                StationId = stationId,
                MadeInChina = madeInChina,
                MadeInChinaForBox = madeInChinaForBox,
                MadeInChinaForQualified = madeInChinaForQualified,
                BatchPrintModel = batchPrintModel,
                WorkMode = workMode,
                ModelTypeName = udiModel,
                UdiModel = udiModel,
                SnapshotTime = DateTime.Now
            };
        }

        /// <summary>
        /// 将快照数据应用到WOSecurity
        /// </summary>
        public void ApplySnapshot(WOSecurity data)
        {
            // Without a snapshot the row is left unchanged, including the defaults and flags set
            // below.
            if (_snapshot == null) return;

            // 设置工单和设备数据（从快照读取，避免实时UI访问）
            data.WorkOrderId = _snapshot.WorkOrderId;
            data.LoadProperty(WOSecurity.WorkOrderNoProperty, _snapshot.WorkOrderNo);
            data.MachineConfig = _snapshot.MachineConfig;
            data.DepartMentName = _snapshot.DepartMentName;
            data.LanguageTypeName = _snapshot.LanguageTypeName;
            data.LangType = _snapshot.LangType;
            data.InspectorNo = _snapshot.InspectorNo;
            data.QualifiedDate = _snapshot.QualifiedDate;
            data.CustomerRemark = _snapshot.CustomerRemark;
            data.ProdName = _snapshot.ProdName;
            data.ProdNameEn = _snapshot.ProdNameEn;
            data.ModelTypeName = _snapshot.ModelTypeName;
            // This overwrites the assignment on the previous line, although both values come from
            // udiModel.
            data.ModelTypeName = _snapshot.UdiModel;
            data.MadeInChina = _snapshot.MadeInChina;
            data.MadeInChinaForBox = _snapshot.MadeInChinaForBox;
            data.MadeInChinaForQualified = _snapshot.MadeInChinaForQualified;
            data.DiCode = _snapshot.DiCode;
            data.BatchNo = _snapshot.BatchNo;
            data.ManufactureDate = _snapshot.ManufactureDate;
            data.ProduceDate = _snapshot.ProduceDate;
            data.ProcessId = _snapshot.ProcessId;
            data.StationId = _snapshot.StationId;

            // 设置默认值
            data.RequestResult = RequestResult.编制;
            // Text of the row's own CreateDate, not of the snapshot time.
            data.UnionTime = data.CreateDate.ToString();

            // 按模式设置标志
            if (!_snapshot.BatchPrintModel)
                data.WasPrinted = true;
            // In work mode SecurityCode is copied from HostCodeStr. The host code must therefore
            // be filled in before this call, or the value it holds at that moment is copied.
            if (_snapshot.WorkMode)
                data.SecurityCode = data.HostCodeStr;
        }

        /// <summary>
        /// 直接获取快照
        /// </summary>
        public WorkOrderSnapshot GetSnapshot()
        {
            // Returns the stored object itself, so changes made by the caller show up in later
            // ApplySnapshot calls. Returns null before BuildSnapshot runs or after invalidation.
            return _snapshot;
        }

        /// <summary>
        /// 无效化RegisterInfo缓存和快照
        /// </summary>
        public void InvalidateCache()
        {
            _cachedRegisterInfo = null;
            _cachedProductId = null;
            // Clearing the product id as well forces the next GetRegisterInfo call to query again,
            // even for the same product.
            _snapshot = null;
        }

        /// <summary>
        /// 无效化快照
        /// </summary>
        public void InvalidateSnapshot()
        {
            // Keeps the cached RegisterInfo, so only the work-order fields are dropped.
            _snapshot = null;
        }
    }
}
