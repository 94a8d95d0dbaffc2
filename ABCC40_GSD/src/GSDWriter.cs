/*
 * Builds a GSDML device description as an XDocument by parsing one of four embedded templates and
 * filling it from a list of ADI metadata records. GenerateDocument picks the template and fills
 * the device-level elements. Then, for each ADI whose first descriptor passes the access mask, it
 * calls AddModuleItem once per direction flag that is set. AddModuleItem builds a ModuleItem and
 * its VirtualSubmoduleList around an Input or Output element. That element's DataItems come either
 * from one type repeated per element or, when sub-element counts exist, from DataItemBucket, which
 * packs runs of bit fields into whole bytes. Every DataItem and module name also appends a Text
 * entry to the template's primary-language list, so the text list and the module tree grow
 * together in one pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;

namespace ABCC40_GSD
{
    // This class is responsible for writing the GSDML file.
    class GSDWriter
    {
        /// <summary>
        /// Collects consecutive sub-element type codes so they can be written as DataItems: either
        /// one type on its own, or a run of packable bit-field types that EmptyBucket turns into as
        /// many Unsigned8 items as their summed width needs. Callers ask CanAddToBucket, then Add.
        /// They must call EmptyBucket when a type is refused and once more at the end, because
        /// nothing is written until a flush.
        /// </summary>
        private class DataItemBucket
        {
            /// <summary>
            /// Bits covered by each Unsigned8 DataItem that EmptyBucket writes for packed bit
            /// fields; the byte loop steps the rounded bit total by this amount.
            /// </summary>
            private const int DataItemSize = 8;
            private const string GsdmlUnsigned8 = "Unsigned8";

            /// <summary>
            /// Set once a packable bit-field type is added, which lets more such types join; it is
            /// reset together with dataTypes on every flush.
            /// </summary>
            private bool containsBitData = false;
            /// <summary>
            /// Type codes in insertion order; a flush reads only the count, the first entry and the
            /// sum of bit widths.
            /// </summary>
            private List<int> dataTypes = new List<int>();

            public DataItemBucket() { }

            /// <summary>
            /// Packable means a bit type from IsBitDataType other than the whole Bits8, Bits16 and
            /// Bits32 types, which are never merged with others.
            /// </summary>
            private bool IsBitDataItemType(int dataType)
            {
                return IsBitDataType(dataType) && dataType != (int)BitsDataTypes.Bits32 && dataType != (int)BitsDataTypes.Bits16 && dataType != (int)BitsDataTypes.Bits8;
            }

            /// <summary>
            /// An empty bucket accepts any type. A bucket holding packable bit fields accepts only
            /// more packable bit fields. A bucket holding one other type accepts nothing more. So
            /// an ordinary type always gets a DataItem to itself, while a run such as 35, 35, 33
            /// stays together until a different kind arrives.
            /// </summary>
            public bool CanAddToBucket(int dataType)
            {
                // Parsed as !any || (any && containsBitData), so this is true for an empty bucket
                // or one that already holds bit fields.
                if ((!dataTypes.Any()) || (dataTypes.Any()) && containsBitData)
                {
                    if (IsBitDataItemType(dataType))
                    {
                        return true;
                    }
                }

                // Reached for a non-packable type, or for a packable one the check above refused;
                // only an empty bucket takes a non-packable type.
                if (!dataTypes.Any())
                {
                    if (!IsBitDataItemType(dataType))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Re-applies the same rule, so calling Add without a prior true from CanAddToBucket
            /// throws instead of mixing kinds.
            /// </summary>
            public void Add(int dataType)
            {
                if (CanAddToBucket(dataType))
                {
                    if (IsBitDataItemType(dataType))
                    {
                        containsBitData = true;
                    }
                    dataTypes.Add(dataType);
                }
                else
                {
                    // Thrown without a message; callers avoid it by checking CanAddToBucket first,
                    // as AddDatatypesFromSubElementsInJSonMetaDataEx does.
                    throw new InvalidOperationException();
                }
            }

            /// <summary>
            /// Writes the bucket into ioElement as DataItems, with their Text entries added through
            /// CreateDataTypeElementWithText. The caller's element counter advances through the ref
            /// parameter, once per item written. An empty bucket writes nothing and leaves the
            /// counter unchanged. After either branch the bucket is empty and can be reused.
            /// </summary>
            public void EmptyBucket(JSonMetaDataEx adi, AccessType direction, XElement ioElement, XElement textListElement, XNamespace profibusNamespaceElement, ref int numberOfDocumentElements)
            {
                // A single entry keeps its own GSDML type; for example a lone 3-bit code 35 (0x23)
                // maps to Unsigned8.
                if (dataTypes.Count() == 1)
                {
                    XElement element = GSDWriter.CreateDataTypeElementWithText(adi.Instance, direction, profibusNamespaceElement, numberOfDocumentElements, GSDWriter.GetGsdmlDataTypeForAbccDataType(dataTypes[0]), textListElement);
                    if (GSDWriter.IsBitDataType(dataTypes[0]))
                    {
                        // UseAsBits is added for any bit type, so a lone Bits8, Bits16 or Bits32
                        // entry is also marked.
                        element.Add(new XAttribute(UseAsBitsValue, TrueValue));
                    }
                    ioElement.Add(element);
                    // Both fields are reset together, so the next run starts from the same state
                    // as a new bucket.
                    this.dataTypes.Clear();
                    this.containsBitData = false;
                    // Incremented after the item is created, so the item carries the current
                    // number and the next flush continues from the following one.
                    numberOfDocumentElements++;
                }
                else if (dataTypes.Count() > 0)
                {
                    // Several entries can only be packable bit fields, because CanAddToBucket
                    // refuses a second entry after any other kind.
                    int bitLengthInBucket = 0;
                    XElement element = null;

                    dataTypes.ForEach(dataTypeInBucket =>
                    {
                        bitLengthInBucket += GSDWriter.GetBitLength(dataTypeInBucket);
                    });

                    // Rounds up to a multiple of 8 by adding 7 and clearing the low three bits.
                    // Widths 3+3+1 = 7 become 8, giving one Unsigned8. Widths 3+3+3 = 9 become 16,
                    // giving two. A total of exactly 8 stays 8.
                    bitLengthInBucket = (bitLengthInBucket + 7) & (~7);

                    // Writes one Unsigned8 per byte, each with the next element number, so the
                    // item count equals the rounded total divided by 8.
                    for (int bitsConsumed = 0; bitsConsumed < bitLengthInBucket; bitsConsumed += DataItemSize)
                    {
                        element = GSDWriter.CreateDataTypeElementWithText(adi.Instance, direction, profibusNamespaceElement, numberOfDocumentElements, GsdmlUnsigned8, textListElement);
                        numberOfDocumentElements++;
                        element.Add(new XAttribute(UseAsBitsValue, TrueValue));
                        ioElement.Add(element);
                    }
                    this.dataTypes.Clear();
                    this.containsBitData = false;
                }
            }
        }

        /// <summary>
        /// Mask applied to an ADI's first descriptor value; an ADI with none of these bits set gets
        /// no module and does not count toward inModuleNo.
        /// </summary>
        private const int ModuleReadWriteAccess = 0x18;

        /// <summary>
        /// Every template lookup and new element combines its name with this namespace; a name
        /// without it matches nothing, and Element returns null.
        /// </summary>
        private const string GsdmlProfinetDeviceNameSpace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile";
        private const string ModuleItemElementName = "ModuleItem";
        private const string ModuleInfoName = "ModuleInfo";
        private const string ProfileBodyName = "ProfileBody";
        private const string ApplicationProcessName = "ApplicationProcess";
        private const string DeviceAccessPointItemName = "DeviceAccessPointItem";
        private const string DeviceAccessPointListName = "DeviceAccessPointList";
        private const string ModuleListName = "ModuleList";
        private const string ExternalTextListName = "ExternalTextList";
        private const string PrimaryLanguageName = "PrimaryLanguage";
        private const string UseableModulesName = "UseableModules";
        private const string VendorNameText = "VendorName";
        private const string OrderNumberText = "OrderNumber";
        private const string VirtualSubmoduleListName = "VirtualSubmoduleList";
        private const string VirtualSubmoduleItemName = "VirtualSubmoduleItem";
        private const string GraphicsListName = "GraphicsList";
        private const string GraphicItemName = "GraphicItem";
        private const string UseAsBitsValue = "UseAsBits";
        private const string TextElementName = "Text";
        private const string DataItemElementName = "DataItem";
        private const string TrueValue = "true";
        private const string FalseValue = "false";
        /// <summary>
        /// Arguments are the ADI instance, then the element number: instance 7, element 2 gives
        /// T_ID_DATAITEM_INPUT_ADI7_ELEMENT2.
        /// </summary>
        private const string TextFormatInputValueDataItemAdi = "T_ID_DATAITEM_INPUT_ADI{0}_ELEMENT{1}";
        private const string TextFormatOutputValueDataItemAdi = "T_ID_DATAITEM_OUTPUT_ADI{0}_ELEMENT{1}";
        private const string TextFormatInputValueBitDataItemAdi = "T_ID_DATAITEM_INPUT_ADI{0}_BIT_ELEMENT{1}";
        private const string TextFormatOutputValueBitDataItemAdi = "T_ID_DATAITEM_OUTPUT_ADI{0}_BIT_ELEMENT{1}";
        private const string IdModuleAdiInputFormat = "ID_MODULE_INPUT_ADI{0}";
        private const string IdModuleAdiOutputFormat = "ID_MODULE_OUTPUT_ADI{0}";
        private const string DataTypeAttribute = "DataType";
        private const string TextIdAttribute = "TextId";
        private const string ValueAttribute = "Value";
        private const string ValueAttributeAdi = "ADI#";
        /// <summary>
        /// Visible text of each DataItem entry, for example ADI#7, Element#2.
        /// </summary>
        private const string ValueAttributeFormat = "ADI#{0}, Element#{1}";
        private const string InfoTextName = "InfoText";
        private const string TextDevDescription = "T_ID_DEV_DESCRIPTION";
        private const string GraphicFileAttribute = "GraphicFile";
        private const string Im5SupportedAttribute = "IM5_Supported";
        private const string AssetManagementElementName = "AssetManagement";
        private const string DnsCompatibleNameAttribute = "DNS_CompatibleName";
        private const string DeviceFunctionAttribute = "DeviceFunction";
        private const string DeviceIdentityElementName = "DeviceIdentity";
        private const string FamilyAttribute = "Family";
        private const string MainFamilyAttribute = "MainFamily";
        private const string ProductFamilyAttribute = "ProductFamily";
        private const string DeviceIdAttribute = "DeviceID";
        private const string VendorIdAttribute = "VendorID";
        private const string HexPrefix = "0x";
        private const string NameElementName = "Name";
        private const string ModuleItemRefName = "ModuleItemRef";
        private const string InputOutputElementName = "IOData";
        private const string InputElementName = "Input";
        private const string OutputElementName = "Output";
        private const string CatRefInputModules = "CAT_REF_IN_MODULES";
        private const string CatRefOutputModules = "CAT_REF_OUT_MODULES";
        private const string ConsistencyAttribute = "Consistency";
        private const string AllItemsConsistencyAttributeValue = "All items consistency";
        private const string IdAttribute = "ID";
        private const string ModuleIdentNumberAttribute = "ModuleIdentNumber";
        private const string CategoryRefAttribute = "CategoryRef";
        private const string IdModuleNameInputAdiTextFormat = "T_ID_MODULE_NAME_INPUT_ADI{0}";
        private const string IdModuleNameOutputAdiTextFormat = "T_ID_MODULE_NAME_OUTPUT_ADI{0}";
        private const string IdInfoTextAdi = "T_ID_INFO_TEXT_ADI";
        private const string ModuleItemTargetAttribute = "ModuleItemTarget";
        private const string AllowedInSlotsAttribute = "AllowedInSlots";
        /// <summary>
        /// Every ModuleItemRef written allows slots 1 through 64.
        /// </summary>
        private const string AllowedInSlotsAttributeValue = "1..64";

        private const string MediaCopper = "Copper";
        private const string ConformanceClassC_IRT = "Conformance Class C (IRT)";
        private const string IdSubModuleInputAdiFormat = "ID_SUBMOD_ADI{0}_GROUP1";
        private const string IdSubModuleOutputAdiFormat = "ID_SUBMOD_ADI{0}_GROUP1";
        private const string SubmoduleIdentNumberAttribute = "SubmoduleIdentNumber";
        private const string FixedInSubslotsAttribute = "FixedInSubslots";
        private const string FixedInSubslotsAttributeValue = "1";
        private const string MayIssueProcessAlarmAttribute = "MayIssueProcessAlarm";
        private const string IdSubModuleInfoElementGroupText = "T_ID_SUBMOD_INFO_ELEMENT_GROUP";
        /// <summary>
        /// Eight hex digits after 0x, so 0x300 prints as 0x00000300.
        /// </summary>
        private const string SubModuleIdFormat = "0x{0:X08}";
        private const string ModuleIdentNumberFormat = "0x{0:X08}";

        /// <summary>
        /// Input submodule ident numbers use the shifted element count as it is; output ones add
        /// 0x10000000 on top, as the output module ident number does.
        /// </summary>
        private const int SubModuleInputBaseValue = 0x00000000;
        private const int SubModuleOutputBaseValue = 0x10000000;
        /// <summary>
        /// The element count is shifted left by this many bits, so 3 elements contribute 0x300 to a
        /// submodule ident number.
        /// </summary>
        private const int BitsToShiftForElements = 0x08;

        private const string NoModulesErrorFormat = "{0} {1}";
        /// <summary>
        /// Up to this many warnings are listed in full; more collapse to a count plus the first
        /// warning.
        /// </summary>
        private const int MaxNumberOfErrorMessages = 5;

        /// <summary>
        /// Private, so the class is used only through its static methods.
        /// </summary>
        private GSDWriter()
        {
        }

        /// <summary>
        /// Generates a GSDML XDocument from the DPV1 descriptors.
        /// </summary>
        /// <param name="metaData">The list of descriptors.</param>
        /// <param name="vendorID">The vendor ID.</param>
        /// <param name="deviceID">The device ID.</param>
        /// <param name="mainFamily">The main family for the device.</param>
        /// <param name="vendName">The vendor's name.</param>
        /// <param name="productName">The product's name.</param>
        /// <param name="ordNumber">The order number.</param>
        /// <param name="imageName">The name of the bitmap image linked to the device.</param>
        /// <param name="im5">IM5 supported flag.</param>
        /// <param name="conformanceClass">The Conformance class type.</param>
        /// <param name="media">The media type.</param>
        /// <param name="asset">Whether an AssetManagement element is added to the device access point.</param>
        /// <param name="errorInfo">Output parameter. Gives a textual description of a potential conversion error. Empty string if no error.</param>
        /// <returns>The resulting XDocument.</returns>
        public static XDocument GenerateDocument(IList<JSonMetaDataEx> metaData, string vendorID, string deviceID, string mainFamily,
                                                 string vendName, string productName, string ordNumber, string imageName, bool im5, string conformanceClass,
                                                 string media, bool asset, out string errorInfo)
        {
            // Starts empty, so a successful run without warnings reports an empty string.
            errorInfo = string.Empty;
            List<string> errors = new List<string>();

            XNamespace profibusNamespaceElement = GsdmlProfinetDeviceNameSpace;
            // Only spaces are removed for the DNS_CompatibleName attribute; all other characters
            // pass through unchanged.
            string productNameWithOutSpaces = productName.Replace(" ", string.Empty);

            // Counts ADIs that pass the access mask; if it is still zero after the loop, the run
            // fails.
            int inModuleNo = 0;

            // Each call parses its own copy of the template, so every call gets an independent
            // document and the resource string is not changed.
            XDocument gsdmlDocument = SelectTemplate(media, conformanceClass);

            // The generator comment records the assembly name, its version and the local time, and
            // sits before the root element.
            XComment comment = new XComment(string.Format(Properties.Localization.GeneratorInfo, Assembly.GetExecutingAssembly().GetName().Name,
                                                          Assembly.GetExecutingAssembly().GetName().Version.ToString(), DateTime.Now));
            gsdmlDocument.Root.AddBeforeSelf(comment);

            // Some elements we later need to fill-in/modify:
            XElement profileBodyElement = gsdmlDocument.Root.Element(profibusNamespaceElement + ProfileBodyName);

            // Each path must exist in the chosen template; if any step is missing, Element returns
            // null and the next call in the chain throws NullReferenceException.
            XElement moduleListElement = gsdmlDocument.Root.Element(profibusNamespaceElement + ProfileBodyName).
                                                      Element(profibusNamespaceElement + ApplicationProcessName).
                                                      Element(profibusNamespaceElement + ModuleListName);

            XElement externalTextListTextLanguage = gsdmlDocument.Root.Element(profibusNamespaceElement + ProfileBodyName).
                                       Element(profibusNamespaceElement + ApplicationProcessName).
                                       Element(profibusNamespaceElement + ExternalTextListName).
                                       Element(profibusNamespaceElement + PrimaryLanguageName);

            XElement useableModulesElement = gsdmlDocument.Root.Element(profibusNamespaceElement + ProfileBodyName).
                                                          Element(profibusNamespaceElement + ApplicationProcessName).
                                                          Element(profibusNamespaceElement + DeviceAccessPointListName).
                                                          Element(profibusNamespaceElement + DeviceAccessPointItemName).
                                                          Element(profibusNamespaceElement + UseableModulesName);

            XElement vendorNameElement = gsdmlDocument.Root.Element(profibusNamespaceElement + ProfileBodyName).
                         Element(profibusNamespaceElement + ApplicationProcessName).
                         Element(profibusNamespaceElement + DeviceAccessPointListName).
                         Element(profibusNamespaceElement + DeviceAccessPointItemName).
                         Element(profibusNamespaceElement + ModuleInfoName).
                         Element(profibusNamespaceElement + VendorNameText);

            XElement orderNumberElement = gsdmlDocument.Root.
                         Element(profibusNamespaceElement + ProfileBodyName).
                         Element(profibusNamespaceElement + ApplicationProcessName).
                         Element(profibusNamespaceElement + DeviceAccessPointListName).
                         Element(profibusNamespaceElement + DeviceAccessPointItemName).
                         Element(profibusNamespaceElement + ModuleInfoName).
                         Element(profibusNamespaceElement + OrderNumberText);

            XElement im5VirtSubmodItemElement = gsdmlDocument.Root.
                         Element(profibusNamespaceElement + ProfileBodyName).
                         Element(profibusNamespaceElement + ApplicationProcessName).
                         Element(profibusNamespaceElement + DeviceAccessPointListName).
                         Element(profibusNamespaceElement + DeviceAccessPointItemName).
                         Element(profibusNamespaceElement + VirtualSubmoduleListName).
                         Element(profibusNamespaceElement + VirtualSubmoduleItemName);

            XElement graphicItemElement = gsdmlDocument.Root.Element(profibusNamespaceElement + ProfileBodyName).
                                                    Element(profibusNamespaceElement + ApplicationProcessName).
                                                    Element(profibusNamespaceElement + GraphicsListName).
                                                    Element(profibusNamespaceElement + GraphicItemName);

            XElement deviceAccessPointItem = gsdmlDocument.Root.Element(profibusNamespaceElement + ProfileBodyName).
                                                    Element(profibusNamespaceElement + ApplicationProcessName).
                                                    Element(profibusNamespaceElement + DeviceAccessPointListName).
                                                    Element(profibusNamespaceElement + DeviceAccessPointItemName);

            // Set the Device description in the Text list.
            XElement textElement = new XElement(profibusNamespaceElement + TextElementName);
            // AddFirst places the device description text before the template's existing texts and
            // before the ADI texts appended later.
            textElement.Add(new XAttribute(TextIdAttribute, TextDevDescription),
                            new XAttribute(ValueAttribute, vendName));
            externalTextListTextLanguage.AddFirst(textElement);

            // Associate the GraphicItem with the generated image.
            graphicItemElement.SetAttributeValue(GraphicFileAttribute, imageName);

            // Populate the content of the vendor name and order number elements.
            vendorNameElement.SetAttributeValue(ValueAttribute, vendName);
            orderNumberElement.SetAttributeValue(ValueAttribute, ordNumber);

            // IM5_Supported is always written as true or false, and SetAttributeValue replaces any
            // value the template already had.
            if (im5)
            {
                im5VirtSubmodItemElement.SetAttributeValue(Im5SupportedAttribute, TrueValue);
            }
            else
            {
                im5VirtSubmodItemElement.SetAttributeValue(Im5SupportedAttribute, FalseValue);
            }

            // Add Asset management element.
            if (asset)
            {
                XElement assetManagementElement = new XElement(profibusNamespaceElement + AssetManagementElementName);
                // AssetManagement is appended as the last child of the device access point item,
                // after the template's own children.
                deviceAccessPointItem.Add(assetManagementElement, string.Empty);
            }

            // Set the DNS_CompatibleName.
            deviceAccessPointItem.SetAttributeValue(DnsCompatibleNameAttribute, productNameWithOutSpaces);

            // Generate the DeviceFunction, Device, Device Identity, Vendor and Text elements.
            XElement deviceFunctionElement = new XElement(profibusNamespaceElement + DeviceFunctionAttribute);
            XElement familyElement = new XElement(profibusNamespaceElement + FamilyAttribute);
            XElement deviceIdentityElement = new XElement(profibusNamespaceElement + DeviceIdentityElementName);
            XElement infoTextElement = new XElement(profibusNamespaceElement + InfoTextName);
            XElement vendorNameElementNew = new XElement(profibusNamespaceElement + VendorNameText);

            // Create the MainFamily and ProductFamily attributes of the Family element.
            familyElement.Add(new XAttribute(MainFamilyAttribute, mainFamily),
                              new XAttribute(ProductFamilyAttribute, productName));

            deviceFunctionElement.Add(familyElement);

            // Building the device element and its attributes as well.
            deviceIdentityElement.Add(new XAttribute(VendorIdAttribute, HexPrefix + vendorID),
                                      new XAttribute(DeviceIdAttribute, HexPrefix + deviceID));

            infoTextElement.Add(new XAttribute(TextIdAttribute, TextDevDescription));
            vendorNameElementNew.Add(new XAttribute(ValueAttribute, vendName));

            // AddFirst prepends, so the second call ends up first: DeviceIdentity holds InfoText,
            // then VendorName.
            deviceIdentityElement.AddFirst(vendorNameElementNew);
            deviceIdentityElement.AddFirst(infoTextElement);

            // Same prepending: ProfileBody starts with DeviceIdentity, then DeviceFunction, then
            // the template's existing children.
            profileBodyElement.AddFirst(deviceFunctionElement);
            profileBodyElement.AddFirst(deviceIdentityElement);

            // Next up: Loop through each Meta data element, generate the necessary parts and add them to the document .
            foreach (JSonMetaDataEx adi in metaData)
            {
                // A null entry or descriptor aborts the whole run with null, and everything built
                // so far is discarded.
                if (adi == null || adi.Descriptor == null)
                {
                    errorInfo = Properties.Localization.EmptyAdiError;
                    return null;
                }

                // Descriptor[0] alone decides access; an empty descriptor list throws here because
                // index 0 does not exist.
                if ((adi.Descriptor[0] & ModuleReadWriteAccess) == 0)
                {
                    continue;
                }

                inModuleNo++;
                // Numbering restarts at 1 for each ADI. It is passed by value, so the Input and
                // Output items of one ADI both start at 1.
                int elementNumber = 0x01;

                // This is only a warning; the first descriptor still decides the directions.
                if (HasDifferentDescriptors(adi.Descriptor))
                {
                    // Warn user about differing descriptors.
                    errors.Add(string.Format(Properties.Localization.DifferentDescriptorsFound, adi.Instance));
                }

                // Write access produces an Input element under the input category, and read access
                // an Output element; an ADI with both flags produces two separate module items.
                if ((adi.Descriptor[0] & (int)AccessType.Write) == (int)AccessType.Write)
                {
                    AddModuleItem(AccessType.Write, profibusNamespaceElement, new XElement(profibusNamespaceElement + InputElementName),
                                  moduleListElement, externalTextListTextLanguage, useableModulesElement, adi, elementNumber);
                }

                if ((adi.Descriptor[0] & (int)AccessType.Read) == (int)AccessType.Read)
                {
                    AddModuleItem(AccessType.Read, profibusNamespaceElement, new XElement(profibusNamespaceElement + OutputElementName),
                                  moduleListElement, externalTextListTextLanguage, useableModulesElement, adi, elementNumber);
                }
            }

            // Checked after the loop, so a list in which every ADI fails the mask returns null
            // with the two-part message, even though device-level elements were filled.
            if (inModuleNo == 0)
            {
                errorInfo = string.Format(NoModulesErrorFormat, Properties.Localization.NoAdiMessage1, Properties.Localization.NoAdiMessage2);
                return null;
            }

            // Zero warnings join to an empty string; more than five report the total and only the
            // first warning.
            if (errors.Count <= MaxNumberOfErrorMessages)
            {
                errorInfo = string.Join(Environment.NewLine, errors);
            }
            else
            {
                // The localized format takes the warning count first, then the first warning.
                errorInfo = string.Format(Properties.Localization.MultipleWarningsDisplayFirst, errors.Count(), errors.First());
            }

            return gsdmlDocument;
        }

        /// <summary>
        /// Builds one ModuleItem for one direction of an ADI and links it into three places: the
        /// module list, the text list (module name) and the device access point's UseableModules.
        /// dataElement arrives as an empty Input or Output element. It receives the consistency
        /// attribute and the DataItems, and is then wrapped in IOData inside the virtual submodule.
        /// </summary>
        private static void AddModuleItem(AccessType direction, XNamespace profibusNamespaceElement, XElement dataElement, XElement moduleListElement,
                                         XElement textListElement, XElement useableModListElement, JSonMetaDataEx adi, int elementNumber)
        {
            XElement moduleItemElement = new XElement(profibusNamespaceElement + ModuleItemElementName);
            XElement moduleInfoElement = new XElement(profibusNamespaceElement + ModuleInfoName);
            XElement nameElement = new XElement(profibusNamespaceElement + NameElementName);
            XElement infoTextElement = new XElement(profibusNamespaceElement + InfoTextName);
            XElement textElement = new XElement(profibusNamespaceElement + TextElementName);
            XElement moduleItemRefElement = new XElement(profibusNamespaceElement + ModuleItemRefName);
            XElement ioDataElement = new XElement(profibusNamespaceElement + InputOutputElementName);

            string categoryRefValue = CatRefInputModules;
            // An input ADI with 3 elements gives 0x00000300; for read it becomes 0x10000300.
            int submodBaseNumber = SubModuleInputBaseValue + (adi.NumElements << BitsToShiftForElements);

            if (direction == AccessType.Read)
            {
                categoryRefValue = CatRefOutputModules;
                submodBaseNumber = SubModuleOutputBaseValue + (adi.NumElements << BitsToShiftForElements);
            }

            // Every Input or Output element written here gets all-items consistency.
            dataElement.Add(new XAttribute(ConsistencyAttribute, AllItemsConsistencyAttributeValue));

            // Sub-element counts select the bucket path, which lets each element have its own
            // type; without them, one type code covers all elements.
            if (adi.NumSubElements != null)
            {
                AddDatatypesFromSubElementsInJSonMetaDataEx(adi, direction, dataElement, textListElement, profibusNamespaceElement, elementNumber);
            }
            else
            {
                AddDatatypesFromJSonMetaData(adi, direction, dataElement, textListElement, profibusNamespaceElement, elementNumber);
            }

            ioDataElement.Add(dataElement);

            // Module and name IDs are keyed only by instance and direction, so two ADIs with the
            // same instance in one direction produce identical IDs.
            string idModuleAdi = string.Format(IdModuleAdiInputFormat, adi.Instance);
            string idModuleName = string.Format(IdModuleNameInputAdiTextFormat, adi.Instance);
            // Instance 5 prints as 0x00000005 for input and 0x10000005 for output.
            int moduleIdentNumber = adi.Instance;

            if (direction == AccessType.Read)
            {
                idModuleAdi = string.Format(IdModuleAdiOutputFormat, adi.Instance);
                idModuleName = string.Format(IdModuleNameOutputAdiTextFormat, adi.Instance);
                moduleIdentNumber = SubModuleOutputBaseValue + adi.Instance;
            }

            // Module Item. The output module's ident number takes the output base, as its
            // submodule's does, so the two modules of a read-write item differ.
            moduleItemElement.Add(new XAttribute(IdAttribute, idModuleAdi),
                                  new XAttribute(ModuleIdentNumberAttribute, string.Format(ModuleIdentNumberFormat, moduleIdentNumber)));

            moduleInfoElement.Add(new XAttribute(CategoryRefAttribute, categoryRefValue));

            nameElement.Add(new XAttribute(TextIdAttribute, idModuleName));

            infoTextElement.Add(new XAttribute(TextIdAttribute, IdInfoTextAdi));

            // Built after the DataItems exist, because the filled IOData element is attached
            // inside the submodule item.
            XElement virtualSubModuleList = CreateVirtSubmodListElement(direction, profibusNamespaceElement, ioDataElement, adi, submodBaseNumber);

            moduleInfoElement.Add(nameElement);
            moduleInfoElement.Add(infoTextElement);

            moduleItemElement.Add(moduleInfoElement);
            moduleItemElement.Add(virtualSubModuleList);
            moduleListElement.Add(moduleItemElement);

            // Linking Module Items and Useable Modules
            textElement.Add(new XAttribute(TextIdAttribute, idModuleName),
                            new XAttribute(ValueAttribute, adi.Name));

            // This entry resolves the module Name TextId to the ADI name; the submodule's Name
            // uses the same ID and so shows the same text.
            textListElement.Add(textElement);

            // Targets the ModuleItem ID set above, so both must use the same string for the
            // reference to resolve.
            moduleItemRefElement.Add(new XAttribute(ModuleItemTargetAttribute, idModuleAdi),
                                     new XAttribute(AllowedInSlotsAttribute, AllowedInSlotsAttributeValue));

            useableModListElement.Add(moduleItemRefElement);
        }

        /// <summary>
        /// True for the Bits8..Bits32 enum range and for codes 32..48 and 65..71, whose widths
        /// GetBitLength derives from the code itself.
        /// </summary>
        private static bool IsBitDataType(int dataType)
        {
            if ((dataType >= (int)BitsDataTypes.Bits8 && dataType <= (int)BitsDataTypes.Bits32) ||
                (dataType >= 32 && dataType <= 48) ||
                (dataType >= 65 && dataType <= 71))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns bits per value. Codes 32..48 give 0..16 (the code minus 32, so 35 is 3 bits),
        /// and 65..71 give 1..7 (the code minus 64, so 66 is 2 bits). Any other code leaves the
        /// switch and throws.
        /// </summary>
        private static int GetBitLength(int dataType)
        {
            switch (dataType)
            {
                case (int)BitsDataTypes.Bits8:
                    return 8;
                case (int)BitsDataTypes.Bits16:
                    return 16;
                case (int)BitsDataTypes.Bits32:
                    return 32;
                default:
                    {
                        if (dataType >= 32 && dataType <= 48)
                        {
                            return dataType - 32;
                        }
                        else if (dataType >= 65 && dataType <= 71)
                        {
                            return dataType - 64;
                        }
                    }
                // Reached only by codes outside both ranges.
                break;
            }

            throw new ArgumentException(Properties.Localization.UnsupportedDatatypeError);
        }

        /// <summary>
        /// Total bits equal the per-element width times the number of elements, mapped to the
        /// smallest unsigned type. For example, type 35 (3 bits) with 4 elements is 12 bits and
        /// gives Unsigned16. Above 32 bits it is Unsigned64, and more than 64 bits throws
        /// ArgumentException, as no single type holds them.
        /// </summary>
        private static string GetDataTypeForBitArray(int dataType, int noOfElements)
        {
            int bitLength = 0;

            switch (dataType)
            {
                case (int)BitsDataTypes.Bits8: { bitLength = 8 * noOfElements; }break;
                case (int)BitsDataTypes.Bits16: { bitLength = 16 * noOfElements; }break;
                case (int)BitsDataTypes.Bits32: { bitLength = 32 * noOfElements; }break;
                default:
                    {
                        if (dataType >= 32 && dataType <= 48)
                        {
                            bitLength = (dataType - 32) * noOfElements;
                        }
                        else if (dataType >= 65 && dataType <= 71)
                        {
                            bitLength = (dataType - 64) * noOfElements;
                        }
                        else
                        {
                            throw new ArgumentException(Properties.Localization.UnsupportedDatatypeError);
                        }
                    }
                break;
            }

            // Same thresholds as GetGsdmlDataTypeForBitLength; zero elements give 0 bits and
            // therefore Unsigned8.
            if (bitLength <= 8)
            {
                return "Unsigned8";
            }
            else if (bitLength <= 16)
            {
                return "Unsigned16";
            }
            else if (bitLength <= 32)
            {
                return "Unsigned32";
            }
            else if (bitLength <= 64)
            {
                return "Unsigned64";
            }
            else
            {
                throw new ArgumentException(Properties.Localization.UnexpectedLengthOfBits);
            }
        }

        /// <summary>
        /// Maps a type code to a GSDML type name; codes without a case, such as 0x0D to 0x0F or
        /// 0x13, throw ArgumentException.
        /// </summary>
        private static string GetGsdmlDataTypeForAbccDataType(int dataType)
        {
            switch (dataType)
            {
                case 0x00:
                    {
                        return "Unsigned8";
                    }
                case 0x01:
                    {
                        return "Integer8";
                    }
                case 0x02:
                    {
                        return "Integer16";
                    }
                case 0x03:
                    {
                        return "Integer32";
                    }
                case 0x04:
                    {
                        return "Unsigned8";
                    }
                case 0x05:
                    {
                        return "Unsigned16";
                    }
                case 0x06:
                    {
                        return "Unsigned32";
                    }
                case 0x07:
                    {
                        return "Unsigned8";
                    }
                case 0x08:
                    {
                        return "Unsigned8";
                    }
                case 0x09:
                    {
                        return "Unsigned8";
                    }
                case 0x0A:
                    {
                        return "Unsigned16";
                    }
                case 0x0B:
                    {
                        return "Unsigned32";
                    }
                case 0x0C:
                    {
                        return "Unsigned8";
                    }
                case 0x10:
                    {
                        return "Integer64";
                    }
                case 0x11:
                    {
                        return "Unsigned64";
                    }
                case 0x12:
                    {
                        return "Float32";
                    }
                // Codes 0x20..0x28 are 32..40, widths 0..8 bits by GetBitLength, so one byte holds
                // them.
                case 0x20:
                case 0x21:
                case 0x22:
                case 0x23:
                case 0x24:
                case 0x25:
                case 0x26:
                case 0x27:
                case 0x28:
                    return "Unsigned8";
                // Codes 0x29..0x30 are 41..48, widths 9..16 bits, so they need Unsigned16;
                // 0x41..0x47 below have widths 1..7 and fit Unsigned8.
                case 0x29:
                case 0x2A:
                case 0x2B:
                case 0x2C:
                case 0x2D:
                case 0x2E:
                case 0x2F:
                case 0x30:
                    return "Unsigned16";
                case 0x41:
                case 0x42:
                case 0x43:
                case 0x44:
                case 0x45:
                case 0x46:
                case 0x47:
                    return "Unsigned8";
                default:
                    {
                        throw new ArgumentException(Properties.Localization.UnsupportedDatatypeError);
                    }
            }
        }

        /// <summary>
        /// Returns the smallest unsigned type that holds the bits: 12 gives Unsigned16, 33 gives
        /// Unsigned64, and anything above 64 throws.
        /// </summary>
        private static string GetGsdmlDataTypeForBitLength(int lengthInBits)
        {
            if (lengthInBits <= 8)
            {
                return "Unsigned8";
            }
            else if (lengthInBits <= 16)
            {
                return "Unsigned16";
            }
            else if (lengthInBits <= 32)
            {
                return "Unsigned32";
            }
            else if (lengthInBits <= 64)
            {
                return "Unsigned64";
            }
            else
            {
                throw new ArgumentException(Properties.Localization.UnexpectedLengthOfBits);
            }
        }

        /// <summary>
        /// Compares every later entry with the first. A one-entry list is never flagged. An empty
        /// list returns false without reading index 0, because Skip(1) yields nothing.
        /// </summary>
        private static bool HasDifferentDescriptors(List<int> descriptors)
        {
            return descriptors.Skip(1).Any(item => item != descriptors[0]);
        }

        /// <summary>
        /// Chooses among four embedded templates by exact, case-sensitive comparison. Media equal
        /// to Copper picks the plain pair; any other value, including null, picks the FO pair.
        /// Within each pair, only the exact IRT conformance string picks the _C template, and any
        /// other value picks _B.
        /// </summary>
        private static XDocument SelectTemplate(string media, string conformanceClass)
        {
            XDocument document = null;
            if (media == MediaCopper)
            {
                if (conformanceClass == ConformanceClassC_IRT)
                {
                    document = XDocument.Parse(Properties.Resources.GSDTemplate_C);
                }
                else
                {
                    document = XDocument.Parse(Properties.Resources.GSDTemplate_B);
                }
            }
            else
            {
                if (conformanceClass == ConformanceClassC_IRT)
                {
                    document = XDocument.Parse(Properties.Resources.GSDTemplateFO_C);
                }
                else
                {
                    document = XDocument.Parse(Properties.Resources.GSDTemplateFO_B);
                }
            }

            return document;
        }

        /// <summary>
        /// Builds a VirtualSubmoduleList with one item fixed in subslot 1 that holds IOData first
        /// and then its ModuleInfo. subModId is the ident number computed in AddModuleItem and is
        /// printed as eight hex digits.
        /// </summary>
        private static XElement CreateVirtSubmodListElement(AccessType direction, XNamespace profibusNameSpaceElement, XElement ioDataElement, JSonMetaDataEx adi, int subModId)
        {
            XElement virtualSubModuleListElement = new XElement(profibusNameSpaceElement + VirtualSubmoduleListName);

            XElement virtualSubmoduleItemElement = new XElement(profibusNameSpaceElement + VirtualSubmoduleItemName);

            XElement virtualSubmodListModuleInfo = new XElement(profibusNameSpaceElement + ModuleInfoName);

            XElement virtualSubmodListName = new XElement(profibusNameSpaceElement + NameElementName);

            XElement virtualSubmodListInfoText = new XElement(profibusNameSpaceElement + InfoTextName);

            string idSubModAdi = string.Format(IdSubModuleInputAdiFormat, adi.Instance);
            // Reuses the module's name text ID, so the submodule name resolves to the Text entry
            // that AddModuleItem adds.
            string idModuleName = string.Format(IdModuleNameInputAdiTextFormat, adi.Instance);
            if (direction == AccessType.Read)
            {
                idSubModAdi = string.Format(IdSubModuleOutputAdiFormat, adi.Instance);
                idModuleName = string.Format(IdModuleNameOutputAdiTextFormat, adi.Instance);
            }

            virtualSubmoduleItemElement.Add(new XAttribute(IdAttribute, idSubModAdi),
                                            new XAttribute(SubmoduleIdentNumberAttribute, string.Format(SubModuleIdFormat, subModId)),
                                            new XAttribute(FixedInSubslotsAttribute, FixedInSubslotsAttributeValue),
                                            new XAttribute(MayIssueProcessAlarmAttribute, FalseValue));

            virtualSubmoduleItemElement.Add(ioDataElement);
            virtualSubmoduleItemElement.Add(virtualSubmodListModuleInfo);

            virtualSubmodListName.Add(new XAttribute(TextIdAttribute, idModuleName));

            virtualSubmodListInfoText.Add(new XAttribute(TextIdAttribute, IdSubModuleInfoElementGroupText));

            virtualSubmodListModuleInfo.Add(virtualSubmodListName);
            virtualSubmodListModuleInfo.Add(virtualSubmodListInfoText);

            virtualSubModuleListElement.Add(virtualSubmoduleItemElement);

            return virtualSubModuleListElement;
        }

        /// <summary>
        /// Returns a DataItem not yet attached to any parent, but appends its Text entry to
        /// textListElement at once, so every call grows the text list. For read, instance 7,
        /// element 2, the ID is T_ID_DATAITEM_OUTPUT_ADI7_ELEMENT2 and the value is ADI#7,
        /// Element#2.
        /// </summary>
        private static XElement CreateDataTypeElementWithText(int instance, AccessType direction, XNamespace profibusNamespaceElement,
                                                              int elementNumber, string dataType, XElement textListElement)
        {
            XElement dataItemElement = new XElement(profibusNamespaceElement + DataItemElementName);

            string textIdValue = string.Format(TextFormatInputValueDataItemAdi, instance, elementNumber);

            if (direction == AccessType.Read)
            {
                textIdValue = string.Format(TextFormatOutputValueDataItemAdi, instance, elementNumber);
            }

            dataItemElement.Add(new XAttribute(DataTypeAttribute, dataType),
                                new XAttribute(TextIdAttribute, textIdValue));

            XElement textElement = new XElement(profibusNamespaceElement + TextElementName);

            textElement.Add(new XAttribute(TextIdAttribute, textIdValue),
                            new XAttribute(ValueAttribute, string.Format(ValueAttributeFormat, instance, elementNumber)));

            textListElement.Add(textElement);

            return dataItemElement;
        }

        /// <summary>
        /// Handles an ADI without sub-element counts; only DataType[0] is read, and it applies to
        /// every element.
        /// </summary>
        private static void AddDatatypesFromJSonMetaData(JSonMetaDataEx adi, AccessType direction, XElement ioElement, XElement textListElement,
                                                         XNamespace profibusNamespaceElement, int elementNumber)
        {
            // A bit type becomes a single DataItem covering the whole array, sized by
            // GetDataTypeForBitArray, and only elementNumber is used for its text.
            if (IsBitDataType(adi.DataType[0]))
            {
                XElement bitArrayElement = GSDWriter.CreateDataTypeElementWithText(adi.Instance, direction, profibusNamespaceElement, elementNumber,
                                                                                   GSDWriter.GetDataTypeForBitArray(adi.DataType[0], adi.NumElements),
                                                                                   textListElement);

                bitArrayElement.Add(new XAttribute(UseAsBitsValue, TrueValue));
                ioElement.Add(bitArrayElement);
            }
            else
            {
                // Numbers run from elementNumber up to NumElements inclusive, so starting at 1
                // writes NumElements items, and zero elements write none.
                while (elementNumber <= adi.NumElements)
                {
                    XElement dataTypElement = GSDWriter.CreateDataTypeElementWithText(adi.Instance, direction, profibusNamespaceElement, elementNumber,
                                                                                        GSDWriter.GetGsdmlDataTypeForAbccDataType(adi.DataType[0]),
                                                                                        textListElement);
                    ioElement.Add(dataTypElement);

                    elementNumber++;
                }
            }
        }

        /// <summary>
        /// Feeds every sub-element of every element into one bucket in order and flushes whenever
        /// the next type is refused. DataType and NumSubElements are indexed by element, so each
        /// needs at least NumElements entries.
        /// </summary>
        private static void AddDatatypesFromSubElementsInJSonMetaDataEx(JSonMetaDataEx adi, AccessType direction, XElement ioElement, XElement textListElement,
                                                         XNamespace profibusNamespaceElement, int elementNumber)
        {
            if (adi.NumSubElements != null)
            {
                DataItemBucket bucketWithDataTypes = new DataItemBucket();

                // Element index i selects both the type code and how many sub-elements of it are
                // added.
                for (int i = 0; i < adi.NumElements; i++)
                {
                    for (int subElemCount = 0; subElemCount < adi.NumSubElements[i]; )
                    {
                        // On refusal the counter is not advanced, so the same sub-element is
                        // retried against the now empty bucket, which accepts any type; each pass
                        // therefore either adds or flushes, and the loop ends.
                        if (!bucketWithDataTypes.CanAddToBucket(adi.DataType[i]))
                        {
                            bucketWithDataTypes.EmptyBucket(adi, direction, ioElement, textListElement, profibusNamespaceElement, ref elementNumber);
                        }
                        else
                        {
                            bucketWithDataTypes.Add(adi.DataType[i]);
                            subElemCount++;
                        }
                    }
                }

                // The final flush writes whatever the bucket still holds. For example, two
                // sub-elements of 3-bit code 35 followed by one ordinary type give one Unsigned8
                // with UseAsBits as element 1, then the ordinary type as element 2.
                bucketWithDataTypes.EmptyBucket(adi, direction, ioElement, textListElement, profibusNamespaceElement, ref elementNumber);
            }
            else
            {
                // Reached only when NumSubElements is null, which AddModuleItem routes to the
                // other method instead.
                throw new ArgumentException(Properties.Localization.MissingSubElementsError);
            }
        }
    }
}
