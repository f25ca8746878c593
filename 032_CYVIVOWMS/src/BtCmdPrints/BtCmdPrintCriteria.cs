/*
 * Holds the search filters for the Bluetooth print configuration screen as statically registered
 * managed properties, read and written through GetProperty and SetProperty. Fetch hands this
 * object to BtCmdPrintController.SearchDatas, which adds one query condition per filled-in
 * property. An empty text filter, a null State or a null IsDefault leaves that column unfiltered.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Services;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.BtCmdPrints
{
    [Serializable]
    [Label("PDA蓝牙指令打印查询实体"), QueryEntity]
    public class BtCmdPrintCriteria : CYVIVO.Domain.Criteria
    {
        /// <summary>
        /// 打印模板编码
        /// </summary>
        [Label("模板编码")]
        public static readonly Property<string> CodeProperty = P<BtCmdPrintCriteria>.Register(e => e.Code);
        /// <summary>
        /// 打印模板编码
        /// </summary>
        public string Code
        {
            // A non-empty Code becomes a contains match on the stored Code, not an exact
            // comparison.
            get
            {
                return this.GetProperty(CodeProperty);
            }
            set
            {
                this.SetProperty(CodeProperty, value);
            }
        }
        /// <summary>
        /// 打印模板名称
        /// </summary>
        [Label("模板名称")]
        public static readonly Property<string> NameProperty = P<BtCmdPrintCriteria>.Register(e => e.Name);
        /// <summary>
        /// 打印模板名称
        /// </summary>
        public string Name
        {
            // Like Code, a non-empty Name becomes a substring match on the stored Name.
            get
            {
                return this.GetProperty(NameProperty);
            }
            set
            {
                this.SetProperty(NameProperty, value);
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<BtCmdPrintCriteria>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State? State
        {
            // Null means any state; a value filters by exact equality.
            get
            {
                return this.GetProperty(StateProperty);
            }
            set
            {
                this.SetProperty(StateProperty, value);
            }
        }
        /// <summary>
        /// 是否缺省
        /// </summary>
        [Label("是否缺省")]
        public static readonly Property<YesNo?> IsDefaultProperty = P<BtCmdPrintCriteria>.Register(e => e.IsDefault);
        /// <summary>
        /// 是否缺省
        /// </summary>
        public YesNo? IsDefault
        {
            // Works as a three-way filter: null ignores the flag, Yes keeps only default rows, and
            // No keeps only non-default rows.
            get
            {
                return this.GetProperty(IsDefaultProperty);
            }
            set
            {
                this.SetProperty(IsDefaultProperty, value);
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<BtCmdPrintCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // SearchDatas reads BeginValue and EndValue straight from this object, so the range
            // itself must be present. Either bound left empty drops that side of the filter.
            get
            {
                return this.GetProperty(CreateDateProperty);
            }
            set
            {
                this.SetProperty(CreateDateProperty, value);
            }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<DateRange> UpdateDateProperty = P<BtCmdPrintCriteria>.Register(e => e.UpdateDate);
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateRange UpdateDate
        {
            // Applies the same inclusive, independent bounds as CreateDate, but to UpdateDate.
            get
            {
                return this.GetProperty(UpdateDateProperty);
            }
            set
            {
                this.SetProperty(UpdateDateProperty, value);
            }
        }

        /// <summary>
        /// Resolves the controller from the service container and passes this object, so filters
        /// and paging come from these properties.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<BtCmdPrintController>().SearchDatas(this);
        }
    }
}
