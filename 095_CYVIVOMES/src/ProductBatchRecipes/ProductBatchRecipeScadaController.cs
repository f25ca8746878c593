/*
 * Connects to the SCADA HTTP service whose base address comes from SmdcApiConfig, and reads
 * ScadaDataCollect records from the database. GetProductBatchRecipes reads a machine's current
 * recipe tags, and PostLastestProductBatchRecipes sends recipe details for a machine as one flat
 * JSON object. Both HTTP methods check the asset code and build the URL from ScadaApiPrefix. Both
 * then post with HttpHelper and raise ValidationException on a transport error or a false Status
 * in the reply. ViewProductBatchRecipe is both the element type of ScadaApiResponse.TagList and
 * the row type returned to callers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Interfases;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Equipments.DeviceControls.Configs;
using CYVIVO.MES.Recipes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.ProductBatchRecipes
{
    public class ProductBatchRecipeScadaController : InterfaceBaseController
    {
        /// <summary>
        /// 获取配方SCADA的项目列表（读）
        /// </summary>
        /// <param name="assetCode"></param>
        /// <returns></returns>
        public virtual List<ViewProductBatchRecipe> GetProductBatchRecipes(string assetCode)
        {
            // Checked before the config lookup, so a missing asset code fails without any network
            // call.
            if (assetCode.IsNullOrEmpty())
            {
                throw new ValidationException("机台号不能为空！".L10N());
            }
            var recipeList = new List<ViewProductBatchRecipe>();

            var smdcApiConfig = ConfigService.GetConfig<SmdcApiConfigValue>(new SmdcApiConfig());
            // The null-conditional with ?? true makes both a missing config and an empty prefix
            // fail here, so the next line can dereference smdcApiConfig safely.
            if (smdcApiConfig?.ScadaApiPrefix.IsNullOrEmpty() ?? true) throw new ValidationException("未配置SCADA地址!".L10N());
            // ScadaApiPrefix is joined with no separator, so it needs its own trailing slash.
            string url = smdcApiConfig.ScadaApiPrefix + @"SCADAService/GetDeviceRealTimeDatas_ByTagName";

            JObject jsonObject = new JObject();
            if (!assetCode.IsNullOrEmpty())
            { jsonObject["assetCode"] = assetCode; }

            // These value tags become the returned rows; the channel-mode tags added below only
            // annotate those rows.
            List<string> tagIDList = new List<string>() { "工单", "色母先下", "一号通道占比", "二号通道占比", "三号通道占比", "四号通道占比", "七号通道占比", "八号通道占比" };
            var radioTagList = new List<string>() { "一号通道", "二号通道", "三号通道", "四号通道", "七号通道", "八号通道" };
            // Both lists go into one request, so a single call returns values and channel modes
            // together.
            tagIDList.AddRange(radioTagList);
            jsonObject["tagIDList"] = JArray.FromObject(tagIDList);
            NetworkResponseData<string> responseStr = HttpHelper.Post<string>(url, jsonObject.ToString());
            if (responseStr.HasError)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(responseStr.ErrorMessage));
            }
            ScadaApiResponse responseModel = JsonConvert.DeserializeObject<ScadaApiResponse>(responseStr.Response);
            if (!responseModel.Status)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(responseModel.Message));
            }
            // An empty TagList skips both passes and returns an empty list.
            var datas = responseModel.TagList;
            if (datas.Count > 0)
            {
                // First pass: every tag not in radioTagList becomes a row, with Type left null.
                foreach (var data in datas)
                {
                    if (!radioTagList.Contains(data.TagID))
                    {
                        ViewProductBatchRecipe viewProductBatchRecipe = new ViewProductBatchRecipe();
                        viewProductBatchRecipe.TagID = data.TagID;
                        viewProductBatchRecipe.Value = data.Value;
                        recipeList.Add(viewProductBatchRecipe);
                    }
                }
                // The second pass runs after all rows exist, so a channel-mode tag finds its ratio
                // row whatever order the tags came back in.
                foreach (var data in datas)
                {
                    if (radioTagList.Contains(data.TagID))
                    {
                        foreach (var view in recipeList)
                        {
                            // Substring match: each channel tag name is contained in its ratio tag
                            // name. For example, the second channel tag with Value "2" sets Type
                            // to NAT on the second channel's ratio row.
                            if (view.TagID.Contains(data.TagID))
                            {
                                // Values other than "0" to "3" leave Type unchanged.
                                switch (data.Value)
                                {
                                    case "0":
                                        view.Type = "不启用";
                                        break;
                                    case "1":
                                        view.Type = "REG";
                                        break;
                                    case "2":
                                        view.Type = "NAT";
                                        break;
                                    case "3":
                                        view.Type = "ADD";
                                        break;
                                }
                            }
                        }
                    }
                        
                }
            }
            
            return recipeList;
        }

        /// <summary>
        /// 根据设备ID获取配方后的其他配置
        /// </summary>
        /// <param name="equipId"></param>
        /// <returns></returns>
        public virtual ScadaDataCollect GetScadaDataCollectByEquip(double? equipId)
        {
            // Returns the first matching record, or null when none matches.
            var scada = this.Query<ScadaDataCollect>().Where(p => p.EquipAccountId == equipId).FirstOrDefault();
            return scada;
        }

        /// <summary>
        /// 根据机台号ID获取配方后的其他配置
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns></returns>
        public virtual EntityList<ScadaDataCollect> GetScadaDataCollectByMachine(double? machineId)
        {
            // Filters by machine and by equipment name, and eager-loads the view properties of the
            // results.
            var scada = this.Query<ScadaDataCollect>().Where(p => p.WipResourceId == machineId && p.EquipAccount.Name.Contains("%上料机%")).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return scada;
        }

        /// <summary>
        /// 下发配方明细（无记录则为XXX）
        /// </summary>
        /// <param name="assetCode"></param>
        /// <param name="detailList"></param>
        public virtual void PostLastestProductBatchRecipes(string assetCode, List<ProductBatchRecipeDetail> detailList)
        {
            // Validated before the config lookup, so no request is built for a missing asset code.
            if (assetCode.IsNullOrEmpty())
            {
                throw new ValidationException("机台号不能为空！".L10N());
            }

            var smdcApiConfig = ConfigService.GetConfig<SmdcApiConfigValue>(new SmdcApiConfig());
            if (smdcApiConfig?.ScadaApiPrefix.IsNullOrEmpty() ?? true) throw new ValidationException("未配置SCADA地址!".L10N());
            string url = smdcApiConfig.ScadaApiPrefix + @"Sl/MomRecipeSet";

            JObject jsonObject = new JObject();
            if (!assetCode.IsNullOrEmpty())
            { jsonObject["assetCode"] = assetCode; }
            // StartTime is taken from the database time rather than the local clock.
            jsonObject["StartTime"] = Find<ScadaDataCollect>().GetDbTime();
            // Only the first detail marked IsFirstShow is used. If there is none, or its SiloCode
            // is null, semu_first is "0".
            var tempbatch = detailList.Where(p => p.IsFirstShow == YesNo.Yes).FirstOrDefault();
            jsonObject["semu_first"] = tempbatch?.SiloCode != null ? tempbatch?.SiloCode.ToLabel() : "0";
            // Empty when details exist; only an empty list sends the XXX placeholder.
            jsonObject["workOrder"] = detailList.Count > 0 ? "" : "XXX";
            // Every channel starts with type and ratio "0", the same code NotEnabled maps to, so
            // channels with no detail are still sent as not enabled.
            jsonObject["comType1"] = "0";
            jsonObject["comPro1"] = "0";
            jsonObject["comType2"] = "0";
            jsonObject["comPro2"] = "0";
            jsonObject["comType3"] = "0";
            jsonObject["comPro3"] = "0";
            jsonObject["comType4"] = "0";
            jsonObject["comPro4"] = "0";
            jsonObject["comType7"] = "0";
            jsonObject["comPro7"] = "0";
            jsonObject["comType8"] = "0";
            jsonObject["comPro8"] = "0";
            if (detailList.Count > 0)
            {                
                foreach (var detail in detailList)
                {
                    string productType = "0";
                    // Uses the same 0 to 3 codes that GetProductBatchRecipes decodes; any other
                    // ProductType stays "0".
                    switch (detail.ProductType)
                    {                        
                        case RecipeProductType.NotEnabled:
                            productType = "0";
                            break;
                        case RecipeProductType.REG:
                            productType = "1";
                            break;
                        case RecipeProductType.NAT:
                            productType = "2";
                            break;
                        case RecipeProductType.ADD:
                            productType = "3";
                            break;
                    }
                    // Silos A to F map to channels 1, 2, 3, 4, 7 and 8, and any other silo code is
                    // ignored. A later detail for the same silo overwrites an earlier one.
                    // Example: SiloCode E with ProductType ADD sets comType7 to "3" and comPro7 to
                    // Rate as text.
                    switch (detail.SiloCode)
                    {
                        case SiloCode.A:
                            jsonObject["comType1"] = productType;
                            jsonObject["comPro1"] = Convert.ToString(detail.Rate);
                            break;
                        case SiloCode.B:
                            jsonObject["comType2"] = productType;
                            jsonObject["comPro2"] = Convert.ToString(detail.Rate);
                            break;
                        case SiloCode.C:
                            jsonObject["comType3"] = productType;
                            jsonObject["comPro3"] = Convert.ToString(detail.Rate);
                            break;
                        case SiloCode.D:
                            jsonObject["comType4"] = productType;
                            jsonObject["comPro4"] = Convert.ToString(detail.Rate);
                            break;
                        case SiloCode.E:
                            jsonObject["comType7"] = productType;
                            jsonObject["comPro7"] = Convert.ToString(detail.Rate);
                            break;
                        case SiloCode.F:
                            jsonObject["comType8"] = productType;
                            jsonObject["comPro8"] = Convert.ToString(detail.Rate);
                            break;
                    }
                }       
            }
            
            // Transport errors and a failed Status in the response body are both raised.
            NetworkResponseData<string> responseStr = HttpHelper.Post<string>(url, jsonObject.ToString());
            if (responseStr.HasError)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(responseStr.ErrorMessage));
            }
            ScadaApiResponse postResponseModel = JsonConvert.DeserializeObject<ScadaApiResponse>(responseStr.Response);
            // A reply that deserializes to null is treated as success here.
            if (postResponseModel != null && !postResponseModel.Status)
            {
                throw new ValidationException("请求出错：{0}".L10nFormat(postResponseModel.Message));
            }
        }

    }

    /// <summary>
    /// One SCADA tag reading. TagID and Value come from the deserialized reply, while Type is
    /// filled only by GetProductBatchRecipes from the matching channel-mode tag.
    /// </summary>
    [Serializable]
    public class ViewProductBatchRecipe
    {
        public string TagID { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
        public YesNo? matchFlag { get; set; }
    }
}
