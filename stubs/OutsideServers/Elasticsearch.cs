// Stand-in for Elasticsearch as 092's LogService and 033's audit trail search it through NEST at the
// Elasticsearch.Url setting (http://127.0.0.1:<port>/es/): the product check (GET /) and the search of the
// indices that match a pattern (POST <indices>/_search) with what NEST sends for the log criteria: a query
// of bool (must, filter, should, must_not), range, match_phrase, match and term clauses, from/size and sort.
// It holds the log documents that the log pipeline (LogPipeline.cs) brings in; a field "X.keyword" is X
// matched whole, as in a dynamic mapping.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace OutsideServers
{
    /// <summary>
    /// Searches documents held in memory rather than an index. Elasticsearch scores and analyzes
    /// text, but here every hit gets a score of 1.0, match and match_phrase test a case-insensitive
    /// substring of the whole field, and term compares case-insensitively even on keyword fields.
    /// </summary>
    public class Elasticsearch
    {
        private readonly object _lock = new object();
        private readonly List<(string Index, string Id, JObject Source)> _documents = new List<(string, string, JObject)>();

        public void Map(WebApplication app)
        {
            app.Use(async (context, next) =>
            {
                if (context.Request.Path.StartsWithSegments("/es")) context.Response.Headers["X-elastic-product"] = "Elasticsearch";
                await next();
            });
            app.MapGet("/es", this.Product);
            app.MapPost("/es/{indices}/_search", this.Search);
        }

        /// <summary>
        /// 收入一份文档
        /// </summary>
        public void Add(string index, string id, JObject source)
        {
            lock (_lock) _documents.Add((index, id, source));
        }

        private Task Product(HttpContext context) => Program.WriteJson(context, new JObject
        {
            ["name"] = "outside-servers", ["cluster_name"] = "outside-servers",
            ["version"] = new JObject { ["number"] = "7.17.0", ["build_flavor"] = "default" },
            ["tagline"] = "You Know, for Search",
        });

        private async Task Search(HttpContext context, string indices)
        {
            var body = await Program.ReadJson(context) as JObject ?? new JObject();
            var patterns = indices.Split(',').Select(p => new Regex("^" + Regex.Escape(p.Trim()).Replace("\\*", ".*") + "$")).ToList();
            List<(string Index, string Id, JObject Source)> hits;
            // A concrete index name that holds no document gives empty hits here, where
            // Elasticsearch answers 404 with index_not_found_exception.
            lock (_lock) hits = _documents.Where(d => patterns.Any(p => p.IsMatch(d.Index)) && Matches(body["query"], d.Source)).ToList();
            foreach (var sort in ((body["sort"] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>()).Reverse())
            {
                var field = sort.Properties().First();
                var descending = (string)(field.Value is JObject o ? o["order"] : field.Value) == "desc";
                hits = (descending ? hits.OrderByDescending(h => Field(h.Source, field.Name), Comparer<JToken>.Create(Compare))
                    : hits.OrderBy(h => Field(h.Source, field.Name), Comparer<JToken>.Create(Compare))).ToList();
            }
            var from = body.Value<int?>("from") ?? 0;
            var size = body.Value<int?>("size") ?? 10;
            await Program.WriteJson(context, new JObject
            {
                ["took"] = 1, ["timed_out"] = false,
                ["_shards"] = new JObject { ["total"] = 1, ["successful"] = 1, ["skipped"] = 0, ["failed"] = 0 },
                ["hits"] = new JObject
                {
                    ["total"] = new JObject { ["value"] = hits.Count, ["relation"] = "eq" },
                    ["max_score"] = 1.0,
                    ["hits"] = new JArray(hits.Skip(from).Take(size).Select(h => new JObject
                    {
                        ["_index"] = h.Index, ["_type"] = "_doc", ["_id"] = h.Id, ["_score"] = 1.0, ["_source"] = h.Source,
                    })),
                },
            });
        }

        private static bool Matches(JToken query, JObject doc)
        {
            if (!(query is JObject clause) || !clause.HasValues) return true;
            var kind = clause.Properties().First();
            var body = kind.Value as JObject;
            IEnumerable<JToken> List(string name) => body?[name] is JArray a ? a : body?[name] != null ? new[] { body[name] } : new JToken[0];
            switch (kind.Name)
            {
                case "match_all": return true;
                case "bool":
                    var should = List("should").ToList();
                    return List("must").Concat(List("filter")).All(q => Matches(q, doc)) && !List("must_not").Any(q => Matches(q, doc))
                        && (should.Count == 0 || should.Any(q => Matches(q, doc)));
                case "range":
                    var range = body.Properties().First();
                    var value = Field(doc, range.Name);
                    if (value == null) return false;
                    return ((JObject)range.Value).Properties().All(p => p.Name switch
                    {
                        "gt" => Compare(value, p.Value) > 0,
                        "gte" => Compare(value, p.Value) >= 0,
                        "lt" => Compare(value, p.Value) < 0,
                        "lte" => Compare(value, p.Value) <= 0,
                        _ => true,
                    });
                case "match_phrase":
                case "match":
                case "term":
                    var field = body.Properties().First();
                    var wanted = field.Value is JObject o ? o["query"] ?? o["value"] : field.Value;
                    var actual = Field(doc, field.Name);
                    if (actual == null || wanted == null) return false;
                    if (kind.Name == "term" || field.Name.EndsWith(".keyword") || actual.Type != JTokenType.String) return Compare(actual, wanted) == 0;
                    return actual.ToString().IndexOf(wanted.ToString(), StringComparison.OrdinalIgnoreCase) >= 0;
                // An unknown query kind matches nothing here, where Elasticsearch rejects the
                // request with a parsing error.
                default:
                    return false;
            }
        }

        private static JToken Field(JObject doc, string name)
        {
            var value = doc[name];
            if (value == null && name.EndsWith(".keyword")) value = doc[name.Substring(0, name.Length - 8)];
            return value ?? doc.SelectToken(name);
        }

        private static int Compare(JToken a, JToken b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            string x = a.Type == JTokenType.Date ? ((DateTime)a).ToString("o") : a.ToString(), y = b.Type == JTokenType.Date ? ((DateTime)b).ToString("o") : b.ToString();
            if (decimal.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var m) && decimal.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out var n))
                return m.CompareTo(n);
            if (DateTimeOffset.TryParse(x, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var d) && DateTimeOffset.TryParse(y, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var e))
                return d.CompareTo(e);
            return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
        }
    }
}
