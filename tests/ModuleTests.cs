/*
 * End-to-end tests that drive FormMain through its buttons against a ModuleStandIn process started
 * in the abcc-module network namespace. A Ui instance answers every dialog and records it in
 * Ui.Shown. StandIn starts that process and blocks until its ADI info URL answers. Scan, Fill,
 * List, Click and Generate put the form into a given state, and AssertGenerated and Status read
 * the outcome from the saved GSDML file, the copied image and the status strip. A Ui must exist
 * before any button is clicked, because its timer is what closes the modal dialogs the program
 * opens; without one, a dialog would stay open.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using System.Xml.Linq;
using ABCC40_GSD;
using ABCC40_GSD.Properties;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Scan and Generate against the module stand-in in the project's own network (stubs/netns.sh):
    /// the tests run in abcc-app, the stand-in in abcc-module at 10.250.0.2.
    /// </summary>
    public class ModuleTests
    {
        internal const string ModuleAddress = "10.250.0.2";
        /// <summary>
        /// This is four levels above the test binary's base directory, and the StandIn paths below
        /// are resolved from it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        /// <summary>
        /// Owns one ModuleStandIn process for the length of a using block; the constructor returns
        /// only once the process serves HTTP, so a test can scan or generate straight away.
        /// </summary>
        internal sealed class StandIn : IDisposable
        {
            private readonly Process process;

            public StandIn(string adiList = null, params string[] options)
            {
                string exe = Path.Combine(Root, "stubs/ModuleStandIn/bin/Debug/net48/ModuleStandIn.exe");
                string adis = adiList ?? Path.Combine(Root, "stubs/ModuleStandIn/adis.json");
                // ip netns exec runs mono in the abcc-module namespace. Options are appended after
                // --name standin, which is why scanned modules are described as "standin (...)". A
                // null adiList uses the project's adis.json.
                this.process = Process.Start(new ProcessStartInfo("ip", $"netns exec abcc-module mono {exe} {adis} --name standin {string.Join(" ", options)}") { UseShellExecute = false });
                using (var client = new HttpClient())
                {
                    // Polls the info URL while pumping messages. A refused connection surfaces
                    // from .Result as an AggregateException and counts as not yet ready, and
                    // PumpUntil throws TimeoutException after 30 seconds if the process never
                    // answers.
                    Ui.PumpUntil(() => { try { return client.GetAsync($"http://{ModuleAddress}/adi/info.json").Result.IsSuccessStatusCode; } catch (AggregateException) { return false; } });
                }
            }

            public void Dispose()
            {
                // ip execs mono, so this is the stand-in's own process.
                this.process.Kill();
                // WaitForExit returns only once the killed process has ended, so the using block
                // cannot close while that process might still answer requests.
                this.process.WaitForExit();
            }
        }

        internal static string Status(FormMain form)
        {
            // Joins the text of every status strip item with single spaces, so a strip with one
            // item yields that item's text unchanged.
            return string.Join(" ", Ui.Field<StatusStrip>(form, "statusStrip1").Items.Cast<ToolStripItem>().Select(item => item.Text));
        }

        private static FormMain Scan(Ui ui)
        {
            var form = new FormMain();
            form.Show();
            Ui.Field<Button>(form, "scanButton").PerformClick();
            // The Searching window must already be visible when PerformClick returns, so the scan
            // goes on while this thread pumps messages. The scan is over once the scan button is
            // enabled again, and by then Searching must be closed.
            Assert.Contains(Application.OpenForms.Cast<Form>(), item => item is Searching && item.Visible);
            Ui.PumpUntil(() => Ui.Field<Button>(form, "scanButton").Enabled);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), item => item is Searching);
            return form;
        }

        /// <summary>Fills the identity, picks a 70 x 40 BMP and generates into directory.</summary>
        internal static void Generate(FormMain form, Ui ui, string directory)
        {
            Fill(form);
            // Putting the source image in a subfolder means that the file AssertGenerated finds in
            // the directory itself can only be the copy.
            string image = Path.Combine(directory, "image", "GSDML-01AB-0C-Drive.bmp");
            Directory.CreateDirectory(Path.GetDirectoryName(image));
            // 70 x 40 is the size the program accepts; the invalid-image test gets ImageWrongSize
            // with these two numbers for a 10 x 10 bitmap.
            SaveBitmap(image, 70, 40, ImageFormat.Bmp);
            Ui.Field<TextBox>(form, "imageNameTextBox").Text = image;
            // CreateDirectory has made the directory along with its subfolder, so Ui's file dialog
            // handler keeps the proposed file name and places it inside the directory.
            ui.FileName = directory;
            Click(form, "genGSDbutton");
        }

        private static void Fill(FormMain form)
        {
            // Sets the five required identity boxes; the validation test refills them with this
            // before emptying one at a time.
            Ui.Field<TextBox>(form, "vendorIDtextBox").Text = "01AB";
            Ui.Field<TextBox>(form, "deviceIDtextBox").Text = "0C";
            Ui.Field<TextBox>(form, "vendNameTextBox").Text = "ACME";
            Ui.Field<TextBox>(form, "prodNameTextBox").Text = "Drive 1";
            Ui.Field<TextBox>(form, "orderNoTextBox").Text = "ORD-1";
        }

        private static void SaveBitmap(string path, int width, int height, ImageFormat format)
        {
            using (var bitmap = new Bitmap(width, height))
            {
                bitmap.Save(path, format);
            }
        }

        /// <summary>Lists a module and enables Generate, as a scan that found it does.</summary>
        private static void List(FormMain form, ModuleInfo module)
        {
            // Skips scanning: the module is added directly, selected, and Generate is enabled, so
            // tests can use addresses that no process answers at.
            var modules = Ui.Field<ListBox>(form, "modulesListBox");
            modules.Items.Clear();
            modules.Items.Add(module);
            modules.SelectedIndex = 0;
            Ui.Field<Button>(form, "genGSDbutton").Enabled = true;
        }

        private static void Click(FormMain form, string button)
        {
            Ui.Field<Button>(form, button).PerformClick();
            // Waits, within PumpUntil's 30-second limit, until the form is enabled again; if the
            // click's work has already finished, the condition holds at once.
            Ui.PumpUntil(() => form.Enabled);
        }

        internal static void AssertGenerated(FormMain form, string directory)
        {
            // The expected name is built from the vendor and product that Fill sets and today's
            // date in yyyyMMdd form.
            string saved = Path.Combine(directory, $"GSDML-V2.33-ACME-Drive 1-{DateTime.Now:yyyyMMdd}.xml");
            XNamespace gsdml = "http://www.profibus.com/GSDML/2003/11/DeviceProfile";
            var modules = XDocument.Load(saved).Descendants(gsdml + "ModuleItem").Select(item => (string)item.Attribute("ID"));
            // These are the same modules as in GSDWriterTests' theory: instance order, with input
            // before output for ADI 3.
            Assert.Equal(new[] { "ID_MODULE_INPUT_ADI1", "ID_MODULE_OUTPUT_ADI2", "ID_MODULE_INPUT_ADI3", "ID_MODULE_OUTPUT_ADI3" }, modules);
            // The copy is expected in the directory itself, one level above the source that
            // Generate wrote.
            Assert.True(File.Exists(Path.Combine(directory, "GSDML-01AB-0C-Drive.bmp")));
            Assert.Equal(Localization.StatusGSDCreated, Status(form));
        }

        [Fact]
        public void ScanListsEachAnsweringModuleAndSelectsTheFirst()
        {
            using (new StandIn())
            using (var ui = new Ui())
            {
                var form = Scan(ui);
                var modules = Ui.Field<ListBox>(form, "modulesListBox");
                // Exactly one module must be listed, and it must be described by the --name value
                // and its address.
                var module = Assert.IsType<ModuleInfo>(Assert.Single(modules.Items));
                Assert.Equal($"standin ({ModuleAddress})", module.Description);
                Assert.Equal("255.255.255.0", module.SubnetMask);
                Assert.Equal(new[] { 1, 5 }, new[] { module.VersionMajor, module.VersionMinor });
                Assert.Equal(0, modules.SelectedIndex);
                Assert.True(Ui.Field<Button>(form, "genGSDbutton").Enabled);
                Assert.Equal(Localization.StatusModuleFound, Status(form));
                // A scan that finds a module shows no dialog at all.
                Assert.Empty(ui.Shown);
            }
        }

        [Fact]
        public void ScanWithNoModuleAnsweringSaysSo()
        {
            // No StandIn is started here, so nothing answers the scan.
            using (var ui = new Ui())
            {
                var form = Scan(ui);
                Assert.Empty(Ui.Field<ListBox>(form, "modulesListBox").Items);
                // Ui records a message box as its caption, a colon and a space, then its text.
                Assert.Equal(new[] { Localization.InfoCaption + ": " + Localization.NoModuleFound }, ui.Shown);
                Assert.Equal(Localization.StatusNoModuleFound, Status(form));
            }
        }

        [Theory]
        [InlineData()]
        [InlineData("--old")]
        public void GenerateSavesTheModulesGsdAndCopiesTheImageBesideIt(params string[] standInOptions)
        {
            // A fresh directory named by a GUID under the temp path, so runs never share output;
            // it is deleted after the using block.
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            using (new StandIn(null, standInOptions))
            using (var ui = new Ui())
            {
                var form = Scan(ui);
                Generate(form, ui, directory);
                AssertGenerated(form, directory);
                // The last dialog must be an information box; only its caption, the text before
                // the first colon, is checked.
                Assert.Equal(Localization.InfoCaption, ui.Shown.Last().Split(':')[0]);
            }
            Directory.Delete(directory, true);
        }

        /// <summary>The program started with the module's address (CommandLineStart.Main).</summary>
        [Fact]
        public void StartWithAModulesAddressListsItAndGenerateWorks()
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            using (new StandIn())
            {
                // Starts Tests.exe itself under mono, with the address and output directory as
                // arguments. Standard error is read to the end before WaitForExit so a full pipe
                // cannot stall the child, and it becomes the assertion message when the exit code
                // is not 0.
                var start = Process.Start(new ProcessStartInfo("mono", $"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.exe")} {ModuleAddress} {directory}") { UseShellExecute = false, RedirectStandardError = true });
                string errors = start.StandardError.ReadToEnd();
                start.WaitForExit();
                Assert.True(start.ExitCode == 0, errors);
            }
            Directory.Delete(directory, true);
        }

        [Fact]
        public void GenerateStopsAtAModuleOffTheSubnetAnEmptyRequiredFieldOrABadImage()
        {
            using (var ui = new Ui())
            {
                var form = new FormMain();
                form.Show();
                // This address lies outside the subnet that the mask gives for the test network,
                // so Generate stops with WrongSubnet and the status shows InvalidIPCaption.
                List(form, new ModuleInfo("10.251.0.2", "module", "255.255.255.0", 1, 5));
                Click(form, "genGSDbutton");
                Assert.Equal(Localization.InfoCaption + ": " + Localization.WrongSubnet, ui.Shown.Last());
                Assert.Equal(Localization.InvalidIPCaption, Status(form));

                List(form, new ModuleInfo(ModuleAddress, "module", "255.255.255.0", 1, 5));
                var fields = new[] { Localization.VendorIDCaption, Localization.DeviceIDCaption, Localization.VendorNameCaption, Localization.ProductNameCaption, Localization.OrderNumberCaption };
                var boxes = new[] { "vendorIDtextBox", "deviceIDtextBox", "vendNameTextBox", "prodNameTextBox", "orderNoTextBox" };
                // Fill restores all five boxes before one is emptied, so each pass checks only
                // field i; captions and box names correspond by index.
                for (int i = 0; i < fields.Length; i++)
                {
                    Fill(form);
                    Ui.Field<TextBox>(form, boxes[i]).Text = string.Empty;
                    Click(form, "genGSDbutton");
                    Assert.Equal(string.Format(Localization.InputEmptyCaption, fields[i]) + ": " + string.Format(Localization.InputMessage, fields[i]), ui.Shown.Last());
                }

                Fill(form);
                string png = Path.GetTempFileName();
                string small = Path.GetTempFileName();
                // The PNG has the right size but not the BMP format, and the 10 x 10 BMP has the
                // format but not the size, so each one triggers only one of the two image errors.
                SaveBitmap(png, 70, 40, ImageFormat.Png);
                SaveBitmap(small, 10, 10, ImageFormat.Bmp);
                Ui.Field<TextBox>(form, "imageNameTextBox").Text = png;
                Click(form, "genGSDbutton");
                Assert.Equal(Localization.ErrorCaption + ": " + string.Format(Localization.ImageNotImage, png), ui.Shown.Last());

                Ui.Field<TextBox>(form, "imageNameTextBox").Text = small;
                Click(form, "genGSDbutton");
                Assert.Equal(Localization.ErrorCaption + ": " + string.Format(Localization.ImageWrongSize, small, 70, 40), ui.Shown.Last());

                Ui.Field<TextBox>(form, "imageNameTextBox").Text = string.Empty;
                // Cancel answers the empty-image question, which stops generation without opening
                // a file dialog.
                ui.MessageBoxAnswer = DialogResult.Cancel;
                Click(form, "genGSDbutton");
                Assert.Equal(Localization.InfoCaption + ": " + Localization.ImageFileEmpty, ui.Shown.Last());
                // 9 = 1 subnet + 5 empty fields + 2 image errors + 1 empty-image box, so each
                // failed attempt shows exactly one dialog.
                Assert.Equal(9, ui.Shown.Count);
                File.Delete(png);
                File.Delete(small);
            }
        }

        [Fact]
        public void GenerateForAnUnreachableModuleOrAnAdiTheWriterRefusesEndsInAnError()
        {
            string adiList = Path.GetTempFileName();
            // Three 32-bit bit strings without sub-element counts: 96 bits in one data item.
            File.WriteAllText(adiList, "[{ \"instance\": 1, \"name\": \"Wide\", \"numelements\": 3, \"datatype\": [11, 11, 11], \"descriptor\": [8, 8, 8] }]");
            using (var ui = new Ui())
            {
                var form = new FormMain();
                form.Show();
                // No process answers at this address, so fetching the module's data fails with
                // ExceptionFetchModuleInfo and no file is written.
                List(form, new ModuleInfo("10.250.0.3", "module", "255.255.255.0", 1, 5));
                Fill(form);

                Click(form, "genGSDbutton");

                Assert.Equal(Localization.NoGSDFile + ": " + Localization.ExceptionFetchModuleInfo, ui.Shown.Last());
                Assert.Equal(Localization.StatusGSDNotCreated, Status(form));

                // This StandIn serves the single wide ADI, so the fetch succeeds and GSDWriter's
                // ArgumentException is what the form reports.
                using (new StandIn(adiList))
                {
                    List(form, new ModuleInfo(ModuleAddress, "module", "255.255.255.0", 1, 5));
                    ui.FileName = Path.GetTempPath();
                    Click(form, "genGSDbutton");
                }

                Assert.Equal(Localization.NoGSDFile + ": " + Localization.UnexpectedLengthOfBits, ui.Shown.Last());
                Assert.Equal(Localization.StatusGSDNotCreated, Status(form));
                // Searching must be closed after a failed generation as well.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), item => item is Searching);
            }
            File.Delete(adiList);
        }
    }
}
