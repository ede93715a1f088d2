// Stand-in for the DevExpress WinForms editors, over plain Windows Forms: only what the program calls.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
	public class XtraMessageBox
	{
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(text, caption, buttons, icon, defaultButton);
		}
	}

	public class SimpleButton : Button
	{
	}

	public class ButtonEdit : TextBox
	{
	}

	/// <summary>
	/// A list of items of which one is selected; Properties holds the items.
	/// </summary>
	public class RadioGroup : ListBox
	{
		public RadioGroup Properties
		{
			get { return this; }
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public class RadioGroupItem
	{
		private string description;

		public RadioGroupItem(object value, string description)
		{
			this.description = description;
		}

		public override string ToString()
		{
			return description;
		}
	}
}

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemImageComboBox
	{
	}

	public class RepositoryItemHyperLinkEdit
	{
	}
}

namespace DevExpress.Utils
{
	public class ImageCollection
	{
	}
}
