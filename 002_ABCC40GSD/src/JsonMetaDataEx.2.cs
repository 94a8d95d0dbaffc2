using System.Collections.Generic;
using System.Xml.Serialization;

namespace ABCC40_GSD
{
    /// <summary>
    /// Metadata entry that serves both endpoints; the older format fills only the shared fields.
    /// </summary>
    public class JSonMetaDataEx
    {
        public int IO
        {
            get; set;
        }

        public int Instance
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public int NumElements
        {
            get; set;
        }

        public int DataType
        {
            get; set;
        }

        public string Min
        {
            get; set;
        }

        public string Max
        {
            get; set;
        }

        public int Access
        {
            get; set;
        }

        /// <summary>
        /// Each inner list holds integers per entry; NameId and Units stay null when built from the
        /// older format.
        /// </summary>
        [XmlArray("NameId")]
        public List<List<int>> NameId { get; set; }

        [XmlArray("Units")]
        public List<List<int>> Units { get; set; }


        /// <summary>
        /// Copies the older entry field by field; IO is fixed at 0 because the old format carries
        /// no such value.
        /// </summary>
        internal JSonMetaDataEx(JSonMetaData md)
        {
            IO = 0;
            Instance = md.Instance;
            Name = md.Name;
            NumElements = md.NumElements;
            DataType = md.DataType;
            Min = md.Min;
            Max = md.Max;
            Access = md.Access;
        }

        /// <summary>
        /// Parameterless constructor needed for JSON deserialization.
        /// </summary>
        public JSonMetaDataEx()
        {
            IO = 0;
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
            this.DataType = dataType;
            this.Min = null;
            this.Max = null;
            this.Access = access;
        }
    }
}
