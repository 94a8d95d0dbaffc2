using System.Drawing;
using System.Windows.Forms;

namespace ABCC40_GSD
{
    /// <summary>
    /// A small modeless form that shows a status text while a scan or a generation runs; its owner
    /// closes it when the work is done.
    /// </summary>
    public class Searching : Form
    {
        public Searching(string statusText)
        {
            this.Controls.Add(new Label { Text = statusText, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            this.Text = statusText;
            this.ClientSize = new Size(300, 60);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
