using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TORRELIO.Common.WinForms
{
	/// <summary>An about box with the product name, version and copyright of an assembly.</summary>
	public class SimpleTorrelioAboutDialog : Form
	{
		/// <param name="assembly">The assembly to describe; null describes the program's entry assembly.</param>
		public SimpleTorrelioAboutDialog(Assembly assembly)
		{
			// Assembly.GetEntryAssembly can return null, so the calling assembly is the last
			// fallback.
			assembly = assembly ?? Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
			AssemblyName name = assembly.GetName();
			var product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
			var copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
			string productName = product != null ? product.Product : name.Name;

			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			var label = new Label
			{
				Dock = DockStyle.Fill,
				TextAlign = ContentAlignment.MiddleCenter,
				Text = string.Format("{0}{3}Version {1}{3}{2}", productName, name.Version, copyright != null ? copyright.Copyright : string.Empty, Environment.NewLine)
			};

			this.Text = "About " + productName;
			this.ClientSize = new Size(320, 140);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = okButton;
			// WinForms docks in reverse z-order, so the button added last takes the bottom strip
			// and the label fills the rest.
			this.Controls.Add(label);
			this.Controls.Add(okButton);
		}
	}
}
