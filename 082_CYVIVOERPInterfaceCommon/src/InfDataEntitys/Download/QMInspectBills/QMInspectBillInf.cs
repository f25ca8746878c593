using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.EventMessages;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.QMInspectBills
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * ----------------------------	*
    * 类型名：   QMInspectBillInf 	    *
    * 父类型：   DownloadBaseEntity *
    ******************************/
    /// <summary>
    /// QMInspectBill数据中间表实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("检验结果中间表")]
    public class QMInspectBillInf : DownloadBaseEntity
    {
        #region Label属性

        /// <summary>
        /// 收料通知单号
        /// </summary>
        [Label("收料通知单号")]
        public static readonly Property<string> FSrcBillNoProperty = P<QMInspectBillInf>.Register(e => e.FSrcBillNo);
        /// <summary>
        /// 收料通知单行号
        /// </summary>
        [Label("收料通知单行号")]
        public static readonly Property<string> FSrcEntrySeqProperty = P<QMInspectBillInf>.Register(e => e.FSrcEntrySeq);
        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<string> FInspectResultProperty = P<QMInspectBillInf>.Register(e => e.FInspectResult);
        /// <summary>
        /// 合格量
        /// </summary>
        [Label("合格数")]
        public static readonly Property<string> FQualifiedQtyProperty = P<QMInspectBillInf>.Register(e => e.FQualifiedQty);
        /// <summary>
        /// 不合格数
        /// </summary>
        [Label("不合格数")]
        public static readonly Property<string> FUnqualifiedQtyProperty = P<QMInspectBillInf>.Register(e => e.FUnqualifiedQty);
        /// <summary>
        /// 使用决策
        /// </summary>
        [Label("使用决策")]
        public static readonly Property<string> FUsePolicyProperty = P<QMInspectBillInf>.Register(e => e.FUsePolicy);
        /// <summary>
        /// 样本破坏承担方
        /// </summary>
        [Label("样本破坏承担方")]
        public static readonly Property<string> FSampleDamageBearerProperty = P<QMInspectBillInf>.Register(e => e.FSampleDamageBearer);
        /// <summary>
        /// 样本破坏数
        /// </summary>
        [Label("样本破坏数")]
        public static readonly Property<string> FSampleDamageQtyProperty = P<QMInspectBillInf>.Register(e => e.FSampleDamageQty);
        /// <summary>
        /// 源单内码
        /// </summary>
        [Label("源单内码")]
        public static readonly Property<string> FSrcInterIdProperty = P<QMInspectBillInf>.Register(e => e.FSrcInterId);
        /// <summary>
        /// 源单分录内码
        /// </summary>
        [Label("源单分录内码")]
        public static readonly Property<string> FSrcEntryIdProperty = P<QMInspectBillInf>.Register(e => e.FSrcEntryId);

        /// <summary>
        /// 使用决策状态描述
        /// </summary>
        [Label("使用决策状态描述")]
        public static readonly Property<string> FUsePolicyDescProperty = P<QMInspectBillInf>.RegisterReadOnly(e => e.FUsePolicyDesc, 
            e => e.GetFUsePolicyDesc(), StateProperty);

        /// <summary>
        /// 获取使用决策状态描述
        /// </summary>
        /// <returns></returns>
        private string GetFUsePolicyDesc()
        {
            // FUsePolicy should be the exact name or number of a ProcessMode member. Enum.TryParse
            // fails on a null value or an empty or unknown name, which gives an empty description,
            // and is case-sensitive in this overload. A numeric string that matches no member still
            // parses, for example "99" gives (ProcessMode)99, and ToLabel then gets a value with no label.
            ProcessMode mode;
            if (!Enum.TryParse(this.FUsePolicy, out mode))
            {
                return string.Empty;
            }
            return mode.ToLabel();
        }

        #endregion


        /// <summary>
        /// 收料通知单号
        /// </summary>
        public string FSrcBillNo
        {
            // FSrcBillNo and FSrcEntrySeq name the receiving notice line that this inspection
            // result belongs to.
            get { return this.GetProperty(FSrcBillNoProperty); }
            set { this.SetProperty(FSrcBillNoProperty, value); }
        }

        /// <summary>
        /// 收料通知单行号
        /// </summary>
        public string FSrcEntrySeq
        {
            get { return this.GetProperty(FSrcEntrySeqProperty); }
            set { this.SetProperty(FSrcEntrySeqProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        public string FInspectResult
        {
            get { return this.GetProperty(FInspectResultProperty); }
            set { this.SetProperty(FInspectResultProperty, value); }
        }

        /// <summary>
        /// 合格量
        /// </summary>
        public string FQualifiedQty
        {
            // Both quantity fields are strings, so callers must parse them and deal with empty or
            // non-numeric text themselves.
            get { return this.GetProperty(FQualifiedQtyProperty); }
            set { this.SetProperty(FQualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数
        /// </summary>
        public string FUnqualifiedQty
        {
            get { return this.GetProperty(FUnqualifiedQtyProperty); }
            set { this.SetProperty(FUnqualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 使用决策
        /// </summary>
        public string FUsePolicy
        {
            // Set this field only to a ProcessMode name or number, because FUsePolicyDesc parses
            // it when read.
            get { return this.GetProperty(FUsePolicyProperty); }
            set { this.SetProperty(FUsePolicyProperty, value); }
        }
        /// <summary>
        /// 样本破坏承担方
        /// </summary>
        public string FSampleDamageBearer
        {
            get { return this.GetProperty(FSampleDamageBearerProperty); }
            set { this.SetProperty(FSampleDamageBearerProperty, value); }
        }

        /// <summary>
        /// 样本破坏数
        /// </summary>
        public string FSampleDamageQty
        {
            // The damaged sample count is text, like the other quantities, and is parsed by
            // whoever uses it.
            get { return this.GetProperty(FSampleDamageQtyProperty); }
            set { this.SetProperty(FSampleDamageQtyProperty, value); }
        }

        /// <summary>
        /// 源单内码
        /// </summary>
        public string FSrcInterId
        {
            // FSrcInterId and FSrcEntryId are the source document's internal ids, kept as strings
            // alongside its bill number and line number.
            get { return this.GetProperty(FSrcInterIdProperty); }
            set { this.SetProperty(FSrcInterIdProperty, value); }
        }
        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FSrcEntryId
        {
            get { return this.GetProperty(FSrcEntryIdProperty); }
            set { this.SetProperty(FSrcEntryIdProperty, value); }
        }

        /// <summary>
        /// 使用决策状态描述
        /// </summary>
        public string FUsePolicyDesc
        {
            // This value is computed, not stored. It is registered with StateProperty as its
            // dependency, so it is recalculated when that property changes. Reading it gives an
            // empty string when FUsePolicy does not parse.
            get { return this.GetProperty(FUsePolicyDescProperty); }
        }
    }
}
