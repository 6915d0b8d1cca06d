/*
 * Checks the window shown when no PSP is found. It rejects a path that is not an existing folder:
 * a message appears and no path is handed on. It then passes an existing folder to its subscriber
 * and hides.
 */
using System.Linq;
using System.Windows.Forms;
using was.pspf;
using Xunit;
using static PSPFeeder.Tests.TestFolders;

namespace PSPFeeder.Tests
{
	public class StartTests
	{
		[Fact]
		public void TheNotFoundWindowHandsOnAnExistingFolderOnly()
		{
			string card = Make(), chosen = null;
			CNoPSPFound window = new CNoPSPFound();
			window.OnManualDriveLetterSpecified += (s, path) => chosen = path;
			window.Show();
			ComboBox drive = Get<ComboBox>(window, "comboBoxDrive");
			// Make returns a new empty folder, so this subfolder does not exist.
			drive.Text = card + "/missing";
			using (Answer a = Answer.With(Answer.Click("OK")))
			{
				Click(window, "buttonUse_Click");
				Assert.StartsWith("PSP not found", a.Seen.Single());
			}
			Assert.Null(chosen);
			drive.Text = card;
			Click(window, "buttonUse_Click");
			Assert.Equal(card, chosen);
			Assert.False(window.Visible);
		}
	}
}
