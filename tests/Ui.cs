/*
 * Test helper that keeps Windows Forms running on the test thread. A 50 ms timer answers every
 * visible modal form whenever messages are pumped, either by PumpUntil or by a dialog's own modal
 * loop, and appends what it saw to Shown. Field reads private controls by reflection, and Dispose
 * stops the timer and disposes every open form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Drives the program's windows on the test's own thread, as a user would: each dialog that
    /// opens is noted ("caption: text") and answered, a file dialog with FileName.
    /// </summary>
    internal sealed class Ui : IDisposable
    {
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

        public Ui()
        {
            // The Windows Forms context lets awaited work in the program resume on this thread,
            // where the timer and the forms live.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            this.timer.Tick += (sender, e) => this.AnswerDialogs();
            this.timer.Start();
        }

        public List<string> Shown { get; } = new List<string>();

        public DialogResult MessageBoxAnswer { get; set; } = DialogResult.OK;

        public string FileName { get; set; }

        public static T Field<T>(object owner, string name)
        {
            // Reads public or non-public instance fields only; for an unknown name GetField
            // returns null, and calling GetValue on it throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>
        /// done is tested before each pump, so a condition that already holds returns without
        /// processing any messages; once the given seconds have passed, the loop throws
        /// TimeoutException.
        /// </summary>
        public static void PumpUntil(Func<bool> done, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException();
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private void AnswerDialogs()
        {
            // ToList takes a snapshot, because answering a dialog closes it and changes OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(item => item.Modal && item.Visible).ToList())
            {
                // These type names, and the msgbox_text field, belong to the Windows Forms
                // implementation the tests run on.
                if (form.GetType().Name == "MessageBoxForm")
                {
                    this.Shown.Add(form.Text + ": " + Field<string>(form, "msgbox_text"));
                    form.DialogResult = this.MessageBoxAnswer;
                }
                else if (form.GetType().Name == "DialogForm")
                {
                    var controls = All(form).ToList();
                    // A directory keeps the name the dialog proposes.
                    var fileName = controls.OfType<ComboBox>().First(item => item.DropDownStyle == ComboBoxStyle.DropDown);
                    fileName.Text = Directory.Exists(this.FileName) ? Path.Combine(this.FileName, fileName.Text) : this.FileName;
                    this.Shown.Add(form.Text + ": " + fileName.Text);
                    // Clicking Open or Save accepts the name; a dialog with neither button makes
                    // First throw.
                    controls.OfType<Button>().First(item => item.Text == "Open" || item.Text == "Save").PerformClick();
                }
                else
                {
                    // Any other modal form is recorded by its caption only and closed with OK.
                    this.Shown.Add(form.Text);
                    form.DialogResult = DialogResult.OK;
                }
            }
        }

        private static IEnumerable<Control> All(Control parent)
        {
            // Depth-first: each control comes before its children.
            return parent.Controls.Cast<Control>().SelectMany(item => new[] { item }.Concat(All(item)));
        }

        public void Dispose()
        {
            this.timer.Dispose();
            // ToList again, because disposing a form removes it from OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
        }
    }
}
