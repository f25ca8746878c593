// Stand-in for the log pipeline (Logstash) between 092's LogServerAppender and Elasticsearch: the appender
// pushes each log record as JSON onto the Redis list "logstash-<logger name>" (or, with the LogType setting
// "publish", publishes it on the channel of that name); this takes the records off those lists, and those
// channels, on the Redis of the Logstash:Redis setting, lays each record's Contents beside its own fields
// (LogId, LogNum, LogTime, Topic, Source, ThreadName, Env) and indexes it as logstash-<topic>-<yyyy.MM.dd>
// in the stand-in Elasticsearch.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;

namespace OutsideServers
{
    public class LogPipeline : BackgroundService
    {
        private readonly string _redis;
        private readonly Elasticsearch _search;

        public LogPipeline(IConfiguration config, Elasticsearch search)
        {
            _redis = config["Logstash:Redis"];
            _search = search;
        }

        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            if (string.IsNullOrEmpty(_redis)) return Task.CompletedTask;
            var options = ConfigurationOptions.Parse(_redis);
            options.AbortOnConnectFail = false;
            var redis = ConnectionMultiplexer.Connect(options);
            // LogType 为 publish 时记录发布在同名频道上（只送达订阅者），启动时即订阅
            try { redis.GetSubscriber().Subscribe(RedisChannel.Pattern("logstash-*"), (channel, value) => this.Index(channel, value)); }
            catch (RedisException) { }
            return Task.Run(async () =>
            {
                using (redis)
                    while (!stoppingToken.IsCancellationRequested)
                    {
                        try
                        {
                            var db = redis.GetDatabase();
                            foreach (var key in redis.GetServers().SelectMany(s => s.Keys(db.Database, "logstash-*")).Distinct().ToList())
                            {
                                if (db.KeyType(key) != RedisType.List) continue;
                                RedisValue value;
                                while (!(value = db.ListLeftPop(key)).IsNull) this.Index(key, value);
                            }
                        }
                        catch (RedisException)
                        {
                            // Redis 不可用时下一轮再取
                        }
                        await Task.Delay(300, stoppingToken).ContinueWith(_ => { });
                    }
            }, stoppingToken);
        }

        private void Index(string key, string json)
        {
            JObject record;
            try { record = (JObject)Program.Parse(json); }
            catch (Exception) { return; }
            var document = new JObject(record.Properties().Where(p => p.Name != "Contents"));
            foreach (var field in (record["Contents"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                if (document[field.Name] == null) document[field.Name] = field.Value;
            var topic = (string)record["Topic"] ?? key.Substring("logstash-".Length).Split('_')[0];
            var time = DateTimeOffset.TryParse((string)record["LogTime"], out var t) ? t : DateTimeOffset.Now;
            _search.Add("logstash-" + topic.ToLowerInvariant() + "-" + time.ToString("yyyy.MM.dd"), (string)record["LogId"] ?? Guid.NewGuid().ToString("N"), document);
        }
    }
}
