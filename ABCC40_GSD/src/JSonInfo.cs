/*
 * Fetches a module's ADI information and metadata as JSON over HTTP and deserializes it.
 * GetMetaData and GetMetaDataEx each first read info.json to get NumAdis. They then request that
 * many metadata entries from offset 0, from metadata.json or metadata2.json respectively. Entries
 * in the older format are converted one by one into JSonMetaDataEx, so both public methods return
 * the same list type. Failures are caught and reported through a false result and an error string
 * rather than a thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Script.Serialization;
using ABCC40_GSD.Properties;

namespace ABCC40_GSD
{
    /// <summary>
    /// Filled by JavaScriptSerializer from info.json; NumAdis supplies the count parameter of both
    /// metadata queries.
    /// </summary>
    public class JSonInfo
    {
        public int DataFormat
        {
            get; set;
        }

        public int NumAdis
        {
            get; set;
        }

        public int WebVersion
        {
            get;set;
        }
    }

    /// <summary>
    /// One element of the list returned by metadata.json; Min and Max are typed as strings while
    /// the other values are ints.
    /// </summary>
    class JSonMetaData
    {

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
            get;set;
        }

        public string Max
        {
            get; set;
        }

        public int Access
        {
            get; set;
        }
    }

    class JSonMetaDataRetriever
    {
        /// <summary>
        /// {0} is the module's IP address, and {1} is the number of entries to request, taken from
        /// JSonInfo.NumAdis.
        /// </summary>
        private const string UriAdiInfo = "http://{0}/adi/info.json";
        private const string UriAdiOld = "http://{0}/adi/metadata.json?offset=0&count={1}";
        private const string UriAdiNew = "http://{0}/adi/metadata2.json?offset=0&count={1}";

        /// <summary>
        /// Private so no instances can be made; every member is static.
        /// </summary>
        private JSonMetaDataRetriever()
        {

        }
        /// <summary>
        /// The GET is blocked on via .Result, then EnsureSuccessStatusCode throws
        /// HttpRequestException for a non-success status, and only the body read is awaited. A new
        /// HttpClient is created and disposed per call.
        /// </summary>
        private static async System.Threading.Tasks.Task<string> RetrieveData(Uri uriQuery)
        {
            using (HttpClient client = new HttpClient()) {
                HttpResponseMessage response = client.GetAsync(uriQuery).Result;
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }
        
        /// <summary>
        /// The ip is placed into the URL's host part, so a malformed ip makes the Uri constructor
        /// throw before any request; callers block on the task's Result, where failures arrive
        /// wrapped in AggregateException.
        /// </summary>
        private static JSonInfo GetJSonInfo(string ip)
        {
            System.Threading.Tasks.Task<string> completeJSon = RetrieveData(new Uri(String.Format(UriAdiInfo, ip)));
            JavaScriptSerializer deserializer = new JavaScriptSerializer();
            return deserializer.Deserialize<JSonInfo>(completeJSon.Result);
        }

        private static List<JSonMetaData> GetJSonMetaData(string ip, JSonInfo info)
        {
            System.Threading.Tasks.Task<string> completeJSon = RetrieveData(new Uri(String.Format(UriAdiOld, ip, info.NumAdis)));
            JavaScriptSerializer deserializer = new JavaScriptSerializer();
            return deserializer.Deserialize<List<JSonMetaData>>(completeJSon.Result);
        }

        private static List<JSonMetaDataEx> GetJSonMetaDataEx(string ip, JSonInfo info)
        {
            System.Threading.Tasks.Task<string> completeJSon = RetrieveData(new Uri(String.Format(UriAdiNew, ip, info.NumAdis)));
            JavaScriptSerializer deserializer = new JavaScriptSerializer();
            return deserializer.Deserialize<List<JSonMetaDataEx>>(completeJSon.Result);
        }

        public static bool GetMetaData(string ip, out List<JSonMetaDataEx> metadata, out string errorInfo)
        {
            errorInfo = String.Empty;
            metadata = null;
            try {
                JSonInfo info = GetJSonInfo(ip);
                List<JSonMetaData> mdOld = GetJSonMetaData(ip, info);
                // Each old-format entry is converted through JSonMetaDataEx's constructor so both
                // public methods yield the same type.
                metadata = mdOld.Select(item => new JSonMetaDataEx(item)).ToList();
            } catch(Exception e) {
                // URL, network, deserialization and task-wrapped failures all map to one localized
                // message, and other exceptions report their own text; metadata stays null
                // whenever false is returned.
                if(e is InvalidOperationException || e is HttpRequestException || e is ArgumentException || e is UriFormatException || e is AggregateException) {
                    errorInfo = Localization.ExceptionFetchModuleInfo;
                } else {
                    errorInfo = e.Message;
                }
                return false;
            }

            return true;
        }

        public static bool GetMetaDataEx(string ip, out List<JSonMetaDataEx> metadata, out string errorInfo)
        {
            errorInfo = String.Empty;
            metadata = null;
            try
            {
                JSonInfo info = GetJSonInfo(ip);
                // metadata2.json is deserialized straight into JSonMetaDataEx, with no conversion
                // step.
                metadata = GetJSonMetaDataEx(ip, info);
            }
            catch (Exception e)
            {
                if (e is InvalidOperationException || e is HttpRequestException || e is ArgumentException || e is UriFormatException || e is AggregateException)
                {
                    errorInfo = Localization.ExceptionFetchModuleInfo;
                }
                else
                {
                    errorInfo = e.Message;
                }
                return false;
            }

            return true;
        }
    }
}
