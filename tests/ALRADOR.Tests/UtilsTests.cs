/*
 * Tests helpers that need no Rhino document: parsing text made of lists of tuples into
 * dictionaries, filtering values and converting them to numbers, round-tripping encrypted files,
 * and deriving a schema's name and prefix from a file path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ALRADOR.Models;
using ALRADOR.Utils;
using Xunit;

namespace ALRADOR.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void StringToDictionaryReadsPlainAndNestedValues()
        {
            // Values in braces and brackets stay as raw text; they are not split at their inner
            // commas.
            var dict = Dictionaries.StringToDictionary("[('name', 'Block A'), ('programme_GFA', {'Residential': 1200.456, 'Office': 0}), ('tags', ['a', 'b'])]");

            Assert.Equal("Block A", dict["name"]);
            Assert.Equal("{'Residential': 1200.456, 'Office': 0}", dict["programme_GFA"]);
            Assert.Equal("['a', 'b']", dict["tags"]);
            Assert.Empty(Dictionaries.StringToDictionary("no list here"));
            // An empty list gives nothing, and an entry without a comma is left out.
            Assert.Empty(Dictionaries.StringToDictionary("[]"));
            Assert.Equal(new[] { "name" }, Dictionaries.StringToDictionary("[('name', 'Block A'), ('loose')]").Keys);
        }

        [Fact]
        public void FilterDictionaryDropsEmptyValuesAndWritesNestedOnesAsJson()
        {
            var filtered = Dictionaries.FilterDictionary(new Dictionary<string, object>
            {
                { "none", null }, { "zero", "0" }, { "zeroDouble", "0.0" }, { "nan", "NaN" }, { "name", "Block A" },
                { "nested", new Dictionary<string, object> { { "a", 1 } } }, { "array", new[] { "x", "y" } }
            });

            // Null, "0", "0.0" and "NaN" are dropped. The other keys keep their insertion order,
            // and nested values become JSON text.
            Assert.Equal(new[] { "name", "nested", "array" }, filtered.Keys);
            Assert.Equal("{\"a\":1}", filtered["nested"]);
            Assert.Equal("[\"x\",\"y\"]", filtered["array"]);
        }

        [Fact]
        public void StringToDoubleDictionaryRoundsAndDropsValuesNotAboveZero()
        {
            var fromText = Dictionaries.StringToDoubleDictionary("{'Residential': 1200.456, 'Office': 0, 'Retail': -3}");
            // 1200.456 rounds to 1200.46, while 0 and -3 are dropped because only values above
            // zero are kept.
            Assert.Equal(new Dictionary<string, double> { { "Residential", 1200.46 } }, fromText);
            Assert.Empty(Dictionaries.StringToDoubleDictionary("{}"));

            // Dot decimals are read the same where the culture writes a comma.
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes a comma for decimals, yet "12.5" must still read as 12.5; the integer 5
            // is kept and 0 is dropped.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var fromObjects = Dictionaries.StringToDoubleDictionary(new Dictionary<string, object> { { "Hotel", 5 }, { "Parking", 0 }, { "Office", "12.5" } });
                Assert.Equal(new Dictionary<string, double> { { "Hotel", 5 }, { "Office", 12.5 } }, fromObjects);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EncryptedFilesReadBackAsWritten()
        {
            Assert.Equal("Grüße, SIMO", Exchange.Decrypt(Exchange.Encrypt("Grüße, SIMO")));

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                Misc.CreateFileAndStoreInfo(path, new List<LayoutModel> { new LayoutModel("Site.3dm", "ALRADOR-L3") });
                // The file on disk does not contain the plain file name, so the stored content is
                // not readable JSON.
                Assert.DoesNotContain("Site.3dm", File.ReadAllText(path));
                var layout = Assert.Single(Misc.RecoverFile<List<LayoutModel>>(path));
                Assert.Equal("Site.3dm", layout.FileName);
                Assert.Equal("ALRADOR-L3", layout.LayoutName);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SchemaNamesDropFoldersAndExtensionAndTakeFixedOrShortPrefixes()
        {
            var windows = new SchemaModel(@"C:\styles\Urban.v2.json");
            // Folders, the extension and everything after the first dot are dropped, so
            // "Urban.v2.json" gives "Urban", with the first three letters upper-cased as prefix.
            Assert.Equal("Urban", windows.Name);
            Assert.Equal("URB", windows.Prefix);
            Assert.Equal("NYC", new SchemaModel("/styles/New York City ZOLA.json").Prefix);
            // Both slash kinds count as folder separators before the fixed prefix is looked up.
            Assert.Equal("ALRADOR3", new SchemaModel("/styles/color-schemas\\/ALRADOR-L3.json").Prefix);
            Assert.Equal("UF2", new SchemaModel("Urban footprint L2.json").Prefix);
            // The first fixed prefix in order wins.
            Assert.Equal("NLRP", new SchemaModel("Singapore and Netherlands Ruimtelijkplannen.json").Prefix);
            // A name shorter than three letters gives a shorter prefix, still upper-cased.
            Assert.Equal("AB", new SchemaModel("ab.json").Prefix);
        }
    }
}
