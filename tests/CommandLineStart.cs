using System;
using System.Windows.Forms;
using ABCC40_GSD;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The test assembly run as a program, so that FormMain reads a command line of the test's own:
    /// Tests.exe MODULE-ADDRESS DIRECTORY starts with that module and generates its GSD into
    /// DIRECTORY; the exit code is 0 when each check passed.
    /// </summary>
    public static class CommandLineStart
    {
        public static int Main(string[] args)
        {
            try
            {
                using (var ui = new Ui())
                {
                    var form = new FormMain();
                    form.Show();
                    var module = Assert.IsType<ModuleInfo>(Assert.Single(Ui.Field<ListBox>(form, "modulesListBox").Items));
                    Assert.Equal(args[0], module.IpAddress);
                    Assert.True(Ui.Field<Button>(form, "genGSDbutton").Enabled);

                    ModuleTests.Generate(form, ui, args[1]);
                    ModuleTests.AssertGenerated(form, args[1]);
                }
                return 0;
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception);
                return 1;
            }
        }
    }
}
