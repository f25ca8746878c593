/*
 * Drives CultureController the way desktop localization calls it: a resource search by culture and
 * key text, the same search filtered to untranslated rows, the culture version by code, the
 * key-to-value dictionary and the culture list. Each test instance gets a random tag, so its
 * culture codes and keys don't match rows from other runs.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Localization;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 桌面客户端的本地化（115）调用的服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class LocalizationResourceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own tag.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public LocalizationResourceTests()
        {
            PartTables.Migrate(typeof(Culture), typeof(Resource));
        }

        [Fact]
        public void Resources_are_queried_by_culture_and_key_and_the_filter_keeps_the_untranslated()
        {
            var culture = new Culture { Code = "en-" + _tag, Name = "英语" + _tag };
            RF.Save(culture);
            RF.Save(new Resource { Culture = culture, Key = "保存" + _tag, Value = "Save" });
            // Value equals its key: this is the untranslated resource.
            RF.Save(new Resource { Culture = culture, Key = "删除" + _tag, Value = "删除" + _tag });

            var controller = AppRuntime.Service.Resolve<CultureController>();
            var all = controller.GetResources(new ResourceCriteria { CultureId = culture.Id, Key = _tag });
            // With IsFilter set, the expected result is only the row whose value still equals its
            // key.
            var untranslated = controller.GetResources(new ResourceCriteria { CultureId = culture.Id, Key = _tag, IsFilter = true });

            Assert.Equal(2, all.Count);
            Assert.Equal("删除" + _tag, untranslated.Single().Key);
        }

        [Fact]
        public void A_cultures_resources_and_version_are_read_by_its_code()
        {
            var culture = new Culture { Code = "ja-" + _tag, Name = "日语" + _tag, Version = 3 };
            RF.Save(culture);
            RF.Save(new Resource { Culture = culture, Key = "确定" + _tag, Value = "OK" });
            // Saves the culture a second time, marked Updated. The version check below compares
            // against the value read back afterwards, not against the 3 set above.
            culture.PersistenceStatus = PersistenceStatus.Updated;
            RF.Save(culture);

            var controller = AppRuntime.Service.Resolve<CultureController>();

            Assert.Equal(RF.GetById<Culture>(culture.Id).Version, controller.GetCultureVersion(culture.Code));
            Assert.Equal("OK", controller.GetResourceDictionary(culture.Code)["确定" + _tag]);
            Assert.Contains(controller.GetCultures(), c => c.Value == culture.Code && c.Name == culture.Name);
            // A code with no culture gives version 0 rather than an error.
            Assert.Equal(0, controller.GetCultureVersion("no-" + _tag));
        }
    }
}
