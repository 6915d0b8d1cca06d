/*
 * Drives the photo panel by calling its private event handlers, against a card directory seeded
 * with a Trip album holding two pictures. The control is built and hosted with the test instance.
 * Connect then initializes it and sets pspPath, which fills the album tree. Copies and moves
 * finish in the background and are awaited with WaitFor, and dialogs are answered through
 * Answer.With. Dispose closes every open form, including picture viewers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using was.pspf;
using was.pspf.photos;
using was.pspf.registry;
using Xunit;
using static PSPFeeder.Tests.TestFolders;

namespace PSPFeeder.Tests
{
	public class PhotosPanelTests : IDisposable
	{
		private readonly string _card = Make();
		private readonly CPSPFPhotoControl _photos = new CPSPFPhotoControl();
		private readonly Form _window;

		public PhotosPanelTests()
		{
			Picture(Path.Combine(_card, "PSP", "PHOTO", "Trip", "beach.jpg"));
			Picture(Path.Combine(_card, "PSP", "PHOTO", "Trip", "hill.png"));
			_window = Host(_photos);
		}

		public void Dispose()
		{
			// The form list is copied first because closing a form changes OpenForms.
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.Close();
		}

		private void Connect(bool demo = false)
		{
			_photos.initializeControl(demo);
			_photos.pspPath = _card;
		}

		private TreeView Tree { get { return Get<TreeView>(_photos, "treeViewPhotos"); } }
		private ListView List { get { return Get<ListView>(_photos, "listViewPhotos"); } }
		private string Album(string name) { return Path.Combine(_card, "PSP", "PHOTO", name); }

		private void SelectAlbum(string name)
		{
			Tree.SelectedNode = Tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == name);
			Application.DoEvents();
		}

		/// <summary>
		/// Adds the item to the selection without clearing others, so a test clears SelectedItems
		/// itself when it must.
		/// </summary>
		private ListViewItem SelectPhoto(string title)
		{
			ListViewItem item = List.Items.Cast<ListViewItem>().First(i => i.Text == title);
			item.Selected = true;
			Application.DoEvents();
			return item;
		}

		[Fact]
		public void CardIsListedWithThumbnailsAndTheViewIsKept()
		{
			Connect();
			// Connecting also creates a PICTURE folder at the card root, outside PSP.
			Assert.True(Directory.Exists(Path.Combine(_card, "PICTURE")));
			Assert.Equal("PSP Photos", Tree.Nodes[0].Text);
			Assert.Equal(new[] { "Trip" }, Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

			SelectAlbum("Trip");
			Assert.Equal(new[] { "beach", "hill" }, List.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
			Assert.All(List.Items.Cast<ListViewItem>(), i => Assert.EndsWith("bytes", i.SubItems[1].Text));
			// The thumbnail image list holds four images once the two-photo album is shown.
			Assert.Equal(4, Get<ImageList>(_photos, "imageListThumbnails").Images.Count);

			Get<ComboBox>(_photos, "comboBoxView").SelectedItem = "Details";
			Assert.Equal(View.Details, List.View);
			// A newly created control, searched to its first ListView, already uses Details, so
			// the view choice outlives the instance.
			Assert.Equal(View.Details, new CPSPFPhotoControl().Controls.Cast<Control>().Select(c => Answer.Controls(c)).SelectMany(c => c).OfType<ListView>().First().View);
			Get<ComboBox>(_photos, "comboBoxView").SelectedItem = "Thumbnails";
			// Thumbnails maps to LargeIcon.
			Assert.Equal(View.LargeIcon, List.View);
		}

		[Fact]
		public void PhotosAndFoldersAreAdded()
		{
			Connect();
			SelectAlbum("Trip");
			string source = Make();
			string one = Picture(Path.Combine(source, "one.jpg")), two = Picture(Path.Combine(source, "two.png"));
			using (Answer.With(Answer.Files(one, two)))
				Click(_photos, "buttonAddPhoto_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Album("Trip"), "one.jpg")) && File.Exists(Path.Combine(Album("Trip"), "two.png"))));

			string holiday = Path.Combine(Make(), "Holiday");
			Picture(Path.Combine(holiday, "sea.jpg"));
			Write(Path.Combine(holiday, "notes.txt"), new byte[3]);
			// With the root selected, the chosen folder is copied as a new album, and the text
			// file is skipped.
			Tree.SelectedNode = Tree.Nodes[0];
			Get<FolderBrowserDialog>(_photos, "folderBrowserDialog1").SelectedPath = holiday;
			using (Answer.With(Answer.Click("OK")))
				Click(_photos, "addFolder_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Album("Holiday"), "sea.jpg"))));
			Assert.False(File.Exists(Path.Combine(Album("Holiday"), "notes.txt")));
			// Waits for the tree to show both albums before the same folder is added again.
			WaitFor(() => Tree.Nodes[0].Nodes.Count == 2);

			// The dialog path still points at Holiday, so adding it again reports that the folder
			// exists. The second answer dismisses that message.
			using (Answer a = Answer.With(Answer.Click("OK"), Answer.Click("OK")))
			{
				Click(_photos, "addFolder_Click");
				Assert.StartsWith("Folder allready exists", a.Seen.Last());
			}
			string empty = Path.Combine(Make(), "Empty");
			Write(Path.Combine(empty, "readme.txt"), new byte[1]);
			Get<FolderBrowserDialog>(_photos, "folderBrowserDialog1").SelectedPath = empty;
			// A folder with no pictures is refused with a message starting No music detected, and
			// no album is made.
			using (Answer b = Answer.With(Answer.Click("OK"), Answer.Click("OK")))
			{
				Click(_photos, "addFolder_Click");
				Assert.StartsWith("No music detected", b.Seen.Last());
			}
			Assert.False(Directory.Exists(Album("Empty")));
		}

		[Fact]
		public void DroppedFilesAreCopiedAndDraggedPhotosMoved()
		{
			Connect();
			Directory.CreateDirectory(Album("Other"));
			// Reassigning pspPath makes the tree pick up the new Other folder.
			_photos.pspPath = _card;
			SelectAlbum("Trip");
			string dropped = Picture(Path.Combine(Make(), "dropped.jpg"));
			Drop(_photos, "listViewPhotos_DragDrop", List, new[] { dropped });
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Album("Trip"), "dropped.jpg"))));
			ListViewItem hill = List.Items.Cast<ListViewItem>().First(i => i.Text == "hill");
			// Dropping on a photo's bounds also copies the file into the album.
			Drop(_photos, "listViewPhotos_DragDrop", List, new[] { Picture(Path.Combine(Make(), "onphoto.jpg")) }, hill.Bounds);
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Album("Trip"), "onphoto.jpg"))));

			// The refresh timer handler is called repeatedly until the list shows all four photos.
			WaitFor(() => { Click(_photos, "timerRefresh_Tick"); return List.Items.Count == 4; });
			SelectAlbum("Trip");
			ListViewItem beach = List.Items.Cast<ListViewItem>().First(i => i.Text == "beach");
			TreeNode other = Tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Other");
			// Dragging a photo onto another album moves the file.
			Drop(_photos, "treeViewPhotos_DragDrop", Tree, beach, other.Bounds);
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Album("Other"), "beach.jpg")) && !File.Exists(Path.Combine(Album("Trip"), "beach.jpg"))));

			WaitFor(() => { Click(_photos, "timerRefresh_Tick"); return List.Items.Count == 3; });
			SelectAlbum("Trip");
			hill = List.Items.Cast<ListViewItem>().First(i => i.Text == "hill");
			TreeNode trip = Tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Trip");
			// Dropping a photo onto its own album empties the pending-delete list and leaves the
			// file in place.
			Drop(_photos, "treeViewPhotos_DragDrop", Tree, hill, trip.Bounds);
			Assert.True(WaitFor(() => Get<ArrayList>(_photos, "_pathsToDelete").Count == 0));
			Assert.True(File.Exists(Path.Combine(Album("Trip"), "hill.png")));

			_photos.pspDisconnected();
			// After disconnection a drop of file paths on the tree must not throw.
			Drop(_photos, "treeViewPhotos_DragDrop", Tree, new[] { dropped });
		}

		[Fact]
		public void FoldersAreCreatedPhotosRenamedAndDeleted()
		{
			Connect();
			using (Answer.With(f => { Answer.Controls(f).OfType<TextBox>().First().Text = "Party"; Answer.Click("OK")(f); }))
				Click(_photos, "buttonCreateFolder_Click");
			Assert.True(Directory.Exists(Album("Party")));

			SelectAlbum("Trip");
			ListViewItem hill = SelectPhoto("hill");
			Call(_photos, "listViewPhotos_BeforeLabelEdit", List, new LabelEditEventArgs(hill.Index));
			// The rename keeps the .png extension, so hill.png becomes mountain.png.
			Call(_photos, "listViewPhotos_AfterLabelEdit", List, new LabelEditEventArgs(hill.Index, "mountain"));
			Assert.True(File.Exists(Path.Combine(Album("Trip"), "mountain.png")));
			Assert.False(File.Exists(Path.Combine(Album("Trip"), "hill.png")));

			SelectPhoto("beach");
			Click(_photos, "buttonDelete_Click");
			Assert.False(File.Exists(Path.Combine(Album("Trip"), "beach.jpg")));

			// With the root selected, albums appear as list items, so selecting Party and deleting
			// it removes the folder.
			Tree.SelectedNode = Tree.Nodes[0];
			Application.DoEvents();
			SelectPhoto("Party");
			Click(_photos, "buttonDelete_Click");
			Assert.False(Directory.Exists(Album("Party")));

			for (int i = 0; i < 40; i++)
				Directory.CreateDirectory(Album("Album" + i));
			_photos.pspPath = _card;
			// With the root scrolled out of view, the tree's Delete entry is disabled, and
			// clicking it anyway removes nothing.
			ScrollPastRoot(Tree);
			Call(_photos, "contextMenuStripTreeView_Opening", Tree, new CancelEventArgs());
			Assert.False(Get<ToolStripMenuItem>(_photos, "deleteToolStripMenuItemTreeView").Enabled);
			Click(_photos, "deleteToolStripMenuItemTreeView_Click");
			Assert.True(Directory.Exists(Album("Trip")));

			ListViewItem trip = SelectPhoto("Trip");
			Call(_photos, "listViewPhotos_BeforeLabelEdit", List, new LabelEditEventArgs(trip.Index));
			// An album rename containing a slash is refused.
			Call(_photos, "listViewPhotos_AfterLabelEdit", List, new LabelEditEventArgs(trip.Index, "Trip/2"));
			Assert.True(Directory.Exists(Album("Trip")));
		}

		[Fact]
		public void DoubleClickOpensTheViewerAndWallpaperIsSet()
		{
			// A three-byte file that is not a readable image.
			Write(Path.Combine(Album("Trip"), "broken.jpg"), new byte[] { 1, 2, 3 });
			Connect();
			SelectAlbum("Trip");
			SelectPhoto("broken");
			Click(_photos, "listViewPhotos_DoubleClick");
			Click(_photos, "labelSetWallpaper_Click");
			// Neither the double-click on the unreadable file nor the wallpaper click after it
			// leaves a viewer open.
			Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is CPictureView);
			// SelectPhoto adds to the selection, so the broken file is deselected first.
			List.SelectedItems.Clear();
			SelectPhoto("beach");
			Click(_photos, "listViewPhotos_DoubleClick");
			Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is CPictureView);

			// The wallpaper is expected as wallpaper.bmp in Desktop under HOME. Any earlier copy
			// is deleted so the check shows that this click wrote it.
			string wallpaper = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Desktop", "wallpaper.bmp");
			if (File.Exists(wallpaper)) File.Delete(wallpaper);
			Click(_photos, "labelSetWallpaper_Click");
			Assert.True(File.Exists(wallpaper));
			// The registry wallpaper style is set to 2 alongside the file.
			Assert.Equal("2", Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop").GetValue("WallpaperStyle"));
		}

		[Fact]
		public void DemoQuotaRefusesALargeBatchAndCountsAnAcceptedOne()
		{
			// The count is written as 2 + 57. By the assertions, a batch of three is refused and
			// leaves no file, a single file is accepted, the value drops by one to 58, and the
			// label reads 1 remaining.
			CRegEntry.setKeyValue("ph_cnt", 2 + 57);
			Connect(true);
			SelectAlbum("Trip");
			string source = Make();
			string[] three = { Picture(Path.Combine(source, "a.jpg")), Picture(Path.Combine(source, "b.jpg")), Picture(Path.Combine(source, "c.jpg")) };
			using (Answer a = Answer.With(Answer.Files(three), Answer.Click("OK")))
			{
				Click(_photos, "buttonAddPhoto_Click");
				Assert.StartsWith("PSP Feeder Demo", a.Seen.Last());
			}
			Assert.False(File.Exists(Path.Combine(Album("Trip"), "a.jpg")));

			using (Answer.With(Answer.Files(three[0])))
				Click(_photos, "buttonAddPhoto_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Album("Trip"), "a.jpg"))));
			Assert.Equal(1 + 57, CRegEntry.readKeyValue("ph_cnt"));
			// The general-purpose timer handler is what refreshes the demo label from the stored
			// count.
			Click(_photos, "timerGeneralPurpose_Tick");
			Assert.Equal("DEMO : 1 photo copies remaining.", Get<Label>(_photos, "labelDemoStatus").Text);
		}
	}
}
