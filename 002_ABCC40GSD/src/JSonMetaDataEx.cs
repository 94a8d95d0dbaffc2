using Common;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace ABCC40_GSD
{
    /// <summary>
    /// Extended parameter description: each list holds one entry per data type, so one parameter
    /// can carry several types, descriptors and element names.
    /// </summary>
    internal class JSonMetaDataEx
    {
        public int Instance { get; set; }

        public string Name { get; set; }

        public int NumElements { get; set; }

        public List<int> DataType { get; set; }

        public string Min { get; set; }

        public string Max { get; set; }

        public List<int> Descriptor { get; set; }

        public List<int> NumSubElements { get; set; }

        public List<string> ElementName { get; set; }

        public JSonMetaDataEx()
        {
        }

        /// <summary>
        /// Wraps the single old values in one-item lists. The old Access value becomes the only
        /// descriptor, and the parameter name doubles as its one element name.
        /// </summary>
        public JSonMetaDataEx(JSonMetaData oldFormat)
        {
            JSonMetaDataEx ret = this;

            ret.DataType = new List<int>() { oldFormat.DataType };
            ret.Descriptor = new List<int>() { oldFormat.Access };
            ret.ElementName = new List<string>() { oldFormat.Name };
            ret.NumElements = oldFormat.NumElements;
            // Left empty, since the old format has no sub-element counts.
            ret.NumSubElements = new List<int>();
            ret.Max = oldFormat.Max;
            ret.Min = oldFormat.Min;
            ret.Instance = oldFormat.Instance;
            ret.Name = oldFormat.Name;
        }
    }
}
