/*
 * Defines the customer interface-table entity that is filled from ERP data. Each field is a
 * managed property made of two parts: a static Property key registered through
 * P<CustomerInf>.Register, and an instance wrapper that reads and writes through
 * GetProperty/SetProperty with that key. CustomerInfConfig maps the entity to its table. As a
 * DownloadBaseEntity, its State and LastUpdateDate drive selection in GetUnprocessedDatas, and
 * SaveInfData assigns its Id and Unprocessed state when rows are stored.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 客户中间表：从 ERP 下载的客户
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("客户中间表")]
    public class CustomerInf : DownloadBaseEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<CustomerInf>.Register(e => e.Code);
        /// <summary>
        /// Code that holds only the static key, such as GenerateDictionarys, reads through
        /// GetProperty. It therefore sees the same value as this wrapper.
        /// </summary>
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CustomerInf>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// 简称
        /// </summary>
        [Label("简称")]
        public static readonly Property<string> ShortNameProperty = P<CustomerInf>.Register(e => e.ShortName);
        public string ShortName { get => GetProperty(ShortNameProperty); set => SetProperty(ShortNameProperty, value); }

        /// <summary>
        /// 禁用状态
        /// </summary>
        [Label("禁用状态")]
        public static readonly Property<string> FForbidStatusProperty = P<CustomerInf>.Register(e => e.FForbidStatus);
        /// <summary>
        /// The status is kept as received, as text, with no conversion to a flag.
        /// </summary>
        public string FForbidStatus { get => GetProperty(FForbidStatusProperty); set => SetProperty(FForbidStatusProperty, value); }

        /// <summary>
        /// 注册要求
        /// </summary>
        [Label("注册要求")]
        public static readonly Property<string> RegisterAskProperty = P<CustomerInf>.Register(e => e.RegisterAsk);
        public string RegisterAsk { get => GetProperty(RegisterAskProperty); set => SetProperty(RegisterAskProperty, value); }

        /// <summary>
        /// 销售员
        /// </summary>
        [Label("销售员")]
        public static readonly Property<string> SalesmanProperty = P<CustomerInf>.Register(e => e.Salesman);
        /// <summary>
        /// The salesperson is stored as text, not as a reference to another entity.
        /// </summary>
        public string Salesman { get => GetProperty(SalesmanProperty); set => SetProperty(SalesmanProperty, value); }

        /// <summary>
        /// 国家
        /// </summary>
        [Label("国家")]
        public static readonly Property<string> CountryProperty = P<CustomerInf>.Register(e => e.Country);
        public string Country { get => GetProperty(CountryProperty); set => SetProperty(CountryProperty, value); }

        /// <summary>
        /// 省份
        /// </summary>
        [Label("省份")]
        public static readonly Property<string> ProvinceProperty = P<CustomerInf>.Register(e => e.Province);
        public string Province { get => GetProperty(ProvinceProperty); set => SetProperty(ProvinceProperty, value); }

        /// <summary>
        /// 城市
        /// </summary>
        [Label("城市")]
        public static readonly Property<string> CityProperty = P<CustomerInf>.Register(e => e.City);
        public string City { get => GetProperty(CityProperty); set => SetProperty(CityProperty, value); }

        /// <summary>
        /// 地区
        /// </summary>
        [Label("地区")]
        public static readonly Property<string> AddressRegionProperty = P<CustomerInf>.Register(e => e.AddressRegion);
        /// <summary>
        /// Country, province, city, region and address are separate text fields, with no check that
        /// they agree with each other.
        /// </summary>
        public string AddressRegion { get => GetProperty(AddressRegionProperty); set => SetProperty(AddressRegionProperty, value); }

        /// <summary>
        /// 地址
        /// </summary>
        [Label("地址")]
        public static readonly Property<string> AddressProperty = P<CustomerInf>.Register(e => e.Address);
        public string Address { get => GetProperty(AddressProperty); set => SetProperty(AddressProperty, value); }

        /// <summary>
        /// 联系人
        /// </summary>
        [Label("联系人")]
        public static readonly Property<string> AddressContactsProperty = P<CustomerInf>.Register(e => e.AddressContacts);
        public string AddressContacts { get => GetProperty(AddressContactsProperty); set => SetProperty(AddressContactsProperty, value); }

        /// <summary>
        /// 联系电话
        /// </summary>
        [Label("联系电话")]
        public static readonly Property<string> AddressPhoneProperty = P<CustomerInf>.Register(e => e.AddressPhone);
        /// <summary>
        /// Storing the phone as a string keeps leading zeros and separators.
        /// </summary>
        public string AddressPhone { get => GetProperty(AddressPhoneProperty); set => SetProperty(AddressPhoneProperty, value); }

        /// <summary>
        /// 贴牌情况
        /// </summary>
        [Label("贴牌情况")]
        public static readonly Property<string> OemSituationProperty = P<CustomerInf>.Register(e => e.OemSituation);
        /// <summary>
        /// As with every field here, any value the converter supplies is saved as it is.
        /// </summary>
        public string OemSituation { get => GetProperty(OemSituationProperty); set => SetProperty(OemSituationProperty, value); }
    }

    /// <summary>
    /// Supplies the persistence metadata for CustomerInf.
    /// </summary>
    internal class CustomerInfConfig : EntityConfig<CustomerInf>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so a property added above needs no
            // change here.
            Meta.MapTable().MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
