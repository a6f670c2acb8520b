using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// Registration numbers grouped by the spellings they cover (039 TransliterationSearch): the
    /// look-alike letters may be typed in Cyrillic or in Latin.
    /// </summary>
    public class TransliterationSearchTests
    {
        private static IDictionary<string, IReadOnlyCollection<string>> GroupVariants(string[] keys, string[] values)
        {
            var type = typeof(ScopesHelper).Assembly.GetType("Transliteration.TransliterationSearch", true);
            var search = Activator.CreateInstance(type, true);
            return (IDictionary<string, IReadOnlyCollection<string>>)type.GetMethod("GroupVariants")
                .Invoke(search, new object[] { keys, values });
        }

        [Fact]
        public void GroupVariants_KeyMixingAlphabets_GroupsTheValueItSpells()
        {
            // The key's A is Latin, its В and С Cyrillic; the value is all Latin.
            var groups = GroupVariants(new[] { "A123\u0412\u0421" }, new[] { "a 123 bc" });

            Assert.Equal(new[] { "a 123 bc" }, groups["A123\u0412\u0421"]);
        }
    }
}
