/*
 * Drives the main form through its buttons and menus and checks the adapter list, hex-only ID
 * boxes, image selection, the about box and exit. The assembly attribute turns off parallel test
 * runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using ABCC40_GSD;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class FormMainTests
    {
        [Fact]
        public void StartListsTheEthernetAdaptersThatAreUpAndSelectsTheFirst()
        {
            using (var ui = new Ui())
            {
                var form = new FormMain();
                form.Show();
                var adapters = Ui.Field<ComboBox>(form, "nwAdaptersComboBox");
                // Expected: the names of Ethernet adapters that are up, in enumeration order.
                var expected = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    .Select(nic => nic.Name).ToList();

                // Without an up Ethernet adapter on the machine, this fails before the form is
                // checked.
                Assert.NotEmpty(expected);
                Assert.Equal(expected, adapters.Items.Cast<string>());
                Assert.Equal(0, adapters.SelectedIndex);
                Assert.True(Ui.Field<Button>(form, "scanButton").Enabled);

                // Refresh must rebuild the same list and select the first adapter again.
                Ui.Field<Button>(form, "buttonRefresh").PerformClick();
                Assert.Equal(expected, adapters.Items.Cast<string>());
                Assert.Equal(0, adapters.SelectedIndex);
                Assert.Empty(ui.Shown);
            }
        }

        [Fact]
        public void VendorAndDeviceIdDropANonHexCharacterTypedAtTheEnd()
        {
            using (new Ui())
            {
                var form = new FormMain();
                foreach (var name in new[] { "vendorIDtextBox", "deviceIDtextBox" })
                {
                    var box = Ui.Field<TextBox>(form, name);
                    box.Text = "1A";
                    // Typing a non-hex G after 1A is undone, leaving 1A.
                    box.Text = "1AG";
                    Assert.Equal("1A", box.Text);
                }
            }
        }

        [Fact]
        public void BrowsePutsTheChosenImageInTheBoxAndClearEmptiesIt()
        {
            using (var ui = new Ui())
            {
                var form = new FormMain();
                form.Show();
                // GetTempFileName creates an empty file, so the chosen image exists.
                ui.FileName = Path.GetTempFileName();
                var image = Ui.Field<TextBox>(form, "imageNameTextBox");

                Ui.Field<Button>(form, "buttonSelectImage").PerformClick();
                Assert.Equal(ui.FileName, image.Text);

                Ui.Field<Button>(form, "buttonClearImage").PerformClick();
                Assert.Equal(string.Empty, image.Text);
                File.Delete(ui.FileName);
            }
        }

        [Fact]
        public void HelpAboutOpensTheAboutDialogAndFileExitEndsTheProgram()
        {
            // The program's own message loop, on a thread of its own: Exit ends it.
            var shown = new List<string>();
            // Application.Run blocks until the form closes, so it runs on a second thread and
            // Join(30000) bounds the wait; an Exit that failed fails the test instead of hanging
            // it.
            var program = new Thread(() =>
            {
                using (var ui = new Ui())
                {
                    var form = new FormMain();
                    form.Shown += (sender, e) =>
                    {
                        Ui.Field<ToolStripMenuItem>(form, "aboutToolStripMenuItem1").PerformClick();
                        Ui.Field<ToolStripMenuItem>(form, "closeToolStripMenuItem").PerformClick();
                    };
                    Application.Run(form);
                    shown.AddRange(ui.Shown);
                }
            });
            program.Start();

            Assert.True(program.Join(30000));
            // The about box's title is "About " followed by the product name.
            Assert.Equal(new[] { "About TORRELIO PROFINET GSD Generator Tool" }, shown);
        }
    }
}
