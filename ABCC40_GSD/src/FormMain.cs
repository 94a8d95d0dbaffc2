/*
 * Finds network modules through one chosen adapter and writes an XML device description for one of
 * them. The adapter list is filled from the host's Ethernet interfaces that are up. Selecting an
 * adapter stores the interface, its IPv4 addresses and a bind address in shared fields. Scan reads
 * those fields to broadcast a UDP query frame and turns each reply into a ModuleInfo entry.
 * Generate checks that the selected module shares a subnet with one of the adapter's addresses,
 * checks the text fields and the optional image, builds the document on a worker thread and lets
 * the user choose where to save it, so an adapter must be selected before scanning and a module
 * listed before generating.
 */
using TORRELIO.Common.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ABCC40_GSD
{
    /// <summary>
    /// The scan and the document generation run on a worker thread through Task.Run while the whole
    /// form is disabled. Their finally blocks enable it again, so the controls are never used while
    /// a worker is still running.
    /// </summary>
    public class FormMain : Form
    {
        #region PrivateMemberDefinitions

        /// <summary>
        /// Together with ImageHeight this is the only bitmap size ValidateImage accepts. Both
        /// numbers are also passed into its wrong-size message.
        /// </summary>
        private const int ImageWidth = 70;
        private const int ImageHeight = 40;
        /// <summary>
        /// The arguments are the prefix, vendor ID, device ID and product name. For example vendor
        /// "1A2B", device "0001" and product "Pump" give "GSDML-1A2B-0001-Pump.bmp".
        /// </summary>
        private const string ImageNameFormatWithExtension = "{0}-{1}-{2}-{3}.bmp";
        /// <summary>
        /// The arguments are the prefix, the GSDMLVersion setting, vendor name, product name and
        /// the current time formatted as yyyyMMdd. Vendor "MyVendor" and product "Pump" give
        /// "GSDML-&lt;version&gt;-MyVendor-Pump-&lt;eight date digits&gt;.xml".
        /// </summary>
        private const string XmlFileNameFormat = "{0}-{1}-{2}-{3}-{4:yyyyMMdd}.xml";
        /// <summary>
        /// The same port is used for the local bind and for the broadcast destination, so replies
        /// sent back to the query's source port reach the bound socket.
        /// </summary>
        private const int HicpPortNumber = 3250;
        private const string GsdmlPrefix = "GSDML";
        private const string IPZero = "0.0.0.0";

        #endregion

        #region PublicMemberDefinitions

        /// <summary>
        /// Set by the adapter selection handler. DiscoverModules reads its MAC address for the
        /// source field of the query frame.
        /// </summary>
        public NetworkInterface myNic;
        /// <summary>
        /// A snapshot of all interfaces, reloaded by PopulateNwAdaptersComboBox. The selection
        /// handler finds the chosen adapter in it by name, so it must be reloaded together with the
        /// combo items.
        /// </summary>
        public NetworkInterface[] allNic;
        /// <summary>
        /// The address the scan socket binds to. The selection handler sets it to the last IPv4
        /// address of the adapter. ValidateModule may replace it with the address that matches the
        /// module's subnet, and the next scan then binds to that one.
        /// </summary>
        public IPAddress myIP;
        /// <summary>
        /// Sized to all unicast addresses of the adapter. IPv4 addresses are packed at the front
        /// and the remaining slots stay null, which ValidateModule skips.
        /// </summary>
        public IPAddress[] myIPAddresses;
        public ToolTip deviceIDTooltip, moduleIDTooltip, vendorNameTooltip, orderNoTooltip, imageTooltip, deviceNameTooltip;
        public string vendorID;
        public string deviceID;
        public string orderNumber;
        /// <summary>
        /// Written through an out parameter while GeneratedGSD runs on the worker thread. It is
        /// read only after the await, either as a warning next to a document or as the reason no
        /// document was made.
        /// </summary>
        public string errorInfo;

        /// <summary>
        /// Each ReceiveFrom waits at most this long. A 5-second gap with no reply therefore ends
        /// listening before the 10-second window runs out.
        /// </summary>
        private const int SocketTimeoutInMs = 5000;

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: controls are created, the combo defaults are set, and then the
        /// adapter list is filled. Filling the list selects the first adapter and so loads its
        /// addresses before any command-line module is added.
        /// </summary>
        public FormMain()
        {
            this.InitializeComponent();

            // These strings must match an item in the designer's lists exactly for a selection to
            // be made. Generation reads SelectedItem of these combos.
            this.cmbMainFamily.SelectedItem = "General";

            this.confClassComboBox.SelectedItem = "Conformance Class C (IRT)";
            this.phyMediumComboBox.SelectedItem = "Copper";

            this.allNic = NetworkInterface.GetAllNetworkInterfaces();

            // The message loop has not started yet, so Application.Exit would not end the program
            // here; the process ends right after the message.
            if (!this.PopulateNwAdaptersComboBox())
            {
                MessageBox.Show(this, Properties.Localization.NetworkAdapterError, Properties.Localization.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Environment.Exit(0);
            }

            // Element 0 is the program path, so args[1] is the first argument the user typed.
            var args = Environment.GetCommandLineArgs();
            var ipAddressFromCommandLine = string.Empty;

            // A valid IPv4 address as the first argument skips scanning: it is listed as a module
            // with mask 0.0.0.0, which the subnet check accepts, and IDs 0, and generation is
            // enabled straight away.
            if (args.Length > 1)
            {
                if (!string.IsNullOrEmpty(args[1]))
                {
                    if (IPAddress.TryParse(args[1], out IPAddress ipAddress) && ipAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddressFromCommandLine = args[1];
                        this.modulesListBox.Items.Add(new ModuleInfo(ipAddressFromCommandLine, ipAddressFromCommandLine, IPZero, 0, 0));
                        this.modulesListBox.SelectedIndex = 0;
                        this.genGSDbutton.Enabled = true;
                    }
                }
            }
        }

        #endregion

        #region EventProcessing

        /// <summary>
        /// This works together with the designer settings for the box, MaxLength 4 and
        /// upper-casing, so the box holds up to four hex digits. The "0x" label in front means the
        /// user never types a prefix, which HexNumber parsing would reject. Setting Text inside the
        /// handler raises TextChanged again, and the repeated call sees the shortened text.
        /// </summary>
        private void VendorIDtextBox_TextChanged(object sender, EventArgs e)
        {
            String inputString = this.vendorIDtextBox.Text;
            int tempInt;

            // Hex-only input is kept by removing the last character whenever the text stops
            // parsing, so it assumes the bad character was typed at the end. An empty box is
            // allowed through.
            if (!int.TryParse(inputString, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out tempInt) && inputString != String.Empty)
            {
                this.vendorIDtextBox.Text = inputString.Remove(inputString.Length - 1, 1);
                // Puts the caret back at the end, because replacing Text moves it to the start.
                this.vendorIDtextBox.SelectionStart = this.vendorIDtextBox.Text.Length;
            }
        }

        /// <summary>
        /// An async void event handler: everything after the await runs back on the UI thread, so
        /// the list and status strip can be updated directly.
        /// </summary>
        private async void ScanButton_Click(object sender, EventArgs e)
        {
            // Earlier results are dropped before the scan, so a failed scan leaves the list empty.
            this.modulesListBox.Items.Clear();
            this.scanButton.Enabled = false;

            Tuple<string, string> returnValue;
            try
            {
                // The progress window is shown modeless with this form as owner, so it stays on
                // top while the await returns control to the message loop.
                Form searchForm = new Searching(Properties.Localization.StatusSearchingModule);
                // The form is disabled during the scan so the user cannot start a second scan or
                // generation at the same time.
                this.Enabled = false;
                searchForm.Show(this);
                List<ModuleInfo> discovered_modules = null;
                // discovered_modules is assigned inside the lambda through an out parameter; it is
                // read only after the await, once the task has finished.
                returnValue = await Task.Run(() => { return this.DiscoverModules(out discovered_modules); });
                searchForm.Close();

                // A non-null result means the bind failed or no reply arrived. Generation is
                // disabled because there is no module to select.
                if (returnValue != null)
                {
                    MessageBox.Show(this, returnValue.Item1, Properties.Localization.InfoCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.genGSDbutton.Enabled = false;
                    this.statusStrip1.Items.Clear();
                    this.statusStrip1.Items.Add(returnValue.Item2);
                }
                else
                {
                    // discovered_modules is assigned before any path that returns null, so it is
                    // never null in this branch.
                    this.modulesListBox.Items.AddRange(discovered_modules.ToArray());
                    if (this.modulesListBox.Items.Count > 0)
                    {
                        // Preselecting the first module gives Generate the selection it reads from
                        // modulesListBox.
                        this.modulesListBox.SelectedIndex = 0;
                        this.genGSDbutton.Enabled = true;
                    }

                    this.statusStrip1.Items.Clear();
                    this.statusStrip1.Items.Add(Properties.Localization.StatusModuleFound);
                }
            }
            finally
            {
                this.Enabled = true;
                this.scanButton.Enabled = true;
                // Brings this form back to the front after the progress window closes.
                this.Activate();
            }
        }

        /// <summary>
        /// This runs on a worker thread. It returns null on success, with the results in
        /// discoveredModules, or a (message, status text) pair when nothing was found. Exceptions
        /// during parsing are shown to the user, and null is still returned with whatever was
        /// collected up to that point.
        /// </summary>
        private Tuple<string, string> DiscoverModules(out List<ModuleInfo> discoveredModules)
        {
            // A new request frame is built for each scan. Only the fields set below are filled in.
            ShicpMsg Hicp_Frame = new ShicpMsg();

            // This needs myNic, so an adapter must have been selected before scanning.
            var localMacAddress = this.myNic.GetPhysicalAddress();

            // The destination MAC is all 0xff, so every module on the segment is addressed.
            Hicp_Frame.Header = 0xabc1; // PROFINET HICP

            Hicp_Frame.MacIdDst[0] = Hicp_Frame.MacIdDst[1] = Hicp_Frame.MacIdDst[2] = Hicp_Frame.MacIdDst[3] = Hicp_Frame.MacIdDst[4] = Hicp_Frame.MacIdDst[5] = 0xff;
            Hicp_Frame.MacIdSrc = localMacAddress.GetAddressBytes();
            Hicp_Frame.Flags = 0x00;    // SubTLV-block not used
            Hicp_Frame.MsgType = 0x00;   // 0 = request
            Hicp_Frame.Length = 0x00;
            discoveredModules = new List<ModuleInfo>();

            // The using block disposes the socket on every exit, including the early returns
            // below.
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // Without EnableBroadcast, sending to the broadcast address fails with a
                // SocketException.
                socket.EnableBroadcast = true;
                // ReuseAddress lets the socket bind to the query port even when another program on
                // this host already holds it.
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                EndPoint destinationEndPoint = new IPEndPoint(IPAddress.Broadcast, HicpPortNumber);
                IPEndPoint localEndPoint = new IPEndPoint(this.myIP, HicpPortNumber);

                try
                {
                    // The bind uses the adapter's own address, so the broadcast goes out on the
                    // chosen adapter; if the bind fails, for example because no IPv4 address was
                    // found, it is reported as "no module found".
                    socket.Bind(localEndPoint);
                }
                catch (Exception)
                {
                    return Tuple.Create(Properties.Localization.NoModuleFound, Properties.Localization.StatusNoModuleFound);
                }

                // ReceiveFrom overwrites this endpoint with each sender's address. Its starting
                // value does not filter which replies are accepted.
                EndPoint remoteEndPoint = new IPEndPoint(this.myIP, HicpPortNumber);

                try
                {
                    // A send error goes to the catch below, like a receive error.
                    socket.SendTo(Hicp_Frame.ToArray(), destinationEndPoint);
                    byte[] data = null;
                    var receivedAnswers = new List<byte[]>();
                    int received = 0;
                    // The timeout is set before the first receive, so every ReceiveFrom in the
                    // loop is bounded by it.
                    socket.ReceiveTimeout = SocketTimeoutInMs;

                    //Listen for host io responses
                    var end = DateTime.Now.AddMilliseconds(10000);
                    while (DateTime.Now < end)
                    {
                        try
                        {
                            data = new byte[2000];
                            received = socket.ReceiveFrom(data, ref remoteEndPoint);

                            // Each reply gets a fresh buffer so the stored answers never share
                            // memory.
                            if (received > 21)
                            {
                                receivedAnswers.Add(data);
                            }
                        }
                        catch (SocketException ex)
                        {
                            // A timeout is the normal way to end the listen window; any other
                            // socket error is passed on to the outer catch.
                            if (ex.SocketErrorCode == SocketError.TimedOut)
                            {
                                break;
                            }

                            throw ex;
                        }
                    }

                    if (receivedAnswers.Count == 0)
                    {
                        return Tuple.Create(Properties.Localization.NoModuleFound, Properties.Localization.StatusNoModuleFound);
                    }

                    string stationName;
                    string ipAddress;
                    string subnetMask;
                    int vendorId;
                    int deviceId;
                    int index;

                    // Each stored reply adds exactly one module, even when none of its entries are
                    // recognised. Such a module has an empty address, name and mask, and both IDs
                    // are 0.
                    foreach (var response in receivedAnswers)
                    {
                        ipAddress = string.Empty;
                        subnetMask = string.Empty;
                        stationName = string.Empty;
                        vendorId = 0;
                        deviceId = 0;
                        // Module entries start at offset 21, right after the fixed-size reply
                        // header; replies of 21 bytes or fewer are dropped when received because
                        // they carry no entries.
                        index = 21;
                        // Every buffer is 2000 bytes whatever was received, so parsing runs to the
                        // end of the buffer, and zero padding after the last entry reads as type
                        // 0x00 and stops the loop in the final branch.
                        received = response.Length;

                        subnetMask = string.Empty;

                        // Each entry is a one-byte type code followed by a one-byte length, then
                        // that many payload bytes; the index always advances by length + 2, so an
                        // unknown length desynchronises every later entry in this response.
                        while (index < received)
                        {
                            var dataType = response[index];

                            if (dataType == 0x01)
                            {
                                // If the length byte is below 4, char_message is too short for the
                                // reads of characters 2 and 3 below. Those reads then throw and
                                // end the scan, just as a non-digit does.
                                char[] char_message = new char[response[index + 1]];
                                ASCIIEncoding ascii = new ASCIIEncoding();
                                ascii.GetChars(response, index + 2, response[index + 1], char_message, 0);
                                // Only single characters of the payload are used: character 0
                                // becomes vendorId and characters 2 and 3 together become
                                // deviceId. For a payload "1x23…" that gives vendorId 1 and
                                // deviceId 23. A non-digit in those positions throws and ends the
                                // whole scan through the outer catch.
                                vendorId = Convert.ToInt32(char_message[0].ToString());
                                deviceId = Convert.ToInt32(char_message[2].ToString() + char_message[3].ToString());

                                index += response[index + 1] + 2;
                            }
                            else if (dataType == 0x02)
                            {
                                char[] char_message = new char[response[index + 1]];
                                ASCIIEncoding ascii = new ASCIIEncoding();
                                ascii.GetChars(response, index + 2, response[index + 1], char_message, 0);
                                // The whole payload becomes the name, including any non-text bytes
                                // inside it. ASCIIEncoding turns bytes above 0x7F into '?'.
                                stationName = new string(char_message);
                                index += response[index + 1] + 2;
                            }
                            else if (dataType == 0x03)
                            {
                                // Type 0x03, like 0x0c, 0x0b and 0x0a below, is only stepped over
                                // by its length. Its payload is never read.
                                index += response[index + 1] + 2;
                            }
                            else if (dataType == 0x0c)
                            {
                                index += response[index + 1] + 2;
                            }
                            else if (dataType == 0x0b)
                            {
                                index += response[index + 1] + 2;
                            }
                            else if (dataType == 0x0a)
                            {
                                index += response[index + 1] + 2;
                            }
                            else if (dataType == 0x04)
                            {
                                ipAddress = response[index + 5].ToString() + "." + response[index + 4].ToString() + "." + response[index + 3].ToString() + "." + response[index + 2].ToString();
                                index += response[index + 1] + 2;
                                // The address is appended to the name already read, so a type 0x02
                                // entry must come before type 0x04 for the name to read "name
                                // (address)"; if the order is reversed, the later 0x02 entry
                                // replaces the whole string.
                                stationName = stationName + " (" + ipAddress + ")";
                            }
                            else if (dataType == 0x05)
                            {
                                subnetMask = response[index + 5].ToString() + "." + response[index + 4].ToString() + "." + response[index + 3].ToString() + "." + response[index + 2].ToString();
                                index += response[index + 1] + 2;
                                // Parsing stops after the subnet mask entry, so any entries after
                                // type 0x05 are never read.
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }

                        // If no name entry was read, the list shows the bare IP address instead.
                        if (string.IsNullOrEmpty(stationName))
                        {
                            stationName = ipAddress;
                        }

                        // The arguments are the address, the display name, the mask, the vendor ID
                        // and the device ID, in that order.
                        ModuleInfo discoveredModule = new ModuleInfo(ipAddress, stationName, subnetMask, vendorId, deviceId);
                        discoveredModules.Add(discoveredModule);
                    }
                }
                catch (Exception ex)
                {
                    ex.DisplayToUser(this, Properties.Localization.ExceptionDiscoverModules);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null if the module can be reached from one of the adapter's IPv4 addresses and,
        /// as a side effect, sets myIP to that address. Otherwise it returns a (message, status
        /// text) pair.
        /// </summary>
        private Tuple<string, string> ValidateModule(ModuleInfo module)
        {
            // A module given on the command line carries its typed address, so this check rejects
            // only a module whose address is literally 0.0.0.0.
            if (module.IpAddress == IPZero)
            {
                return Tuple.Create(Properties.Localization.InvalidIp, Properties.Localization.InvalidIPCaption);
            }

            // The addresses are tried in array order, so the first IPv4 address on the module's
            // subnet wins.
            for (int i = 0; i < myIPAddresses.Count(); i++)
            {
                // myIPAddresses has one slot per unicast address, but only the IPv4 slots are
                // filled, so the IPv6 slots remain null.
                if (myIPAddresses[i] != null)
                {
                    if (this.IsAddressOnSubnet(myIPAddresses[i].ToString(), module.IpAddress, module.SubnetMask))
                    {
                        this.myIP = myIPAddresses[i];
                        return null;
                    }
                }
            }

            return Tuple.Create(Properties.Localization.WrongSubnet, Properties.Localization.InvalidIPCaption);
        }

        /// <summary>
        /// Returns true when the two addresses agree on every bit the mask keeps. The second
        /// parameter receives the module's address, not a network address.
        /// </summary>
        private bool IsAddressOnSubnet(string address, string subnet, string mask)
        {
            try
            {
                IPAddress ipaddress = IPAddress.Parse(address);
                IPAddress ipsubnet = IPAddress.Parse(subnet);
                IPAddress ipmask = IPAddress.Parse(mask);
                byte[] ba = ipaddress.GetAddressBytes();
                byte[] bm = ipmask.GetAddressBytes();
                byte[] bs = ipsubnet.GetAddressBytes();

                return (((bs[0] & bm[0]) == (ba[0] & bm[0])) &&
                        ((bs[1] & bm[1]) == (ba[1] & bm[1])) &&
                        ((bs[2] & bm[2]) == (ba[2] & bm[2])) &&
                        ((bs[3] & bm[3]) == (ba[3] & bm[3])));
            }
            catch (Exception)
            {
                // A string that does not parse lands here. This includes the empty mask of a reply
                // without a type 0x05 entry, so such a module never matches any adapter address.
                return false;
            }
        }

        /// <summary>
        /// First tries the extended metadata call and falls back to the plain call only when it
        /// returns no list. errorInfo reflects whichever call ran last, and a null result means no
        /// metadata could be read or the writer refused it.
        /// </summary>
        private XDocument GeneratedGSD(string ipAddress, string vendorID, string deviceID, string mainFamily, string vendName, string productName, string ordNumber, string imageName, bool im5, string conformanceClass, string media, bool asset, out string errorInfo)
        {
            // The call's return value is discarded. Success is judged only by whether a metadata
            // list came back.
            _ = JSonMetaDataRetriever.GetMetaDataEx(ipAddress, out List<JSonMetaDataEx> metaData, out errorInfo);

            if (metaData == null)
            {
                // This call overwrites errorInfo, so any error text from the extended call is lost
                // when the fallback runs.
                _ = JSonMetaDataRetriever.GetMetaData(ipAddress, out metaData, out errorInfo);
            }

            if (metaData != null)
            {
                try
                {
                    return GSDWriter.GenerateDocument(metaData, vendorID, deviceID, mainFamily, vendName, productName, ordNumber, imageName, im5, conformanceClass, media, asset, out errorInfo);
                }
                catch (ArgumentException ex)
                {
                    // The writer refuses an unsupported data type, or a data item of more than 64
                    // bits, by throwing with a message for the user.
                    errorInfo = ex.Message;
                }
            }

            return null;
        }

        /// <summary>
        /// The checks run in a fixed order: module reachability first, which also updates myIP,
        /// then the five required text fields, then the image. The first failure returns, and the
        /// finally block enables the form and the button again.
        /// </summary>
        private async void GenGSDbutton_Click(object sender, EventArgs e)
        {
            // Both the strip's own text and its items are cleared, so no status is left over from
            // a previous action.
            this.statusStrip1.Text = string.Empty;
            this.statusStrip1.Items.Clear();

            this.Enabled = false;
            this.genGSDbutton.Enabled = false;

            try
            {
                Tuple<string, string> validationError = this.ValidateModule(this.modulesListBox.SelectedItem as ModuleInfo);
                if (validationError != null)
                {
                    MessageBox.Show(this, validationError.Item1, Properties.Localization.InfoCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.statusStrip1.Items.Clear();
                    this.statusStrip1.Items.Add(validationError.Item2);
                    return;
                }

                // Each required field is checked in turn and only the first empty one is reported.
                // The message and the caption are both built from that field's caption string.
                if (string.IsNullOrEmpty(this.vendorIDtextBox.Text))
                {
                    MessageBox.Show(string.Format(Properties.Localization.InputMessage, Properties.Localization.VendorIDCaption), string.Format(Properties.Localization.InputEmptyCaption, Properties.Localization.VendorIDCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (string.IsNullOrEmpty(this.deviceIDtextBox.Text))
                {
                    MessageBox.Show(string.Format(Properties.Localization.InputMessage, Properties.Localization.DeviceIDCaption), string.Format(Properties.Localization.InputEmptyCaption, Properties.Localization.DeviceIDCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (string.IsNullOrEmpty(this.vendNameTextBox.Text))
                {
                    MessageBox.Show(string.Format(Properties.Localization.InputMessage, Properties.Localization.VendorNameCaption), string.Format(Properties.Localization.InputEmptyCaption, Properties.Localization.VendorNameCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (string.IsNullOrEmpty(this.prodNameTextBox.Text))
                {
                    MessageBox.Show(string.Format(Properties.Localization.InputMessage, Properties.Localization.ProductNameCaption), string.Format(Properties.Localization.InputEmptyCaption, Properties.Localization.ProductNameCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (string.IsNullOrEmpty(this.orderNoTextBox.Text))
                {
                    MessageBox.Show(string.Format(Properties.Localization.InputMessage, Properties.Localization.OrderNumberCaption), string.Format(Properties.Localization.InputEmptyCaption, Properties.Localization.OrderNumberCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The box holds either a full path chosen by Browse or a name typed by hand, and
                // the two cases are validated differently.
                if (!string.IsNullOrEmpty(this.imageNameTextBox.Text))
                {
                    string imageName = string.Empty;

                    // A name that is not an existing file is accepted as a plain image name, as
                    // long as it has a usable file name part; only existing files are checked as
                    // 70×40 BMP.
                    if (!File.Exists(this.imageNameTextBox.Text))
                    {
                        try
                        {
                            // The catch handles names the path API rejects. A name that ends in a
                            // separator, such as "pics\", has an empty file name part and is
                            // turned away below instead.
                            imageName = Path.GetFileNameWithoutExtension(this.imageNameTextBox.Text);
                        }
                        catch (ArgumentException)
                        {
                            MessageBox.Show(string.Format(Properties.Localization.ImageNameCorruptChars, this.imageNameTextBox.Text), Properties.Localization.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        if (string.IsNullOrEmpty(imageName))
                        {
                            MessageBox.Show(string.Format(Properties.Localization.ImageNameCorrupt, this.imageNameTextBox.Text), Properties.Localization.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    else
                    {
                        // ValidateImage shows its own message for every failure, so only a return
                        // is needed here.
                        if (!this.ValidateImage(this.imageNameTextBox.Text))
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // With no image the user must confirm. Cancel stops before any work is done.
                    if (MessageBox.Show(Properties.Localization.ImageFileEmpty, Properties.Localization.InfoCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
                    { 
                        return;
                    }
                }

                Form progressForm = new Searching(Properties.Localization.StatusCreatesGSDFile);
                XDocument gsd = null;
                progressForm.Show(this);
                // Combo selections, text boxes, check boxes and the module address are read here on
                // the UI thread, because the worker thread must not touch controls.
                var mainFamily = this.cmbMainFamily.SelectedItem.ToString();
                var conformanceClass = this.confClassComboBox.SelectedItem.ToString();
                var media = this.phyMediumComboBox.SelectedItem.ToString();
                var ipAddress = (this.modulesListBox.SelectedItem as ModuleInfo).IpAddress;
                var vendorId = this.vendorIDtextBox.Text;
                var deviceId = this.deviceIDtextBox.Text;
                var vendName = this.vendNameTextBox.Text;
                var productName = this.prodNameTextBox.Text;
                var ordNumber = this.orderNoTextBox.Text;
                // Only the bare name is passed on. "C:\img\GSDML-1A2B-0001-Pump.bmp" becomes
                // "GSDML-1A2B-0001-Pump", and an empty box gives an empty string.
                var graphicName = Path.GetFileNameWithoutExtension(this.imageNameTextBox.Text);
                var im5 = this.im5checkBox.Checked;
                var asset = this.assetCheckBox.Checked;
                // errorInfo is written from the worker thread through the out parameter.
                await Task.Run(() => (gsd = this.GeneratedGSD(
                ipAddress,
                vendorId,
                deviceId,
                mainFamily,
                vendName,
                productName,
                ordNumber,
                graphicName,
                im5,
                conformanceClass,
                media,
                asset,
                out this.errorInfo)));

                // The progress window is closed only after the worker has finished.
                progressForm.Close();

                // A document can come back together with error text; in that case the text is
                // shown as a warning and saving continues.
                if (gsd != null)
                {
                    if (!string.IsNullOrEmpty(this.errorInfo))
                    {
                        MessageBox.Show(this.errorInfo, Properties.Localization.WarningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    Stream myStream;
                    // FilterIndex counts from 1, so the second entry of SaveFileFilter is
                    // preselected. RestoreDirectory puts the process's current directory back
                    // after the dialog closes.
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog
                    {
                        Filter = Properties.Localization.SaveFileFilter,
                        FilterIndex = 2,
                        RestoreDirectory = true,
                        FileName = string.Format(XmlFileNameFormat, GsdmlPrefix, Properties.Settings.Default.GSDMLVersion, this.vendNameTextBox.Text, this.prodNameTextBox.Text, DateTime.Now)
                    };

                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // OpenFile creates the chosen file or truncates an existing one. The using
                        // block closes it before the image copy below.
                        if ((myStream = saveFileDialog1.OpenFile()) != null)
                        {
                            using (myStream)
                            {
                                gsd.Save(myStream);
                            }

                            if (!string.IsNullOrEmpty(this.imageNameTextBox.Text))
                            {
                                var savedImage = string.Empty;

                                try
                                {
                                    // The copy target is the folder of the saved XML combined with
                                    // the image's own file name.
                                    savedImage = Path.Combine(Path.GetDirectoryName(saveFileDialog1.FileName), Path.GetFileName(this.imageNameTextBox.Text));

                                    // The image is copied next to the saved XML only when it is a
                                    // different path and exists; an existing file with the same
                                    // name is overwritten.
                                    if (!string.Equals(this.imageNameTextBox.Text, savedImage, StringComparison.InvariantCultureIgnoreCase) && File.Exists(this.imageNameTextBox.Text))
                                    {
                                        File.Copy(this.imageNameTextBox.Text, savedImage, true);
                                        MessageBox.Show(string.Format(Properties.Localization.ImageCopyInformation, this.imageNameTextBox.Text, savedImage), Properties.Localization.InfoCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }
                                catch (Exception)
                                {
                                    // A failed copy only shows a message. The XML file has already
                                    // been written at this point.
                                    MessageBox.Show(string.Format(Properties.Localization.ImageCopyError, this.imageNameTextBox.Text, savedImage), Properties.Localization.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }

                            this.statusStrip1.Items.Clear();
                            this.statusStrip1.Items.Add(Properties.Localization.StatusGSDCreated);
                        }
                    }
                }
                //Error occurred
                else
                {
                    // A null document means the metadata could not be read or the writer refused
                    // it. errorInfo holds the text from whichever call ran last.
                    this.statusStrip1.Items.Clear();
                    this.statusStrip1.Items.Add(Properties.Localization.StatusGSDNotCreated);
                    MessageBox.Show(this.errorInfo, Properties.Localization.NoGSDFile, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                // The button is enabled again on every exit, including validation failures.
                this.Enabled = true;
                this.genGSDbutton.Enabled = true;
            }
        }

        /// <summary>
        /// Returns true only for a file that decodes as a 70×40 BMP. It shows its own message for
        /// every rejection, so callers need only check the result.
        /// </summary>
        private bool ValidateImage(string filePath)
        {
            try
            {
                // The Bitmap is disposed on the way out, so the file is not left locked.
                using (Bitmap image = new Bitmap(filePath))
                {
                    // BMP is required and checked through the decoded RawFormat, not through the
                    // file extension.
                    if (!ImageFormat.Bmp.Equals(image.RawFormat))
                    {
                        MessageBox.Show(string.Format(Properties.Localization.ImageNotImage, filePath), Properties.Localization.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    // Both dimensions must match: an 80×40 bitmap is rejected even though its
                    // height is right.
                    if (image.Width != ImageWidth || image.Height != ImageHeight)
                    {
                        MessageBox.Show(string.Format(Properties.Localization.ImageWrongSize, filePath, ImageWidth.ToString(), ImageHeight.ToString()), Properties.Localization.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            catch (ArgumentException)
            {
                // The Bitmap constructor reports a file it cannot decode with ArgumentException,
                // so such a file gets the same "not an image" message as a file in another format.
                MessageBox.Show(string.Format(Properties.Localization.ImageNotImage, filePath), Properties.Localization.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a file that cannot be opened, is shown through the
                // generic error display.
                ex.DisplayToUser(this);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fires on user selection and also when PopulateNwAdaptersComboBox sets SelectedIndex. It
        /// loads the chosen adapter's addresses into the shared fields used by scanning and
        /// validation.
        /// </summary>
        private void NwAdaptersComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;

            var selectedIntf = comboBox.SelectedItem.ToString();

            int i;
            int j = 0;
            try
            {
                // Modules found through the previous adapter are dropped, because they may not be
                // reachable through the new one.
                this.modulesListBox.Items.Clear();

                foreach (var nic in this.allNic)
                {
                    // The combo holds only names, so the adapter is found again by name in allNic.
                    if (nic.Name == selectedIntf)
                    {
                        this.myNic = nic;
                        var unicastIPAddresses = this.myNic.GetIPProperties().UnicastAddresses;
                        // The array is sized to all unicast addresses, but IPv4 ones are packed at
                        // the front from j onward; myIP ends up as the last IPv4 address found.
                        myIPAddresses = new IPAddress[unicastIPAddresses.Count];

                        for (i = 0; i < unicastIPAddresses.Count; i++)
                        {
                            if (unicastIPAddresses[i].Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                myIPAddresses[j++] = unicastIPAddresses[i].Address;
                                myIP = unicastIPAddresses[i].Address;
                            }
                        }

                        // The list was cleared just above, so this always takes the first branch
                        // and only enables Scan.
                        if (this.modulesListBox.SelectedItems.Count == 0)
                        {
                            this.scanButton.Enabled = true;
                        }
                        else
                        {
                            this.genGSDbutton.Enabled = true;
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            { 
                // Any exception while reading the adapter's addresses disables Scan and shows the
                // IPv6 message.
                this.scanButton.Enabled = false;
                MessageBox.Show(Properties.Localization.Ipv6Message, Properties.Localization.Ipv6Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closes all forms and ends the message loop.
            Application.Exit();
        }

        private void AboutToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            new SimpleTorrelioAboutDialog(null).ShowDialog(this);
        }

        /// <summary>
        /// Works the same way as the vendor ID filter: the box keeps only text that parses as hex,
        /// up to its four-character MaxLength.
        /// </summary>
        private void DeviceIDtextBox_TextChanged(object sender, EventArgs e)
        {
            String inputString = this.deviceIDtextBox.Text;
            int tempInt;

            if (!int.TryParse(inputString, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out tempInt) && inputString != String.Empty)
            {
                this.deviceIDtextBox.Text = inputString.Remove(inputString.Length - 1, 1);
                this.deviceIDtextBox.SelectionStart = this.deviceIDtextBox.Text.Length;
            }
        }

        /// <summary>
        /// CheckFileExists limits the dialog to existing files. The path it returns is checked
        /// later as a 70×40 BMP when Generate runs.
        /// </summary>
        private void ButtonSelectImage_Click(object sender, EventArgs e)
        {
            var openDialog = new OpenFileDialog()
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonPictures),
                Filter = Properties.Localization.ImageFileFilter,
                Title = Properties.Localization.SelectImageTitle,
                CheckFileExists = true
            };

            if (!string.IsNullOrEmpty(this.vendorIDtextBox.Text) && !string.IsNullOrEmpty(this.deviceIDtextBox.Text) && !string.IsNullOrEmpty(this.prodNameTextBox.Text))
            {
                // Suggests a default image name built from the vendor ID, device ID and product
                // name when all three have been entered.
                openDialog.FileName = string.Format(ImageNameFormatWithExtension, GsdmlPrefix, this.vendorIDtextBox.Text, this.deviceIDtextBox.Text, this.prodNameTextBox.Text);
            }

            if (System.Windows.Forms.DialogResult.OK == openDialog.ShowDialog(this))
            {
                // The full path is stored. MaxLength 64 limits only typing, so a longer path set
                // here is kept whole.
                this.imageNameTextBox.Text = openDialog.FileName;
            }
        }

        private void ButtonClearImage_Click(object sender, EventArgs e)
        {
            // With the box empty, Generate later asks the user to confirm creating the document
            // without an image.
            this.imageNameTextBox.Text = string.Empty;
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // Generate stays disabled until a new scan lists a module. When an adapter is found,
            // selecting it also clears the module list through SelectedIndexChanged.
            this.genGSDbutton.Enabled = false;
            if (!this.PopulateNwAdaptersComboBox())
            {
                MessageBox.Show(this, Properties.Localization.NetworkAdapterError, Properties.Localization.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private bool PopulateNwAdaptersComboBox()
        {
            // The interfaces are read again so adapters that came up since the last call appear,
            // and so allNic matches the names added below.
            this.allNic = NetworkInterface.GetAllNetworkInterfaces();
            this.nwAdaptersComboBox.Items.Clear();

            // The byte counter would wrap around if there were more than 255 adapters.
            for (byte index = 0; index < this.allNic.Length; index++)
            {
                // Only Ethernet adapters that are up are listed; setting SelectedIndex then fires
                // SelectedIndexChanged, which loads that adapter's addresses.
                if (allNic[index].OperationalStatus == OperationalStatus.Up && allNic[index].NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    // Only the name is stored. The selection handler looks the interface up again
                    // by this name.
                    this.nwAdaptersComboBox.Items.Add(allNic[index].Name);
                }
            }

            // Selecting index 0 moves from -1 after Clear, so SelectedIndexChanged fires and loads
            // the first adapter.
            if (this.nwAdaptersComboBox.Items.Count > 0)
            {
                this.nwAdaptersComboBox.SelectedIndex = 0;
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Form Designer Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the ErrorProvider, which is created with this container, so
            // disposing the container releases it as well.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button scanButton;
        /// <summary>
        /// Holds ModuleInfo objects. The designer sets DisplayMember to Description and ValueMember
        /// to IpAddress, and the handlers cast SelectedItem back to ModuleInfo.
        /// </summary>
        private System.Windows.Forms.ListBox modulesListBox;
        private System.Windows.Forms.Button genGSDbutton;
        /// <summary>
        /// A drop-down list of adapter names as strings, filled only by PopulateNwAdaptersComboBox.
        /// </summary>
        private System.Windows.Forms.ComboBox nwAdaptersComboBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBoxSelectModule;
        private System.Windows.Forms.GroupBox groupBoxModuleIdentity;
        /// <summary>
        /// A fixed drop-down list. Its selected text is passed unchanged to the document
        /// generation.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbMainFamily;
        private System.Windows.Forms.TextBox vendNameTextBox;
        private System.Windows.Forms.Label label4;    // Label for Name
        private System.Windows.Forms.Label label3;    // Label for Main Family
        /// <summary>
        /// Upper-cased and limited to four characters. Together with its TextChanged filter it
        /// holds up to four hex digits.
        /// </summary>
        private System.Windows.Forms.TextBox deviceIDtextBox;
        private System.Windows.Forms.Label label2;    // Label for Device ID
        /// <summary>
        /// Same limits as the device ID box. Shortcuts are also disabled, so the context menu and
        /// key shortcuts such as paste are not available.
        /// </summary>
        private System.Windows.Forms.TextBox vendorIDtextBox;
        private System.Windows.Forms.Label label1;    // Label for Vendor ID
        private System.Windows.Forms.GroupBox groupBoxCreateGsd;
        private System.Windows.Forms.TextBox prodNameTextBox;
        private System.Windows.Forms.Label label5;    // Label for Product Name
        private System.Windows.Forms.TextBox orderNoTextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.MenuStrip menuStrip2;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// The handlers clear this strip and add a plain string, which creates a new item in place
        /// of the two designer labels.
        /// </summary>
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        /// <summary>
        /// Used as a permanent hint icon: the designer attaches fixed help text to several fields
        /// and sets NeverBlink, so the icons show from start-up.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.GroupBox functionalityGroupBox;
        private System.Windows.Forms.Label label10;
        /// <summary>
        /// Holds two fixed class strings. The selected text is passed to generation as it stands.
        /// </summary>
        private System.Windows.Forms.ComboBox confClassComboBox;
        private System.Windows.Forms.ComboBox phyMediumComboBox;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// Checked by default. Its state is read on the UI thread just before generation.
        /// </summary>
        private System.Windows.Forms.CheckBox im5checkBox;
        private System.Windows.Forms.CheckBox assetCheckBox;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.GroupBox groupBoxImageName;
        private System.Windows.Forms.Button buttonClearImage;
        private System.Windows.Forms.Button buttonSelectImage;
        /// <summary>
        /// A multiline box with single-line height. It holds either a full image path or a plain
        /// image name.
        /// </summary>
        private System.Windows.Forms.TextBox imageNameTextBox;
        private System.Windows.Forms.Button buttonRefresh;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.scanButton = new System.Windows.Forms.Button();
            this.modulesListBox = new System.Windows.Forms.ListBox();
            this.genGSDbutton = new System.Windows.Forms.Button();
            this.nwAdaptersComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.groupBoxSelectModule = new System.Windows.Forms.GroupBox();
            this.groupBoxModuleIdentity = new System.Windows.Forms.GroupBox();
            this.groupBoxImageName = new System.Windows.Forms.GroupBox();
            this.buttonClearImage = new System.Windows.Forms.Button();
            this.buttonSelectImage = new System.Windows.Forms.Button();
            this.imageNameTextBox = new System.Windows.Forms.TextBox();
            this.deviceIDtextBox = new System.Windows.Forms.TextBox();
            this.vendorIDtextBox = new System.Windows.Forms.TextBox();
            this.orderNoTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.prodNameTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbMainFamily = new System.Windows.Forms.ComboBox();
            this.vendNameTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBoxCreateGsd = new System.Windows.Forms.GroupBox();
            this.menuStrip2 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.assetCheckBox = new System.Windows.Forms.CheckBox();
            this.im5checkBox = new System.Windows.Forms.CheckBox();
            this.functionalityGroupBox = new System.Windows.Forms.GroupBox();
            this.phyMediumComboBox = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.confClassComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.groupBoxSelectModule.SuspendLayout();
            this.groupBoxModuleIdentity.SuspendLayout();
            this.groupBoxImageName.SuspendLayout();
            this.groupBoxCreateGsd.SuspendLayout();
            this.menuStrip2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.functionalityGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // scanButton
            // 
            this.scanButton.Enabled = false;
            this.scanButton.Location = new System.Drawing.Point(7, 24);
            this.scanButton.Margin = new System.Windows.Forms.Padding(2);
            this.scanButton.Name = "scanButton";
            this.scanButton.Size = new System.Drawing.Size(116, 27);
            this.scanButton.TabIndex = 5;
            this.scanButton.Text = "&Scan";
            this.scanButton.UseVisualStyleBackColor = true;
            this.scanButton.Click += new System.EventHandler(this.ScanButton_Click);
            // 
            // modulesListBox
            // 
            this.modulesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.modulesListBox.DisplayMember = "Description";
            this.modulesListBox.FormattingEnabled = true;
            this.modulesListBox.Location = new System.Drawing.Point(133, 24);
            this.modulesListBox.Margin = new System.Windows.Forms.Padding(2);
            this.modulesListBox.Name = "modulesListBox";
            this.modulesListBox.Size = new System.Drawing.Size(392, 108);
            this.modulesListBox.TabIndex = 6;
            this.modulesListBox.ValueMember = "IpAddress";
            // 
            // genGSDbutton
            // 
            this.genGSDbutton.Enabled = false;
            this.genGSDbutton.Location = new System.Drawing.Point(6, 28);
            this.genGSDbutton.Margin = new System.Windows.Forms.Padding(2);
            this.genGSDbutton.Name = "genGSDbutton";
            this.genGSDbutton.Size = new System.Drawing.Size(526, 27);
            this.genGSDbutton.TabIndex = 21;
            this.genGSDbutton.Text = "G&enerate GSD";
            this.genGSDbutton.UseVisualStyleBackColor = true;
            this.genGSDbutton.Click += new System.EventHandler(this.GenGSDbutton_Click);
            // 
            // nwAdaptersComboBox
            // 
            this.nwAdaptersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.nwAdaptersComboBox.FormattingEnabled = true;
            this.nwAdaptersComboBox.Location = new System.Drawing.Point(8, 28);
            this.nwAdaptersComboBox.Margin = new System.Windows.Forms.Padding(2);
            this.nwAdaptersComboBox.Name = "nwAdaptersComboBox";
            this.nwAdaptersComboBox.Size = new System.Drawing.Size(436, 21);
            this.nwAdaptersComboBox.TabIndex = 2;
            this.nwAdaptersComboBox.SelectedIndexChanged += new System.EventHandler(this.NwAdaptersComboBox_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonRefresh);
            this.groupBox1.Controls.Add(this.nwAdaptersComboBox);
            this.groupBox1.Location = new System.Drawing.Point(11, 35);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(538, 58);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "&Network Adapters";
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Location = new System.Drawing.Point(450, 26);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 23);
            this.buttonRefresh.TabIndex = 3;
            this.buttonRefresh.Text = "&Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // groupBoxSelectModule
            // 
            this.groupBoxSelectModule.Controls.Add(this.scanButton);
            this.groupBoxSelectModule.Controls.Add(this.modulesListBox);
            this.groupBoxSelectModule.Location = new System.Drawing.Point(11, 97);
            this.groupBoxSelectModule.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxSelectModule.Name = "groupBoxSelectModule";
            this.groupBoxSelectModule.Padding = new System.Windows.Forms.Padding(2);
            this.groupBoxSelectModule.Size = new System.Drawing.Size(538, 145);
            this.groupBoxSelectModule.TabIndex = 4;
            this.groupBoxSelectModule.TabStop = false;
            this.groupBoxSelectModule.Text = "Select module";
            // 
            // groupBoxModuleIdentity
            // 
            this.groupBoxModuleIdentity.Controls.Add(this.groupBoxImageName);
            this.groupBoxModuleIdentity.Controls.Add(this.deviceIDtextBox);
            this.groupBoxModuleIdentity.Controls.Add(this.vendorIDtextBox);
            this.groupBoxModuleIdentity.Controls.Add(this.orderNoTextBox);
            this.groupBoxModuleIdentity.Controls.Add(this.label6);
            this.groupBoxModuleIdentity.Controls.Add(this.prodNameTextBox);
            this.groupBoxModuleIdentity.Controls.Add(this.label5);
            this.groupBoxModuleIdentity.Controls.Add(this.cmbMainFamily);
            this.groupBoxModuleIdentity.Controls.Add(this.vendNameTextBox);
            this.groupBoxModuleIdentity.Controls.Add(this.label4);
            this.groupBoxModuleIdentity.Controls.Add(this.label3);
            this.groupBoxModuleIdentity.Controls.Add(this.label2);
            this.groupBoxModuleIdentity.Controls.Add(this.label1);
            this.groupBoxModuleIdentity.Controls.Add(this.label9);
            this.groupBoxModuleIdentity.Controls.Add(this.label8);
            this.groupBoxModuleIdentity.Location = new System.Drawing.Point(11, 246);
            this.groupBoxModuleIdentity.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxModuleIdentity.Name = "groupBoxModuleIdentity";
            this.groupBoxModuleIdentity.Padding = new System.Windows.Forms.Padding(2);
            this.groupBoxModuleIdentity.Size = new System.Drawing.Size(538, 227);
            this.groupBoxModuleIdentity.TabIndex = 7;
            this.groupBoxModuleIdentity.TabStop = false;
            this.groupBoxModuleIdentity.Text = "&Module identification";
            // 
            // groupBoxImageName
            // 
            this.groupBoxImageName.Controls.Add(this.buttonClearImage);
            this.groupBoxImageName.Controls.Add(this.buttonSelectImage);
            this.groupBoxImageName.Controls.Add(this.imageNameTextBox);
            this.groupBoxImageName.Location = new System.Drawing.Point(9, 158);
            this.groupBoxImageName.Name = "groupBoxImageName";
            this.groupBoxImageName.Size = new System.Drawing.Size(524, 49);
            this.groupBoxImageName.TabIndex = 16;
            this.groupBoxImageName.TabStop = false;
            this.groupBoxImageName.Text = "ImageName";
            // 
            // buttonClearImage
            // 
            this.buttonClearImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClearImage.Location = new System.Drawing.Point(441, 16);
            this.buttonClearImage.Name = "buttonClearImage";
            this.buttonClearImage.Size = new System.Drawing.Size(75, 23);
            this.buttonClearImage.TabIndex = 16;
            this.buttonClearImage.Text = "&Clear";
            this.buttonClearImage.UseVisualStyleBackColor = true;
            this.buttonClearImage.Click += new System.EventHandler(this.ButtonClearImage_Click);
            // 
            // buttonSelectImage
            // 
            this.buttonSelectImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectImage.Location = new System.Drawing.Point(360, 16);
            this.buttonSelectImage.Name = "buttonSelectImage";
            this.buttonSelectImage.Size = new System.Drawing.Size(75, 23);
            this.buttonSelectImage.TabIndex = 15;
            this.buttonSelectImage.Text = "&Browse...";
            this.buttonSelectImage.UseVisualStyleBackColor = true;
            this.buttonSelectImage.Click += new System.EventHandler(this.ButtonSelectImage_Click);
            // 
            // imageNameTextBox
            // 
            this.imageNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.errorProvider1.SetError(this.imageNameTextBox, "Name of the bitmap image of your device which will be visible in STEP7 and TIAPor" +
        "tal. The bitmap shall be 70 x 40 pixels.");
            this.imageNameTextBox.Location = new System.Drawing.Point(7, 18);
            this.imageNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.imageNameTextBox.MaxLength = 64;
            this.imageNameTextBox.Multiline = true;
            this.imageNameTextBox.Name = "imageNameTextBox";
            this.imageNameTextBox.Size = new System.Drawing.Size(334, 19);
            this.imageNameTextBox.TabIndex = 14;
            // 
            // deviceIDtextBox
            // 
            this.deviceIDtextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.errorProvider1.SetError(this.deviceIDtextBox, "The DeviceID shall be defined by the manufacturer specifically for the device. Sh" +
        "all be the same as attribute 1 of the PROFINET IO Host Object");
            this.deviceIDtextBox.Location = new System.Drawing.Point(23, 84);
            this.deviceIDtextBox.Margin = new System.Windows.Forms.Padding(2);
            this.deviceIDtextBox.MaxLength = 4;
            this.deviceIDtextBox.Name = "deviceIDtextBox";
            this.deviceIDtextBox.Size = new System.Drawing.Size(101, 20);
            this.deviceIDtextBox.TabIndex = 10;
            this.deviceIDtextBox.TextChanged += new System.EventHandler(this.DeviceIDtextBox_TextChanged);
            // 
            // vendorIDtextBox
            // 
            this.vendorIDtextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.errorProvider1.SetError(this.vendorIDtextBox, "This is the VendorID you apply for at PI. To apply, send an email to info@profibu" +
        "s.com. Shall be the same as attribute 2 of the PROFINET IO Host Object");
            this.vendorIDtextBox.Location = new System.Drawing.Point(23, 40);
            this.vendorIDtextBox.Margin = new System.Windows.Forms.Padding(2);
            this.vendorIDtextBox.MaxLength = 4;
            this.vendorIDtextBox.Name = "vendorIDtextBox";
            this.vendorIDtextBox.ShortcutsEnabled = false;
            this.vendorIDtextBox.Size = new System.Drawing.Size(101, 20);
            this.vendorIDtextBox.TabIndex = 8;
            this.vendorIDtextBox.TextChanged += new System.EventHandler(this.VendorIDtextBox_TextChanged);
            // 
            // orderNoTextBox
            // 
            this.errorProvider1.SetError(this.orderNoTextBox, "The order number of your device. Shall be the same as attribute 8 of the PROFINET" +
        " IO Host Object.");
            this.orderNoTextBox.Location = new System.Drawing.Point(279, 128);
            this.orderNoTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.orderNoTextBox.MaxLength = 20;
            this.orderNoTextBox.Name = "orderNoTextBox";
            this.orderNoTextBox.Size = new System.Drawing.Size(233, 20);
            this.orderNoTextBox.TabIndex = 13;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(277, 112);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(70, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "OrderNumber";
            // 
            // prodNameTextBox
            // 
            this.errorProvider1.SetError(this.prodNameTextBox, "The name of your device.");
            this.prodNameTextBox.Location = new System.Drawing.Point(280, 84);
            this.prodNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.prodNameTextBox.MaxLength = 64;
            this.prodNameTextBox.Name = "prodNameTextBox";
            this.prodNameTextBox.Size = new System.Drawing.Size(233, 20);
            this.prodNameTextBox.TabIndex = 11;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(277, 68);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(72, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "ProductName";
            // 
            // cmbMainFamily
            // 
            this.cmbMainFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMainFamily.FormattingEnabled = true;
            this.cmbMainFamily.Items.AddRange(new object[] {
            "General",
            "Drives",
            "Switching Devices",
            "I/O",
            "Valves",
            "Controllers",
            "HMI",
            "Encoders",
            "NC/RC",
            "Gateway",
            "Ident systems",
            "Network Components Sensors"});
            this.cmbMainFamily.Location = new System.Drawing.Point(8, 127);
            this.cmbMainFamily.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMainFamily.Name = "cmbMainFamily";
            this.cmbMainFamily.Size = new System.Drawing.Size(245, 21);
            this.cmbMainFamily.TabIndex = 12;
            // 
            // vendNameTextBox
            // 
            this.errorProvider1.SetError(this.vendNameTextBox, "The name of your company.");
            this.vendNameTextBox.Location = new System.Drawing.Point(280, 40);
            this.vendNameTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.vendNameTextBox.MaxLength = 64;
            this.vendNameTextBox.Name = "vendNameTextBox";
            this.vendNameTextBox.Size = new System.Drawing.Size(233, 20);
            this.vendNameTextBox.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(277, 23);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "VendorName";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 112);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "MainFamily";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 68);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "DeviceID";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 23);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 0;
            this.label1.Tag = "";
            this.label1.Text = "VendorID";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(4, 87);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(18, 13);
            this.label9.TabIndex = 15;
            this.label9.Text = "0x";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(4, 43);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(18, 13);
            this.label8.TabIndex = 14;
            this.label8.Text = "0x";
            // 
            // groupBoxCreateGsd
            // 
            this.groupBoxCreateGsd.Controls.Add(this.genGSDbutton);
            this.groupBoxCreateGsd.Location = new System.Drawing.Point(12, 590);
            this.groupBoxCreateGsd.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxCreateGsd.Name = "groupBoxCreateGsd";
            this.groupBoxCreateGsd.Padding = new System.Windows.Forms.Padding(2);
            this.groupBoxCreateGsd.Size = new System.Drawing.Size(537, 70);
            this.groupBoxCreateGsd.TabIndex = 20;
            this.groupBoxCreateGsd.TabStop = false;
            this.groupBoxCreateGsd.Text = "&Generate GSD";
            // 
            // menuStrip2
            // 
            this.menuStrip2.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip2.Location = new System.Drawing.Point(0, 0);
            this.menuStrip2.Name = "menuStrip2";
            this.menuStrip2.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.menuStrip2.Size = new System.Drawing.Size(560, 24);
            this.menuStrip2.TabIndex = 15;
            this.menuStrip2.Text = "menuStrip2";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.closeToolStripMenuItem.Text = "E&xit";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem1});
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.aboutToolStripMenuItem.Text = "&Help";
            // 
            // aboutToolStripMenuItem1
            // 
            this.aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
            this.aboutToolStripMenuItem1.Size = new System.Drawing.Size(116, 22);
            this.aboutToolStripMenuItem1.Text = "&About...";
            this.aboutToolStripMenuItem1.Click += new System.EventHandler(this.AboutToolStripMenuItem1_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2});
            this.statusStrip1.Location = new System.Drawing.Point(0, 662);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.statusStrip1.Size = new System.Drawing.Size(560, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 16;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(0, 17);
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProvider1.Icon")));
            // 
            // assetCheckBox
            // 
            this.assetCheckBox.AutoSize = true;
            this.errorProvider1.SetError(this.assetCheckBox, "Only enable this if you have implemented the Asset Management Object (0xE5).");
            this.assetCheckBox.Location = new System.Drawing.Point(278, 77);
            this.assetCheckBox.Name = "assetCheckBox";
            this.assetCheckBox.Size = new System.Drawing.Size(167, 17);
            this.assetCheckBox.TabIndex = 19;
            this.assetCheckBox.Text = "&Asset Management supported";
            this.assetCheckBox.UseVisualStyleBackColor = true;
            // 
            // im5checkBox
            // 
            this.im5checkBox.AutoSize = true;
            this.im5checkBox.Checked = true;
            this.im5checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.errorProvider1.SetError(this.im5checkBox, "Only disable this if you have set attribute 27 of the PROFINET IO Object (0xF6) t" +
        "o false.");
            this.im5checkBox.Location = new System.Drawing.Point(5, 77);
            this.im5checkBox.Name = "im5checkBox";
            this.im5checkBox.Size = new System.Drawing.Size(97, 17);
            this.im5checkBox.TabIndex = 18;
            this.im5checkBox.Text = "&IM 5 supported";
            this.im5checkBox.UseVisualStyleBackColor = true;
            // 
            // functionalityGroupBox
            // 
            this.functionalityGroupBox.Controls.Add(this.assetCheckBox);
            this.functionalityGroupBox.Controls.Add(this.im5checkBox);
            this.functionalityGroupBox.Controls.Add(this.phyMediumComboBox);
            this.functionalityGroupBox.Controls.Add(this.label11);
            this.functionalityGroupBox.Controls.Add(this.label10);
            this.functionalityGroupBox.Controls.Add(this.confClassComboBox);
            this.functionalityGroupBox.Location = new System.Drawing.Point(13, 478);
            this.functionalityGroupBox.Name = "functionalityGroupBox";
            this.functionalityGroupBox.Size = new System.Drawing.Size(536, 107);
            this.functionalityGroupBox.TabIndex = 17;
            this.functionalityGroupBox.TabStop = false;
            this.functionalityGroupBox.Text = "&Functionality";
            // 
            // phyMediumComboBox
            // 
            this.phyMediumComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.phyMediumComboBox.FormattingEnabled = true;
            this.phyMediumComboBox.ItemHeight = 13;
            this.phyMediumComboBox.Items.AddRange(new object[] {
            "Copper",
            "Fiber optic"});
            this.phyMediumComboBox.Location = new System.Drawing.Point(277, 39);
            this.phyMediumComboBox.Name = "phyMediumComboBox";
            this.phyMediumComboBox.Size = new System.Drawing.Size(246, 21);
            this.phyMediumComboBox.TabIndex = 17;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(275, 23);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(85, 13);
            this.label11.TabIndex = 8;
            this.label11.Text = "Physical medium";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(4, 23);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(98, 13);
            this.label10.TabIndex = 1;
            this.label10.Text = "Conformance Class";
            // 
            // confClassComboBox
            // 
            this.confClassComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.confClassComboBox.FormattingEnabled = true;
            this.confClassComboBox.ItemHeight = 13;
            this.confClassComboBox.Items.AddRange(new object[] {
            "Conformance Class B (RT)",
            "Conformance Class C (IRT)"});
            this.confClassComboBox.Location = new System.Drawing.Point(5, 39);
            this.confClassComboBox.MaxDropDownItems = 2;
            this.confClassComboBox.Name = "confClassComboBox";
            this.confClassComboBox.Size = new System.Drawing.Size(246, 21);
            this.confClassComboBox.TabIndex = 16;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 684);
            this.Controls.Add(this.functionalityGroupBox);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBoxModuleIdentity);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxSelectModule);
            this.Controls.Add(this.groupBoxCreateGsd);
            this.Controls.Add(this.menuStrip2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.Text = "TORRELIO PROFINET GSD Generator Tool";
            this.groupBox1.ResumeLayout(false);
            this.groupBoxSelectModule.ResumeLayout(false);
            this.groupBoxModuleIdentity.ResumeLayout(false);
            this.groupBoxModuleIdentity.PerformLayout();
            this.groupBoxImageName.ResumeLayout(false);
            this.groupBoxImageName.PerformLayout();
            this.groupBoxCreateGsd.ResumeLayout(false);
            this.menuStrip2.ResumeLayout(false);
            this.menuStrip2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.functionalityGroupBox.ResumeLayout(false);
            this.functionalityGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
