/*
 * Runs the games panel on a card folder made for each test: the saved-data lists, backup, restore
 * and delete of saves, and installing and removing PBP packages. Backups go to "PSP Saved Game
 * Data" under the real home folder, so save names get a random suffix and the finally blocks
 * delete them. Modal questions and file dialogs are answered by Answer, and an entry is chosen by
 * calling its click handler before the action is clicked. Other tests call the PBP and PSF readers
 * on broken files, and check the disk space monitor and the start page of the hi control.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using was.diskspacemonitor;
using was.pspf.games;
using was.pspf.games.savegamepanel;
using was.pspf.pspfhi;
using Xunit;
using static PSPFeeder.Tests.TestFolders;

namespace PSPFeeder.Tests
{
	public class GamesPanelTests
	{
		/// <summary>
		/// Every child of the named list panel is cast to a save-game panel, so any other kind of
		/// control there would throw.
		/// </summary>
		private static PSPFGamesSaveGamePanel[] Entries(PSPFGamesControl games, string list)
		{
			return Get<Panel>(games, list).Controls.Cast<PSPFGamesSaveGamePanel>().ToArray();
		}

		private static void Select(PSPFGamesSaveGamePanel entry)
		{
			// Calling the entry's own click handler marks it as the chosen entry that the
			// following backup, restore or delete acts on.
			Call(entry, "PSPFGamesSaveGamePanel_Click", entry, EventArgs.Empty);
		}

		[Fact]
		public void SavesAreListedBackedUpRestoredAndDeleted()
		{
			string card = Make();
			// Eight hex digits of a new GUID keep this save's backup folder apart from earlier
			// runs and any real backups.
			string save = "TEST" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Save(card, save, "Test Game");
			string store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PSP Saved Game Data", save);
			PSPFGamesControl games = new PSPFGamesControl();
			Form window = Host(games);
			try
			{
				games.pspPath = card;
				PSPFGamesSaveGamePanel entry = Entries(games, "panelSavedDataPSP").Single();
				Assert.Equal("Test Game", entry.GameName);
				Assert.Equal("2 KB", Get<Label>(entry, "labelFileSize").Text);
				// The save was written just now, so the modified date is expected to show this
				// year.
				Assert.Contains(DateTime.Now.Year.ToString(), Get<Label>(entry, "labelDateModified").Text);

				Select(entry);
				Click(games, "labelbackup_Click");
				Assert.True(File.Exists(Path.Combine(store, "DATA.BIN")));
				Assert.Contains(Entries(games, "panelSavedDataComputer"), e => e.GameName == "Test Game");

				// The save is deleted from the card and pspPath is set again so the lists reload;
				// the restore that follows has to bring DATA.BIN back.
				Directory.Delete(Path.Combine(card, "PSP", "SAVEDATA", save), true);
				games.pspPath = card;
				Select(Entries(games, "panelSavedDataComputer").First(e => e.GameName == "Test Game"));
				Click(games, "labelrestore_Click");
				Assert.True(File.Exists(Path.Combine(card, "PSP", "SAVEDATA", save, "ICON0.PNG")));

				// The card copy now differs, so restoring asks before overwriting. Answering No
				// must leave "newer" in place.
				File.WriteAllText(Path.Combine(card, "PSP", "SAVEDATA", save, "DATA.BIN"), "newer");
				using (Answer a = Answer.With(Answer.Click("No")))
				{
					Select(Entries(games, "panelSavedDataComputer").First(e => e.GameName == "Test Game"));
					Click(games, "labelrestore_Click");
					Assert.Contains("overwrite", a.Seen.Single());
				}
				Assert.Equal("newer", File.ReadAllText(Path.Combine(card, "PSP", "SAVEDATA", save, "DATA.BIN")));

				// DATA.BIN is held open with no sharing, so the restore fails after Yes. OK
				// dismisses the failure message, which is the last window seen.
				using (new FileStream(Path.Combine(card, "PSP", "SAVEDATA", save, "DATA.BIN"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				using (Answer a = Answer.With(Answer.Click("Yes"), Answer.Click("OK")))
				{
					Select(Entries(games, "panelSavedDataComputer").First(e => e.GameName == "Test Game"));
					Click(games, "labelrestore_Click");
					Assert.StartsWith("Copy failed", a.Seen.Last());
				}

				using (Answer.With(Answer.Click("Yes")))
				{
					Select(Entries(games, "panelSavedDataPSP").Single());
					Click(games, "buttonDeleteOnPSP_Click");
				}
				Assert.Empty(Entries(games, "panelSavedDataPSP"));

				Select(Entries(games, "panelSavedDataComputer").First(e => e.GameName == "Test Game"));
				// No Answer is active here, so deleting the computer copy must open no modal
				// window; the backup folder must then be gone.
				Click(games, "buttonDeleteOnComputer_Click");
				Assert.False(Directory.Exists(store));
			}
			finally
			{
				window.Close();
				// Cleanup runs even on failure, because the backup folder lives in the home
				// folder, not the test folder.
				if (Directory.Exists(store)) Directory.Delete(store, true);
			}
		}

		[Fact]
		public void AllSavesAreBackedUpAndRestoredTogether()
		{
			string card = Make();
			string[] saves = { "ALLA" + Guid.NewGuid().ToString("N").Substring(0, 8), "ALLB" + Guid.NewGuid().ToString("N").Substring(0, 8) };
			string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PSP Saved Game Data");
			string bare = "BARE" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Save(card, saves[0], "First");
			Save(card, saves[1], "Second");
			PSPFGamesControl games = new PSPFGamesControl();
			Form window = Host(games);
			try
			{
				games.pspPath = card;
				Click(games, "buttonBackUpAll_Click");
				Assert.All(saves, s => Assert.True(File.Exists(Path.Combine(root, s, "DATA.BIN"))));

				// The order of the computer list is not assumed: kept is whichever test save is
				// listed first. The other save is deleted from the card.
				string kept = Entries(games, "panelSavedDataComputer").Select(e => Path.GetFileName(e.GameSavePath)).First(saves.Contains);
				Directory.Delete(Path.Combine(card, "PSP", "SAVEDATA", saves.Single(s => s != kept)), true);
				games.pspPath = card;
				using (Answer a = Answer.With(Answer.Click("No")))
				{
					// Only the save still on the card triggers the overwrite question, and it is
					// answered No. Both saves must still have PARAM.SFO afterwards, because the
					// deleted one is restored.
					Click(games, "buttonRestoreAll_Click");
					Assert.Contains("overwrite", a.Seen.Single());
				}
				Assert.All(saves, s => Assert.True(File.Exists(Path.Combine(card, "PSP", "SAVEDATA", s, "PARAM.SFO"))));

				// This save holds only DATA.BIN. Back up all must still copy it, and it is
				// expected to be listed with an empty game name.
				Write(Path.Combine(card, "PSP", "SAVEDATA", bare, "DATA.BIN"), new byte[1]);
				games.pspPath = card;
				Click(games, "buttonBackUpAll_Click");
				Assert.True(File.Exists(Path.Combine(root, bare, "DATA.BIN")));
				using (Answer.With(Answer.Click("Yes")))
				{
					Select(Entries(games, "panelSavedDataPSP").Single(e => e.GameName == ""));
					Click(games, "buttonDeleteOnPSP_Click");
				}
				Assert.False(Directory.Exists(Path.Combine(card, "PSP", "SAVEDATA", bare)));
			}
			finally
			{
				window.Close();
				foreach (string s in saves.Concat(new[] { bare }))
					if (Directory.Exists(Path.Combine(root, s))) Directory.Delete(Path.Combine(root, s), true);
			}
		}

		[Fact]
		public void GamesAreListedInstalledRefusedTwiceAndRemoved()
		{
			string card = Make();
			Write(Path.Combine(card, "PSP", "GAME", "OLD", "EBOOT.PBP"), Pbp("Old Game", "ULES00001"));
			string pbp = Write(Path.Combine(Make(), "NEW.PBP"), Pbp("New Game", "ULUS99999"));
			PSPFGamesControl games = new PSPFGamesControl();
			Form window = Host(games);
			try
			{
				games.pspPath = card;
				PSPFGamesSaveGamePanel old = Entries(games, "panelInstalledGames").Single();
				Assert.Equal("Old Game", old.GameName);
				Assert.NotNull(Get<PictureBox>(old, "pictureBox1").Image);
				// Once a card path is set, the controls panel is expected to be enabled.
				Assert.True(Get<Panel>(games, "panelControls").Enabled);

				// The file dialog is given the package and the install window's Install button is
				// pressed. The game is expected under GAME, in a folder named after the package's
				// disc id.
				using (Answer.With(Answer.Files(pbp), Answer.Click("Install")))
					Click(games, "buttonAdd_Click");
				Assert.True(File.Exists(Path.Combine(card, "PSP", "GAME", "ULUS99999", "EBOOT.PBP")));
				Assert.Contains(Entries(games, "panelInstalledGames"), e => e.GameName == "New Game");

				// Installing the same package again must end with an "already installed" message,
				// which OK dismisses.
				using (Answer a = Answer.With(Answer.Files(pbp), Answer.Click("Install"), Answer.Click("OK")))
				{
					Click(games, "buttonAdd_Click");
					Assert.StartsWith("Game Allready Installed", a.Seen.Last());
				}

				using (Answer.With(Answer.Click("Yes")))
				{
					Select(Entries(games, "panelInstalledGames").First(e => e.GameName == "Old Game"));
					Click(games, "buttonDeleteGame_Click");
				}
				Assert.False(Directory.Exists(Path.Combine(card, "PSP", "GAME", "OLD")));
				Assert.Equal("New Game", Entries(games, "panelInstalledGames").Single().GameName);

				// The first text box of the install window is emptied before Install. The test
				// expects no EBOOT.PBP directly in GAME, but exactly one UCES folder that holds
				// one.
				using (Answer.With(Answer.Files(pbp), f => { Answer.Controls(f).OfType<TextBox>().First().Text = ""; Answer.Click("Install")(f); }))
					Click(games, "buttonAdd_Click");
				Assert.False(File.Exists(Path.Combine(card, "PSP", "GAME", "EBOOT.PBP")));
				Assert.Single(Directory.GetDirectories(Path.Combine(card, "PSP", "GAME"), "UCES*"), d => File.Exists(Path.Combine(d, "EBOOT.PBP")));
			}
			finally
			{
				window.Close();
			}
		}

		[Fact]
		public void MalformedPackagesYieldNoGame()
		{
			string dir = Make();
			byte[] good = Pbp("Game", "ULUS00001");
			// Each broken variant is named for the fault it carries. For each of them, for an
			// empty file and for a missing file, the reader must leave importedGameData null and
			// not throw.
			byte[] shortFile = good.Take(30).ToArray();
			byte[] badOffset = (byte[])good.Clone();
			BitConverter.GetBytes(12u).CopyTo(badOffset, 8);
			byte[] notPsf = (byte[])good.Clone();
			notPsf[41] = (byte)'X';
			byte[] tooManyEntries = (byte[])good.Clone();
			BitConverter.GetBytes(5000u).CopyTo(tooManyEntries, 40 + 16);
			foreach (byte[] data in new[] { shortFile, badOffset, notPsf, tooManyEntries, new byte[0] })
			{
				CPBPFileReader reader = new CPBPFileReader(Write(Path.Combine(dir, Guid.NewGuid() + ".PBP"), data));
				reader.importPBPFile();
				Assert.Null(reader.importedGameData);
			}
			CPBPFileReader missing = new CPBPFileReader(Path.Combine(dir, "none.PBP"));
			missing.importPBPFile();
			Assert.Null(missing.importedGameData);

			CPBPFileReader ok = new CPBPFileReader(Write(Path.Combine(dir, "ok.PBP"), good));
			ok.importPBPFile();
			// The well-formed package must take its installed path from its disc id.
			Assert.Equal("ULUS00001", ok.importedGameData.InstalledPath);
		}

		[Fact]
		public void PsfEntriesPastTheEndAreRefused()
		{
			string dir = Make();
			byte[] psf = Psf("TITLE", "Name");
			// The file still opens, but readPSFStream must refuse it. Reading with no file opened
			// also fails.
			BitConverter.GetBytes(9000u).CopyTo(psf, 8);
			CPSFReader reader = new CPSFReader();
			Assert.True(reader.openPSFFile(Write(Path.Combine(dir, "bad.SFO"), psf)));
			Assert.False(reader.readPSFStream());
			Assert.False(new CPSFReader().openPSFFile(Path.Combine(dir, "none.SFO")));
			Assert.False(new CPSFReader().readPSFStream());

			CPSFReader good = new CPSFReader();
			string goodFile = Write(Path.Combine(dir, "good.SFO"), Psf("TITLE", "Name"));
			good.openPSFFile(goodFile);
			Assert.True(good.readPSFStream());
			Assert.Equal("Name", good.getValueByKey("TITLE"));
			Write(goodFile, Psf("TITLE", "Other"));
		}

		[Fact]
		public void DiskMonitorShowsUsedAndFreeOrGrey()
		{
			CDiskSpaceMonitor monitor = new CDiskSpaceMonitor();
			Form window = Host(monitor);
			try
			{
				monitor.Dock = DockStyle.None;
				monitor.drive = Make();
				// The timer's tick handler is called directly, so the labels update at once
				// without waiting for the timer.
				Click(monitor, "timerPeriodic_Tick");
				Assert.EndsWith(" free", Get<Label>(monitor, "labelFree").Text);
				Assert.EndsWith(" used", Get<Label>(monitor, "labelUsed").Text);
				Assert.False(Get<PictureBox>(monitor, "pictureBoxGray").Visible);
				int magenta = Get<PictureBox>(monitor, "pictureBoxMagenta").Width;
				// A folder on a real drive is partly used, so the magenta bar must be wider than 0
				// and narrower than the whole monitor.
				Assert.InRange(magenta, 1, monitor.Width - 1);

				// For a path that does not exist, the grey bar is expected to show.
				monitor.drive = Path.Combine(Make(), "gone");
				Click(monitor, "timerPeriodic_Tick");
				Assert.True(Get<PictureBox>(monitor, "pictureBoxGray").Visible);
			}
			finally
			{
				window.Close();
			}
		}

		[Fact]
		public void StartPageIsTheLocalHelpWhenOffline()
		{
			PSPFHiControl hi = new PSPFHiControl();
			hi.initializeHiControl("3.06");
			// _url is private and read by reflection. It is expected to point at the English help
			// index on disk, and that file must exist.
			string url = Get<string>(hi, "_url");
			Assert.EndsWith(Path.Combine("help", "nc", "english", "index.html"), url);
			Assert.True(System.IO.File.Exists(url));
		}
	}
}
