/*
 * Stores a discovered module's IP address, subnet mask, description and major and minor version in
 * private fields behind plain get/set properties. The constructor sets all five values through
 * those properties, and they can still be changed afterwards.
 */
using System;



namespace ABCC40_GSD
{
    //Holds information about a module returned by a module discovery 

    public class ModuleInfo
    {

        private String moduleIP;
        private String moduleSubnetMask;
        private String moduleDescr;
        private int moduleVersionMajor;
        private int moduleVersionMinor;

        /// <summary>
        /// Parameter order differs from the property order: description comes before subnetMask.
        /// Values are stored as given, without validation.
        /// </summary>
        public ModuleInfo(string ip, string description, string subnetMask, int majorVersion, int minorVersion)
        {
            IpAddress = ip;
            SubnetMask = subnetMask;
            Description = description;
            VersionMajor = majorVersion;
            VersionMinor = minorVersion;
        }

        public String IpAddress
        {
            get { return moduleIP; }
            set { moduleIP = value; }
        }

        public string SubnetMask
        {
            get { return moduleSubnetMask; }
            set { moduleSubnetMask = value; }
        }

        public String Description
        {
            get { return moduleDescr; }
            set { moduleDescr = value; }
        }

        public int VersionMajor
        {
            get
            {
                return moduleVersionMajor;
            }
            set
            {
                moduleVersionMajor = value;
            }
        }

        public int VersionMinor
        {
            get
            {
                return moduleVersionMinor;
            }
            set
            {
                moduleVersionMinor = value;
            }
        }
    }
}
