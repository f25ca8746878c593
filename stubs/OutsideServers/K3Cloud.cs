// Stand-in for the ERP's web API (K3 Cloud) that 083's InvokeHelper and 055's KindeeTrancefer call at the
// Erp settings' base URL (Erp:BaseUrl = http://127.0.0.1:<port>/k3/): the login (AuthService.ValidateUser)
// and the dynamic form service's Save, Submit, Audit, UnAudit, Delete, Push and ExecuteBillQuery. It keeps
// the bills it is sent, by form, with their entries and state (created, submitted, audited), and answers in
// the shapes the callers read: LoginResultType and Message; Result.ResponseStatus with IsSuccess, ErrorCode,
// Errors and SuccessEntitys; a query's rows as arrays of field values (an error as one cell holding it).
// The account is the Erp section of the settings; Erp:EntryNames names each form's entry list (FEntity else).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    /// <summary>
    /// Keeps bills per form in memory and moves each through Created, Submitted and Audited. Unlike
    /// K3 Cloud, calls after ValidateUser need no login session here. A new bill without FBillNo is
    /// numbered form id plus inner id here, not by the form's coding rule.
    /// </summary>
    public class K3Cloud
    {
        private readonly IConfiguration _config;
        private readonly object _lock = new object();
        private readonly Dictionary<string, List<Bill>> _forms = new Dictionary<string, List<Bill>>(StringComparer.OrdinalIgnoreCase);
        private long _nextId = 100000;

        public K3Cloud(IConfiguration config)
        {
            _config = config.GetSection("Erp");
        }

        /// <summary>
        /// 单据：内码、编号、状态与单据数据（表头字段与各分录列表）
        /// </summary>
        public class Bill
        {
            public long Id;
            public string Number;
            public string Status;
            public JObject Model;
        }

        public void Map(WebApplication app) => app.MapPost("/k3/{service}", this.Handle);

        private async Task Handle(HttpContext context, string service)
        {
            var method = Regex.Match(service, @"\.(\w+)\.common\.kdsvc$").Groups[1].Value;
            var body = await Program.ReadJson(context);
            // 055 的请求把参数数组以 JSON 文本放在 parameters 中
            if (body is JObject envelope && envelope["parameters"] != null) body = Program.Parse((string)envelope["parameters"]);
            var args = body as JArray ?? new JArray();
            string Text(int i) => i < args.Count ? (args[i].Type == JTokenType.String ? (string)args[i] : args[i].ToString(Formatting.None)) : null;
            JObject Data(int i) => Text(i) is string s && s.TrimStart().StartsWith("{") ? (JObject)Program.Parse(s) : null;
            JToken answer;
            lock (_lock)
            {
                switch (method)
                {
                    case "ValidateUser": answer = this.Login(Text(0), Text(1), Text(2)); break;
                    case "Save": answer = this.Save(Text(0), Data(1)); break;
                    case "Submit":
                    case "Audit":
                    case "UnAudit":
                    case "Delete": answer = this.Change(method, Text(0), Data(1)); break;
                    case "Push": answer = this.Push(Text(0), Data(1)); break;
                    case "ExecuteBillQuery": answer = this.Query(Data(0)); break;
                    default: context.Response.StatusCode = 404; return;
                }
            }
            await Program.WriteJson(context, answer);
        }

        private JToken Login(string acctId, string userName, string password)
        {
            string message = null;
            if (acctId != _config["AcctID"]) message = "数据中心[" + acctId + "]不存在";
            else if (userName != _config["UserName"] || password != _config["Password"]) message = "用户名或密码错误";
            return new JObject { ["LoginResultType"] = message == null ? 1 : 0, ["Message"] = message ?? "登录成功" };
        }

        private JToken Save(string formId, JObject data)
        {
            // Fields are stored as posted here, with no check of the form's required fields or
            // base data, which K3 Cloud validates on Save.
            if (!(data?["Model"] is JObject model)) return Answer(null, "缺少单据数据（Model）");
            var fid = Str(model["FID"]);
            var bill = IsEmptyId(fid) ? null : this.Find(formId, fid);
            if (!IsEmptyId(fid) && bill == null) return Answer(null, "表单[" + formId + "]中没有内码为[" + fid + "]的单据");
            if (bill?.Status == "Audited") return Answer(null, "单据[" + bill.Number + "]已审核，不能修改");
            var error = this.CheckEntries(bill, model);
            if (error != null) return Answer(null, error);
            if (bill == null)
            {
                bill = new Bill { Id = ++_nextId, Status = "Created", Model = new JObject() };
                bill.Number = Str(model["FBillNo"]) ?? formId + "-" + bill.Id;
                this.Bills(formId).Add(bill);
            }
            this.Merge(bill, model, IsTrue(data["IsDeleteEntry"]));
            if (IsTrue(data["IsAutoSubmitAndAudit"])) Approve(bill);
            return Answer(new[] { bill });
        }

        private string CheckEntries(Bill bill, JObject model)
        {
            foreach (var list in EntryLists(model))
                foreach (var entryId in list.Value.Select(e => Str(e["FEntryID"])).Where(id => !IsEmptyId(id)))
                    if (!((bill?.Model[list.Key] as JArray)?.Any(e => Str(e["FEntryID"]) == entryId) ?? false))
                        return "分录[" + list.Key + "]中没有内码为[" + entryId + "]的行";
            return null;
        }

        /// <summary>
        /// 表头字段覆盖；分录按内码更新，无内码的新增（得到新内码）；删除分录时去掉未提交的行
        /// </summary>
        private void Merge(Bill bill, JObject model, bool deleteEntries)
        {
            var lists = EntryLists(model).ToDictionary(p => p.Key, p => p.Value);
            foreach (var field in model.Properties().Where(p => !lists.ContainsKey(p.Name) && p.Name != "FID"))
                bill.Model[field.Name] = field.Value.DeepClone();
            if (Str(model["FBillNo"]) != null) bill.Number = Str(model["FBillNo"]);
            foreach (var list in lists)
            {
                var existing = (bill.Model[list.Key] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
                var posted = new List<JObject>();
                foreach (var entry in list.Value)
                {
                    var target = existing.FirstOrDefault(e => Str(e["FEntryID"]) == Str(entry["FEntryID"]) && !IsEmptyId(Str(entry["FEntryID"])));
                    if (target == null) existing.Add(target = new JObject { ["FEntryID"] = (++_nextId).ToString() });
                    foreach (var field in entry.Properties().Where(p => p.Name != "FEntryID")) target[field.Name] = field.Value.DeepClone();
                    posted.Add(target);
                }
                bill.Model[list.Key] = new JArray(existing.Where(e => !deleteEntries || posted.Contains(e)));
            }
            bill.Model["FModifyDate"] = Now();
        }

        private JToken Change(string operation, string formId, JObject data)
        {
            var bills = new List<Bill>();
            var errors = new List<string>();
            foreach (var (key, bill) in this.Resolve(formId, data))
            {
                if (bill == null) { errors.Add("表单[" + formId + "]中没有单据[" + key + "]"); continue; }
                var (from, to, name) = operation switch
                {
                    "Submit" => ("Created", "Submitted", "提交"),
                    "Audit" => ("Submitted", "Audited", "审核"),
                    "UnAudit" => ("Audited", "Created", "反审核"),
                    _ => ("Created", null, "删除"),
                };
                if (bill.Status != from) { errors.Add("单据[" + bill.Number + "]的状态不能" + name); continue; }
                if (to == null) this.Bills(formId).Remove(bill);
                else if (to == "Audited") Approve(bill);
                else bill.Status = to;
                bills.Add(bill);
            }
            return Answer(bills, errors.ToArray());
        }

        /// <summary>
        /// 下推：每张源单生成一张目标单据（创建状态），源单的分录逐行带到目标单的分录，并记下源单分录内码
        /// </summary>
        private JToken Push(string formId, JObject data)
        {
            var target = Str(data?["TargetFormId"]);
            if (target == null) return Answer(null, "请指定目标单据（TargetFormId）");
            var entryIds = Split(Str(data["EntryIds"]));
            var created = new List<Bill>();
            var errors = new List<string>();
            foreach (var (key, source) in this.Resolve(formId, data))
            {
                if (source == null) { errors.Add("表单[" + formId + "]中没有单据[" + key + "]"); continue; }
                if (source.Status != "Audited") { errors.Add("单据[" + source.Number + "]未审核，不能下推"); continue; }
                var bill = new Bill { Id = ++_nextId, Status = "Created", Model = new JObject() };
                bill.Number = target + "-" + bill.Id;
                var lists = EntryLists(source.Model).ToList();
                // Every header field but FBillNo and FApproveDate is copied, and all source
                // entries go into one target list. K3 Cloud maps fields by the conversion rule,
                // while here RuleId is only recorded in each entry's Link.
                foreach (var field in source.Model.Properties().Where(p => lists.All(l => l.Key != p.Name) && p.Name != "FBillNo" && p.Name != "FApproveDate"))
                    bill.Model[field.Name] = field.Value.DeepClone();
                bill.Model[_config["EntryNames:" + target] ?? "FEntity"] = new JArray(lists.SelectMany(l => l.Value)
                    .Where(e => entryIds.Count == 0 || entryIds.Contains(Str(e["FEntryID"])))
                    .Select(e =>
                    {
                        var entry = (JObject)e.DeepClone();
                        entry["FEntryID"] = (++_nextId).ToString();
                        entry["Link"] = new JObject { ["FSId"] = Str(e["FEntryID"]), ["FSBillId"] = source.Id.ToString(), ["FSTableName"] = formId, ["FRuleId"] = Str(data["RuleId"]) };
                        return entry;
                    }));
                bill.Model["FModifyDate"] = Now();
                this.Bills(target).Add(bill);
                created.Add(bill);
            }
            return Answer(created, errors.ToArray());
        }

        /// <summary>
        /// 单据查询：每张单据一行，字段键带分录名前缀（如 FInStockEntry_FEntryID）时每个分录行一行；
        /// 过滤条件按字段值求值（SQL 式的比较、and/or/not、like、in）
        /// </summary>
        private JToken Query(JObject data)
        {
            var formId = Str(data?["FormId"]);
            if (formId == null) return QueryError("请指定表单（FormId）");
            var keys = (Str(data["FieldKeys"]) ?? "").Split(',').Select(k => k.Trim()).Where(k => k.Length > 0).ToList();
            var rows = new List<(Bill Bill, JObject Entry, string List)>();
            foreach (var bill in this.Bills(formId))
            {
                var list = keys.Where(k => k.Contains('_')).Select(k => k.Substring(0, k.IndexOf('_')))
                    .FirstOrDefault(n => bill.Model[n] is JArray || n == _config["EntryNames:" + formId]);
                if (list == null) rows.Add((bill, null, null));
                else rows.AddRange(((bill.Model[list] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>()).Select(e => (bill, e, list)));
            }

            var names = new List<string>();
            string Rewrite(string expression) => string.Join("'", (expression ?? "").Split('\'').Select((part, i) => i % 2 == 1 ? part
                : Regex.Replace(part, @"(?<![\w.])[A-Za-z_][\w.]*", m =>
                {
                    if (Regex.IsMatch(m.Value, "^(and|or|not|like|in|is|null|true|false|asc|desc)$", RegexOptions.IgnoreCase)) return m.Value;
                    if (!names.Contains(m.Value, StringComparer.OrdinalIgnoreCase)) names.Add(m.Value);
                    return "[" + m.Value + "]";
                })));
            try
            {
                // The filter runs as a DataTable expression over text columns, so FQty > 9
                // compares strings, and '10' sorts below '9', unlike K3 Cloud's typed SQL. SQL
                // functions outside DataTable's expression set come back as a filter error here.
                var filter = Rewrite(Str(data["FilterString"]));
                var order = Rewrite(Str(data["OrderString"]));
                var table = new DataTable();
                table.Columns.Add("__row", typeof(int));
                foreach (var name in names) table.Columns.Add(name, typeof(string));
                for (var i = 0; i < rows.Count; i++)
                    table.Rows.Add(new object[] { i }.Concat(names.Select(n => (object)CellText(Value(rows[i], n)) ?? DBNull.Value)).ToArray());
                var selected = table.Select(filter, order).Select(r => rows[(int)r["__row"]]);
                var start = data.Value<int?>("StartRow") ?? 0;
                var limit = new[] { data.Value<int?>("Limit") ?? 0, data.Value<int?>("TopRowCount") ?? 0 }.Where(n => n > 0).DefaultIfEmpty(int.MaxValue).Min();
                return new JArray(selected.Skip(start).Take(limit).Select(row => new JArray(keys.Select(k => Cell(Value(row, k))))));
            }
            catch (Exception ex) when (ex is EvaluateException || ex is SyntaxErrorException || ex is ArgumentException)
            {
                return QueryError("过滤条件有误：" + ex.Message);
            }
        }

        private static JToken Value((Bill Bill, JObject Entry, string List) row, string key)
        {
            if (key.Equals("FID", StringComparison.OrdinalIgnoreCase)) return row.Bill.Id.ToString();
            if (key.Equals("FBillNo", StringComparison.OrdinalIgnoreCase)) return row.Bill.Number;
            if (row.List != null && key.StartsWith(row.List + "_", StringComparison.OrdinalIgnoreCase))
            {
                var rest = key.Substring(row.List.Length + 1);
                if (rest.Equals("FEntryID", StringComparison.OrdinalIgnoreCase)) return row.Entry["FEntryID"];
                return rest.StartsWith("Link_", StringComparison.OrdinalIgnoreCase) ? Path(row.Entry["Link"] as JObject, rest.Substring(5)) : Path(row.Entry, rest);
            }
            return Path(row.Entry, key) ?? Path(row.Bill.Model, key);
        }

        private static JToken Path(JObject obj, string path)
        {
            JToken current = obj;
            foreach (var name in path.Split('.'))
                current = (current as JObject)?.Properties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value;
            return current;
        }

        /// <summary>
        /// 基础资料字段（如 {"FNumber": "..."}）取其编码
        /// </summary>
        private static JToken Cell(JToken value) => value is JObject o ? o["FNumber"] ?? o["FNUMBER"] : value is JArray ? null : value;

        private static string CellText(JToken value) => Cell(value) is JValue v && v.Value != null ? Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : null;

        private IEnumerable<(string Key, Bill Bill)> Resolve(string formId, JObject data)
        {
            foreach (var id in Split(Str(data?["Ids"]))) yield return (id, this.Find(formId, id));
            foreach (var number in (data?["Numbers"] as JArray)?.Select(Str).Where(n => n != null) ?? Enumerable.Empty<string>())
                yield return (number, this.Bills(formId).FirstOrDefault(b => b.Number == number));
        }

        private Bill Find(string formId, string id) => this.Bills(formId).FirstOrDefault(b => b.Id.ToString() == id);

        private List<Bill> Bills(string formId)
        {
            if (!_forms.TryGetValue(formId ?? "", out var bills)) _forms[formId ?? ""] = bills = new List<Bill>();
            return bills;
        }

        private static IEnumerable<KeyValuePair<string, List<JObject>>> EntryLists(JObject model) => model.Properties()
            .Where(p => p.Value is JArray a && a.All(e => e is JObject) && p.Name != "Link")
            .Select(p => new KeyValuePair<string, List<JObject>>(p.Name, p.Value.OfType<JObject>().ToList()));

        private static void Approve(Bill bill)
        {
            bill.Status = "Audited";
            bill.Model["FApproveDate"] = Now();
        }

        private static JObject Answer(IEnumerable<Bill> bills, params string[] errors)
        {
            var succeeded = (bills ?? Enumerable.Empty<Bill>()).Select((b, i) => new JObject { ["Id"] = b.Id.ToString(), ["Number"] = b.Number, ["DIndex"] = i }).ToList();
            var status = new JObject
            {
                ["ErrorCode"] = errors.Length == 0 ? 0 : 500,
                ["IsSuccess"] = errors.Length == 0,
                ["Errors"] = new JArray(errors.Select((e, i) => new JObject { ["FieldName"] = null, ["Message"] = e, ["DIndex"] = i })),
                ["SuccessEntitys"] = new JArray(succeeded),
            };
            return new JObject { ["Result"] = new JObject { ["ResponseStatus"] = status, ["Id"] = succeeded.FirstOrDefault()?["Id"], ["Number"] = succeeded.FirstOrDefault()?["Number"] } };
        }

        private static JToken QueryError(string message) => new JArray { new JArray { Answer(null, message) } };

        private static string Str(JToken token) => token == null || token.Type == JTokenType.Null || token.ToString().Length == 0 ? null : token.ToString();

        private static bool IsEmptyId(string id) => string.IsNullOrEmpty(id) || id == "0";

        private static bool IsTrue(JToken token) => string.Equals(Str(token), "true", StringComparison.OrdinalIgnoreCase);

        private static List<string> Split(string ids) => (ids ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();

        private static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
