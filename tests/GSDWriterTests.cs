/*
 * Unit tests for GSDWriter.GenerateDocument that build ADI lists in memory and query the returned
 * GSDML XDocument with LINQ to XML. Adi builds one entry, Generate supplies the fixed identity
 * arguments and the template options, and DataItems narrows a result to the data items of one
 * module. The tests check the template choice, the modules made per access direction and their
 * identifiers, and how element data types become data items. They also check the refusals, which
 * are either a null document with a message or an ArgumentException, and the warnings that come
 * back in errorInfo beside a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ABCC40_GSD;
using ABCC40_GSD.Properties;
using Xunit;

namespace Tests
{
    public class GSDWriterTests
    {
        /// <summary>
        /// Element names are looked up in this namespace, so the Descendants queries below match
        /// only elements the writer places in it.
        /// </summary>
        private static readonly XNamespace Gsdml = "http://www.profibus.com/GSDML/2003/11/DeviceProfile";

        /// <summary>
        /// Builds an ADI whose every element carries the same descriptor: Descriptor gets one copy
        /// per data type, and NumElements follows the data type count, which tests override when
        /// one type stands for several elements. A null numSubElements stays null, the case the
        /// tests use for an ADI without sub-element counts.
        /// </summary>
        internal static JSonMetaDataEx Adi(int instance, int descriptor, int[] dataTypes, int[] numSubElements)
        {
            return new JSonMetaDataEx
            {
                Instance = instance,
                Name = "ADI " + instance,
                NumElements = dataTypes.Length,
                DataType = dataTypes.ToList(),
                Descriptor = dataTypes.Select(item => descriptor).ToList(),
                NumSubElements = numSubElements == null ? null : numSubElements.ToList()
            };
        }

        /// <summary>
        /// Passes the same identity values, in GenerateDocument's positional order, to every test;
        /// by default the template is class C on copper with I&amp;M5 on and no asset management.
        /// </summary>
        private static XDocument Generate(IList<JSonMetaDataEx> adis, out string errorInfo, string conformanceClass = "Conformance Class C (IRT)", string media = "Copper", bool im5 = true, bool asset = false)
        {
            return GSDWriter.GenerateDocument(adis, "01AB", "0C", "General", "ACME", "Drive 1", "ORD-1", "GSDML-01AB-0C-Drive", im5, conformanceClass, media, asset, out errorInfo);
        }

        private static IEnumerable<XElement> DataItems(XDocument document, string moduleId)
        {
            // Single throws when no module or more than one has this ID, so a missing module fails
            // the test here rather than yielding an empty sequence.
            return document.Descendants(Gsdml + "ModuleItem").Single(item => (string)item.Attribute("ID") == moduleId).Descendants(Gsdml + "DataItem");
        }

        /// <summary>
        /// Each row pairs a conformance class and medium with the certified class letter and
        /// MAUTypes value expected: copper gives 16 and fiber optic 18. The im5 and asset flags are
        /// flipped across rows so that each value meets both templates.
        /// </summary>
        [Theory]
        [InlineData("Conformance Class B (RT)", "Copper", "B", "16", true, false)]
        [InlineData("Conformance Class C (IRT)", "Copper", "C", "16", false, true)]
        [InlineData("Conformance Class B (RT)", "Fiber optic", "B", "18", true, true)]
        [InlineData("Conformance Class C (IRT)", "Fiber optic", "C", "18", false, false)]
        public void GenerateDocumentBuildsOnTheChosenTemplateWithAModulePerAccessDirection(string conformanceClass, string media, string certifiedClass, string mauType, bool im5, bool asset)
        {
            // The four descriptors cover every module outcome asserted below: 0x08 gives an input
            // module, 0x10 an output module, 0x18 both, and 0x01 none, so ADI 4 is left out of the
            // document.
            var adis = new List<JSonMetaDataEx> { Adi(1, 0x08, new[] { 5 }, new[] { 1 }), Adi(2, 0x10, new[] { 3 }, new[] { 1 }), Adi(3, 0x18, new[] { 6 }, new[] { 1 }), Adi(4, 0x01, new[] { 6 }, new[] { 1 }) };

            XDocument document = Generate(adis, out string errorInfo, conformanceClass, media, im5, asset);

            Assert.Equal(string.Empty, errorInfo);
            Assert.Equal(certifiedClass, (string)document.Descendants(Gsdml + "CertificationInfo").Single().Attribute("ConformanceClass"));
            Assert.All(document.Descendants(Gsdml + "PortSubmoduleItem"), port => Assert.Equal(mauType, (string)port.Attribute("MAUTypes")));
            Assert.Equal(im5 ? "true" : "false", (string)document.Descendants(Gsdml + "DeviceAccessPointItem").Single().Element(Gsdml + "VirtualSubmoduleList").Element(Gsdml + "VirtualSubmoduleItem").Attribute("IM5_Supported"));
            Assert.Equal(asset, document.Descendants(Gsdml + "AssetManagement").Any());
            // The vendor ID gains a 0x prefix, and the product name loses its space for
            // DNS_CompatibleName ("Drive 1" becomes "Drive1").
            Assert.Equal("0x01AB", (string)document.Descendants(Gsdml + "DeviceIdentity").Single().Attribute("VendorID"));
            Assert.Equal("Drive1", (string)document.Descendants(Gsdml + "DeviceAccessPointItem").Single().Attribute("DNS_CompatibleName"));

            var modules = document.Descendants(Gsdml + "ModuleItem").Select(item => (string)item.Attribute("ID"));
            Assert.Equal(new[] { "ID_MODULE_INPUT_ADI1", "ID_MODULE_OUTPUT_ADI2", "ID_MODULE_INPUT_ADI3", "ID_MODULE_OUTPUT_ADI3" }, modules);
            // Each module must be referenced by a ModuleItemRef, in the same order as the modules
            // are declared.
            Assert.Equal(modules, document.Descendants(Gsdml + "ModuleItemRef").Select(item => (string)item.Attribute("ModuleItemTarget")));
            // Input modules carry the instance as their ident number and output modules add
            // 0x10000000: ADI 2 gives 0x10000002, while ADI 3 gets both 0x00000003 and 0x10000003.
            Assert.Equal(new[] { "0x00000001", "0x10000002", "0x00000003", "0x10000003" }, document.Descendants(Gsdml + "ModuleItem").Select(item => (string)item.Attribute("ModuleIdentNumber")));
            // Data type 5 with one sub-element yields a single Unsigned16 item.
            Assert.Equal("Unsigned16", (string)DataItems(document, "ID_MODULE_INPUT_ADI1").Single().Attribute("DataType"));

            // Every text the document names is in its text list, once.
            var texts = document.Descendants(Gsdml + "PrimaryLanguage").Elements(Gsdml + "Text").Select(item => (string)item.Attribute("TextId")).ToList();
            // Comparing with Distinct, which keeps order, catches a text ID that is listed twice.
            Assert.Equal(texts.Distinct(), texts);
            // Text elements are left out because their TextId attributes are the definitions;
            // every other TextId must match one of them.
            var used = document.Descendants().Where(item => item.Name != Gsdml + "Text").Attributes("TextId").Select(item => item.Value);
            Assert.Empty(used.Except(texts));
        }

        [Fact]
        public void GenerateDocumentRefusesAnAdiWithoutDescriptorsAndAListWithNoReadableOrWritableAdi()
        {
            // ADI 1 loses its Descriptor list while a valid ADI 2 comes first, so one bad entry
            // anywhere refuses the whole list: the result is null and errorInfo holds
            // EmptyAdiError.
            var withoutDescriptors = Adi(1, 0x08, new[] { 5 }, new[] { 1 });
            withoutDescriptors.Descriptor = null;
            Assert.Null(Generate(new[] { Adi(2, 0x08, new[] { 5 }, new[] { 1 }), withoutDescriptors }, out string errorInfo));
            Assert.Equal(Localization.EmptyAdiError, errorInfo);

            // Descriptor 0x01 produced no module in the theory above, so a list of only such an
            // ADI leaves nothing to write, and the two NoAdi messages come back joined by a space.
            Assert.Null(Generate(new[] { Adi(1, 0x01, new[] { 5 }, new[] { 1 }) }, out errorInfo));
            Assert.Equal(Localization.NoAdiMessage1 + " " + Localization.NoAdiMessage2, errorInfo);
        }

        [Fact]
        public void SubElementsPackBitFieldsIntoBytesAndGiveOtherTypesAnItemEach()
        {
            // 3 x 1 bit + 2 x 3 bits = 9 bits: two bytes used as bits; then one Integer32, then an 8-bit type alone.
            var document = Generate(new[] { Adi(7, 0x08, new[] { 65, 67, 3, 9 }, new[] { 3, 2, 1, 1 }) }, out _);

            var items = DataItems(document, "ID_MODULE_INPUT_ADI7").ToList();
            Assert.Equal(new[] { "Unsigned8", "Unsigned8", "Integer32", "Unsigned8" }, items.Select(item => (string)item.Attribute("DataType")));
            // UseAsBits is absent, read as null, on the Integer32 item and "true" on each
            // byte-sized item.
            Assert.Equal(new[] { "true", "true", null, "true" }, items.Select(item => (string)item.Attribute("UseAsBits")));
            // Text IDs are numbered per data item, 1 to 4, so the seven sub-elements still give
            // only four text IDs.
            Assert.Equal(Enumerable.Range(1, 4).Select(number => "T_ID_DATAITEM_INPUT_ADI7_ELEMENT" + number), items.Select(item => (string)item.Attribute("TextId")));
        }

        [Fact]
        public void WithoutSubElementsABitTypeGivesOneArrayAndAnyOtherTypeAnItemPerElement()
        {
            // With NumSubElements null, the four elements of the bit type become one Unsigned16
            // item, while the three elements of type 2 become three Integer16 items.
            var bits = Adi(8, 0x10, new[] { 67 }, null);
            bits.NumElements = 4;
            var words = Adi(9, 0x10, new[] { 2 }, null);
            words.NumElements = 3;

            var document = Generate(new[] { bits, words }, out _);

            Assert.Equal(new[] { "Unsigned16" }, DataItems(document, "ID_MODULE_OUTPUT_ADI8").Select(item => (string)item.Attribute("DataType")));
            Assert.Equal(new[] { "Integer16", "Integer16", "Integer16" }, DataItems(document, "ID_MODULE_OUTPUT_ADI9").Select(item => (string)item.Attribute("DataType")));
        }

        [Fact]
        public void AnUnsupportedDataTypeOrABitArrayOfMoreThan64BitsIsRefused()
        {
            // Unlike the refusals above, these cases throw ArgumentException instead of returning
            // null, and the message is the localized text itself.
            var exception = Assert.Throws<ArgumentException>(() => Generate(new[] { Adi(1, 0x08, new[] { 0x0D }, new[] { 1 }) }, out _));
            Assert.Equal(Localization.UnsupportedDatatypeError, exception.Message);

            // Type 11 without sub-element counts puts all three elements into one bit array, which
            // the test name counts as more than 64 bits.
            var wide = Adi(2, 0x08, new[] { 11 }, null);
            wide.NumElements = 3;
            exception = Assert.Throws<ArgumentException>(() => Generate(new[] { wide }, out _));
            Assert.Equal(Localization.UnexpectedLengthOfBits, exception.Message);
        }

        [Fact]
        public void DifferingDescriptorsWarnAndMoreThanFiveWarningsAreCounted()
        {
            // Each ADI built here has two elements whose descriptors differ, 0x08 then 0x10; the
            // writer reports this as a warning for that instance and still returns a document.
            Func<int, JSonMetaDataEx> differing = instance =>
            {
                var adi = Adi(instance, 0x08, new[] { 5, 5 }, new[] { 1, 1 });
                adi.Descriptor[1] = 0x10;
                return adi;
            };

            Assert.NotNull(Generate(new[] { differing(1), differing(2) }, out string errorInfo));
            // Two warnings are listed in full, one per line, in instance order.
            Assert.Equal(string.Format(Localization.DifferentDescriptorsFound, 1) + Environment.NewLine + string.Format(Localization.DifferentDescriptorsFound, 2), errorInfo);

            // Six warnings collapse into one message that holds the count 6 and only the first
            // warning, the one for instance 1.
            Assert.NotNull(Generate(Enumerable.Range(1, 6).Select(differing).ToList(), out errorInfo));
            Assert.Equal(string.Format(Localization.MultipleWarningsDisplayFirst, 6, string.Format(Localization.DifferentDescriptorsFound, 1)), errorInfo);
        }
    }
}
