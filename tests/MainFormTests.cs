using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DeviantReader.Tests
{
	public class MainFormTests
	{
		internal static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		[Fact]
		public void LoadFillsResolutionAndSectionListsWithTheEnumValues()
		{
			MainForm form = new MainForm();
			form.Show();
			try
			{
				ComboBox cmbResolution = (ComboBox)Field(form, "cmbResolution");
				ComboBox cmbSection = (ComboBox)Field(form, "cmbSection");
				Assert.Equal((Resolution[])Enum.GetValues(typeof(Resolution)), cmbResolution.Items.Cast<Resolution>().OrderBy(r => r).ToArray());
				Assert.Equal((Section[])Enum.GetValues(typeof(Section)), cmbSection.Items.Cast<Section>().OrderBy(s => s).ToArray());
			}
			finally
			{
				form.Dispose();
			}
		}
	}
}
