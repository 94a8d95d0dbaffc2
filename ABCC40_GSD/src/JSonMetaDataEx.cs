using TORRELIO.Common;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ABCC40_GSD
{
    /// <summary>
    /// Extended parameter description: each list holds one entry per data type, so one parameter
    /// can carry several types, descriptors and element names. It serves both endpoints; the
    /// older format fills only the shared fields.
    /// </summary>
    internal class JSonMetaDataEx
    {
        public int IO
        {
            get; set;
        }

        public int Instance { get; set; }

        public string Name { get; set; }

        public int NumElements { get; set; }

        public List<int> DataType { get; set; }

        public string Min { get; set; }

        public string Max { get; set; }

        public int Access
        {
            get; set;
        }

        public List<int> Descriptor { get; set; }

        public List<int> NumSubElements { get; set; }

        public List<string> ElementName { get; set; }

        /// <summary>
        /// Each inner list holds integers per entry; NameId and Units stay null when built from the
        /// older format.
        /// </summary>
        [XmlArray("NameId")]
        public List<List<int>> NameId { get; set; }

        [XmlArray("Units")]
        public List<List<int>> Units { get; set; }

        /// <summary>
        /// Parameterless constructor needed for JSON deserialization.
        /// </summary>
        public JSonMetaDataEx()
        {
            IO = 0;
        }

        /// <summary>
        /// Wraps the single old values in one-item lists. The old Access value becomes the only
        /// descriptor, and the parameter name doubles as its one element name. IO is fixed at 0
        /// because the old format carries no such value.
        /// </summary>
        public JSonMetaDataEx(JSonMetaData oldFormat)
        {
            this.IO = 0;
            this.DataType = new List<int>() { oldFormat.DataType };
            this.Descriptor = new List<int>() { oldFormat.Access };
            this.ElementName = new List<string>() { oldFormat.Name };
            this.NumElements = oldFormat.NumElements;
            // Left null, since the old format has no sub-element counts: GSDWriter then takes the
            // per-element path.
            this.NumSubElements = null;
            this.Max = oldFormat.Max;
            this.Min = oldFormat.Min;
            this.Instance = oldFormat.Instance;
            this.Name = oldFormat.Name;
            this.Access = oldFormat.Access;
        }

        /// <summary>
        /// Builds an entry by hand with no Min or Max range, leaving both null.
        /// </summary>
        public JSonMetaDataEx(int instance, string name, int numElements, int dataType, int access)
        {
            this.IO = 0;
            this.Instance = instance;
            this.Name = name;
            this.NumElements = numElements;
            this.DataType = new List<int>() { dataType };
            this.Min = null;
            this.Max = null;
            this.Access = access;
        }
    }
}
