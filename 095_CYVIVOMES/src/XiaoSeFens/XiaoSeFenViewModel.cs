/*
 * Turns records from an external HTTP service into a queryable list of view-model rows instead of
 * reading database tables. ConditionQueryType ties XiaoSeFenViewModel to
 * XiaoSeFenViewModellCriteria. The criteria's Fetch resolves XiaoSeFenController, whose GetSeFen
 * posts a JSON body, deserializes the reply into SeFenApiResponse and SeFenData, and copies each
 * record into a new XiaoSeFenViewModel. Every value stays a string from service to row except the
 * start time, which is reparsed and reformatted. Nothing is saved; the rows exist only in the
 * returned list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CYVIVO.Core.Interfases;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.XiaoSeFens
{
    /// <summary>
    /// Shape of one displayed row. Each value is a registered managed property read and written
    /// through GetProperty and SetProperty. All of them are typed string, so service values are
    /// shown as received, without numeric conversion.
    /// </summary>
    [Serializable]
    [RootEntity()]
    [ObjectModel.Label("小色粉投料明细表")]
    [ConditionQueryType(typeof(XiaoSeFenViewModellCriteria))]
    public class XiaoSeFenViewModel: Domain.ViewModel
    {
        [ObjectModel.Label("机台号")]
        public static readonly Domain.Property<string> AssetCodeProperty = P<XiaoSeFenViewModel>.Register(e => e.AssetCode);
        public string AssetCode
        {
            get { return GetProperty(AssetCodeProperty); }
            set { SetProperty(AssetCodeProperty, value); }
        }

        [ObjectModel.Label("投料次数")]
        public static readonly Domain.Property<string> SlCountProperty = P<XiaoSeFenViewModel>.Register(e => e.SlCount);
        public string SlCount
        {
            get { return GetProperty(SlCountProperty); }
            set { SetProperty(SlCountProperty, value); }
        }

        [ObjectModel.Label("总重量")]
        public static readonly Domain.Property<string> AllWeightProperty = P<XiaoSeFenViewModel>.Register(e => e.AllWeight);
        public string AllWeight
        {
            get { return GetProperty(AllWeightProperty); }
            set { SetProperty(AllWeightProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [ObjectModel.Label("开始时间")]
        public static readonly Domain.Property<string> BeginTiemProperty = P<XiaoSeFenViewModel>.Register(e => e.BeginTiem);
        /// <summary>
        /// GetSeFen fills this in yyyy-MM-dd HH:mm:ss form. Because that form is fixed-width and
        /// zero-padded, sorting it as text gives the same order as sorting by time.
        /// </summary>
        public string BeginTiem
        {
            get { return GetProperty(BeginTiemProperty); }
            set { SetProperty(BeginTiemProperty, value); }
        }

        /// <summary>
        /// 1设定
        /// </summary>
        [ObjectModel.Label("设定1")]
        public static readonly Domain.Property<string> Com1SetProperty = P<XiaoSeFenViewModel>.Register(e => e.Com1Set);
        /// <summary>
        /// Set and Differ come in eight numbered pairs, 1 to 8, each copied one to one from comNSet
        /// and comNDiffer in SeFenData. Adding a pair means touching SeFenData, this class and the
        /// mapping in GetSeFen together.
        /// </summary>
        public string Com1Set
        {
            get { return GetProperty(Com1SetProperty); }
            set { SetProperty(Com1SetProperty, value); }
        }

        /// <summary>
        /// 偏差1
        /// </summary>
        [ObjectModel.Label("偏差1")]
        public static readonly Domain.Property<string> Com1DifferProperty = P<XiaoSeFenViewModel>.Register(e => e.Com1Differ);
        public string Com1Differ
        {
            get { return GetProperty(Com1DifferProperty); }
            set { SetProperty(Com1DifferProperty, value); }
        }

        /// <summary>
        /// 2设定
        /// </summary>
        [ObjectModel.Label("设定2")]
        public static readonly Domain.Property<string> Com2SetProperty = P<XiaoSeFenViewModel>.Register(e => e.Com2Set);
        public string Com2Set
        {
            get { return GetProperty(Com2SetProperty); }
            set { SetProperty(Com2SetProperty, value); }
        }

        /// <summary>
        /// 偏差2
        /// </summary>
        [ObjectModel.Label("偏差2")]
        public static readonly Domain.Property<string> Com2DifferProperty = P<XiaoSeFenViewModel>.Register(e => e.Com2Differ);
        public string Com2Differ
        {
            get { return GetProperty(Com2DifferProperty); }
            set { SetProperty(Com2DifferProperty, value); }
        }

        /// <summary>
        /// 3设定
        /// </summary>
        [ObjectModel.Label("设定3")]
        public static readonly Domain.Property<string> Com3SetProperty = P<XiaoSeFenViewModel>.Register(e => e.Com3Set);
        public string Com3Set
        {
            get { return GetProperty(Com3SetProperty); }
            set { SetProperty(Com3SetProperty, value); }
        }

        /// <summary>
        /// 偏差3
        /// </summary>
        [ObjectModel.Label("偏差3")]
        public static readonly Domain.Property<string> Com3DifferProperty = P<XiaoSeFenViewModel>.Register(e => e.Com3Differ);
        public string Com3Differ
        {
            get { return GetProperty(Com3DifferProperty); }
            set { SetProperty(Com3DifferProperty, value); }
        }

        /// <summary>
        /// 4设定
        /// </summary>
        [ObjectModel.Label("设定4")]
        public static readonly Domain.Property<string> Com4SetProperty = P<XiaoSeFenViewModel>.Register(e => e.Com4Set);
        public string Com4Set
        {
            get { return GetProperty(Com4SetProperty); }
            set { SetProperty(Com4SetProperty, value); }
        }

        /// <summary>
        /// 偏差4
        /// </summary>
        [ObjectModel.Label("偏差4")]
        public static readonly Domain.Property<string> Com4DifferProperty = P<XiaoSeFenViewModel>.Register(e => e.Com4Differ);
        public string Com4Differ
        {
            get { return GetProperty(Com4DifferProperty); }
            set { SetProperty(Com4DifferProperty, value); }
        }

        /// <summary>
        /// 5设定
        /// </summary>
        [ObjectModel.Label("设定5")]
        public static readonly Domain.Property<string> Com5SetProperty = P<XiaoSeFenViewModel>.Register(e => e.Com5Set);
        public string Com5Set
        {
            get { return GetProperty(Com5SetProperty); }
            set { SetProperty(Com5SetProperty, value); }
        }

        /// <summary>
        /// 偏差5
        /// </summary>
        [ObjectModel.Label("偏差5")]
        public static readonly Domain.Property<string> Com5DifferProperty = P<XiaoSeFenViewModel>.Register(e => e.Com5Differ);
        public string Com5Differ
        {
            get { return GetProperty(Com5DifferProperty); }
            set { SetProperty(Com5DifferProperty, value); }
        }

        /// <summary>
        /// 6设定
        /// </summary>
        [ObjectModel.Label("设定6")]
        public static readonly Domain.Property<string> Com6SetProperty = P<XiaoSeFenViewModel>.Register(e => e.Com6Set);
        public string Com6Set
        {
            get { return GetProperty(Com6SetProperty); }
            set { SetProperty(Com6SetProperty, value); }
        }

        /// <summary>
        /// 偏差6
        /// </summary>
        [ObjectModel.Label("偏差6")]
        public static readonly Domain.Property<string> Com6DifferProperty = P<XiaoSeFenViewModel>.Register(e => e.Com6Differ);
        public string Com6Differ
        {
            get { return GetProperty(Com6DifferProperty); }
            set { SetProperty(Com6DifferProperty, value); }
        }

        /// <summary>
        /// 7设定
        /// </summary>
        [ObjectModel.Label("设定7")]
        public static readonly Domain.Property<string> Com7SetProperty = P<XiaoSeFenViewModel>.Register(e => e.Com7Set);
        public string Com7Set
        {
            get { return GetProperty(Com7SetProperty); }
            set { SetProperty(Com7SetProperty, value); }
        }

        /// <summary>
        /// 偏差7
        /// </summary>
        [ObjectModel.Label("偏差7")]
        public static readonly Domain.Property<string> Com7DifferProperty = P<XiaoSeFenViewModel>.Register(e => e.Com7Differ);
        public string Com7Differ
        {
            get { return GetProperty(Com7DifferProperty); }
            set { SetProperty(Com7DifferProperty, value); }
        }

        /// <summary>
        /// 8设定
        /// </summary>
        [ObjectModel.Label("设定8")]
        public static readonly Domain.Property<string> Com8SetProperty = P<XiaoSeFenViewModel>.Register(e => e.Com8Set);
        public string Com8Set
        {
            get { return GetProperty(Com8SetProperty); }
            set { SetProperty(Com8SetProperty, value); }
        }

        /// <summary>
        /// 偏差8
        /// </summary>
        [ObjectModel.Label("偏差8")]
        public static readonly Domain.Property<string> Com8DifferProperty = P<XiaoSeFenViewModel>.Register(e => e.Com8Differ);
        public string Com8Differ
        {
            get { return GetProperty(Com8DifferProperty); }
            set { SetProperty(Com8DifferProperty, value); }
        }
    }

    /// <summary>
    /// Query object for the view model. Only the creation date range is carried, and it is passed
    /// to the service rather than to a database query.
    /// </summary>
    [ObjectModel.Label("小色粉查询")]
    [QueryEntity()]
    [Serializable]
    public class XiaoSeFenViewModellCriteria: Domain.Criteria
    {
        [ObjectModel.Label("创建时间")]
        public static readonly Domain.Property<DateRange> CreateDateProperty = P<XiaoSeFenViewModellCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// Either end of the range may be empty. GetSeFen sends only the bounds that have a value,
        /// so an open end is left for the service to interpret.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// The controller is resolved from the service container on every call rather than held.
        /// Its typed list is returned as the base EntityList the framework expects.
        /// </summary>
        protected override Domain.EntityList Fetch()
        {
            var cts = AppRuntime.Service.Resolve<XiaoSeFenController>();
            var rst = cts.GetSeFen(this);
            return rst;
        }
    
    }

    public class XiaoSeFenController : DomainController
    {
        /// <summary>
        /// Builds the request body, posts it and maps the reply into a new list. The body always
        /// names asset XIAOSF-1; the criteria carry no machine filter. For example, a range with
        /// only a begin value produces a body with AssetCode and StartTime and no EndTime key.
        /// </summary>
        public virtual Domain.EntityList<XiaoSeFenViewModel> GetSeFen(XiaoSeFenViewModellCriteria criteria)
        {
            var res = new Domain.EntityList<XiaoSeFenViewModel>();
            var apiurl = "http://sefen-service.example:15000/SeFen/SeFenShangLiaoData";
            var json = new JObject();
            json["AssetCode"] = "XIAOSF-1";
            // Each bound is added only when it has a value, so an open end is marked by a missing
            // key, not by a null. Json.NET writes the DateTime token in ISO form when the JObject
            // is turned into text.
            if (criteria.CreateDate.BeginValue.HasValue)
                json["StartTime"] = criteria.CreateDate.BeginValue;
            if (criteria.CreateDate.EndValue.HasValue)
                json["EndTime"] = criteria.CreateDate.EndValue;
            // The result carries HasError, ErrorMessage and the raw Response text. Any error is
            // rethrown as a ValidationException with the message inserted, so the query fails
            // visibly instead of returning an empty list.
            var rst = HttpHelper.Post<string>(apiurl, json.ToString());
            if (rst.HasError)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(rst.ErrorMessage));
            }
            // Only Data is read from the reply. When it has no items, the empty list created at
            // the start of the method is returned unchanged.
            var answer = JsonConvert.DeserializeObject<SeFenApiResponse>(rst.Response);
            var datas = answer.Data;
            if (datas.IsNotEmpty())
            {
                foreach (var data in datas)
                {
                    var pp = new XiaoSeFenViewModel();
                      pp.AssetCode= data.assetCode;
                      pp.SlCount=   data.SLCount;
                      pp.AllWeight=    data.weight_all;
                      // startTime is parsed with Convert.ToDateTime under the current culture,
                      // then rewritten in a fixed 24-hour form with seconds. A null string becomes
                      // DateTime.MinValue, while text that cannot be parsed throws a
                      // FormatException and ends the whole query.
                      pp.BeginTiem=   Convert.ToDateTime(data.startTime).ToString("yyyy-MM-dd HH:mm:ss");
                      pp.Com1Set=    data.com1Set;
                      pp.Com1Differ=    data.com1Differ;
                      pp.Com2Set=   data.com2Set;
                      pp.Com2Differ=     data.com2Differ;
                      pp.Com3Set=  data.com3Set;
                      pp.Com3Differ= data.com3Differ;
                      pp.Com4Set= data.com4Set;
                      pp.Com4Differ=     data.com4Differ;
                      pp.Com5Set=   data.com5Set;
                      pp.Com5Differ=     data.com5Differ;
                      pp.Com6Set=    data.com6Set;
                      pp.Com6Differ=     data.com6Differ;
                      pp.Com7Set=    data.com7Set;
                      pp.Com7Differ=   data.com7Differ;
                      pp.Com8Set= data.com8Set;
                      pp.Com8Differ=     data.com8Differ;

                    // Rows keep the order in which the service returned them; no sorting,
                    // filtering or duplicate removal happens here.
                    res.Add(pp);
                }
            }
            return res;
        }

       
    }

    /// <summary>
    /// Reply envelope that Json.NET fills by property name. Its default matching ignores case, so a
    /// JSON key spelled status or data still binds to these properties.
    /// </summary>
    public class SeFenApiResponse
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public List<SeFenData> Data { get; set; }
    }

   
    /// <summary>
    /// One record as the service sends it. Property names mirror the JSON keys with their mixed
    /// casing, and every value is a string, so numbers pass to the view model untouched. id is
    /// received but is not copied into any row.
    /// </summary>
    public class SeFenData
    {
        public string id { get; set; }
        public string assetCode { get; set; }
        public string SLCount { get; set; }
        public string weight_all { get; set; }
        public string startTime { get; set; }
        public string com1Set { get; set; }
        public string com1Differ { get; set; }
        public string com2Set { get; set; }
        public string com2Differ { get; set; }
        public string com3Set { get; set; }
        public string com3Differ { get; set; }
        public string com4Set { get; set; }
        public string com4Differ { get; set; }
        public string com5Set { get; set; }
        public string com5Differ { get; set; }
        public string com6Set { get; set; }
        public string com6Differ { get; set; }
        public string com7Set { get; set; }
        public string com7Differ { get; set; }
        public string com8Set { get; set; }
        public string com8Differ { get; set; }

    }


  

}
