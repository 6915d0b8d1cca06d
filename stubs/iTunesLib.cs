// Stand-in for iTunes' automation library (iTunesLib), which cannot be had here: only the members
// that iTunesWrapper calls. The library is the media files in one folder of this machine, named by
// the environment variable PSPF_ITUNES_LIBRARY (default ~/Music/iTunes): <Artist>/<Album>/<file>,
// each file a track named after it, of the kind its extension gives (.m4p is protected AAC audio);
// each .m3u file there is a user playlist of the same name, listing files relative to the folder
// or absolute. Without the folder the application object cannot be created, as when iTunes is not
// installed.
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace iTunesLib
{
	public enum ITCOMDisabledReason { ITCOMDisabledReasonOther, ITCOMDisabledReasonDialog, ITCOMDisabledReasonQuitting }
	public enum ITSourceKind { ITSourceKindUnknown, ITSourceKindLibrary }
	public enum ITPlaylistKind { ITPlaylistKindUnknown, ITPlaylistKindLibrary, ITPlaylistKindUser }
	public enum ITPlaylistSearchField { ITPlaylistSearchFieldAll, ITPlaylistSearchFieldVisible, ITPlaylistSearchFieldArtists, ITPlaylistSearchFieldAlbums, ITPlaylistSearchFieldComposers, ITPlaylistSearchFieldSongNames }

	public delegate void _IiTunesEvents_OnCOMCallsDisabledEventEventHandler(ITCOMDisabledReason reason);
	public delegate void _IiTunesEvents_OnCOMCallsEnabledEventEventHandler();
	public delegate void _IiTunesEvents_OnDatabaseChangedEventEventHandler(object deletedObjectIDs, object changedObjectIDs);

	public interface IITTrack
	{
		string Name { get; }
		string Artist { get; }
		string Album { get; }
		string Comment { get; }
		string Composer { get; }
		string Genre { get; }
		string Grouping { get; }
		int TrackNumber { get; }
		int TrackCount { get; }
		int BitRate { get; }
		int Duration { get; }
		int Size { get; }
		int Index { get; }
		int Rating { get; }
		DateTime PlayedDate { get; }
		string KindAsString { get; }
	}

	public interface IITFileOrCDTrack : IITTrack
	{
		string Location { get; }
	}

	public class IITTrackCollection : IEnumerable
	{
		internal readonly ArrayList Items = new ArrayList();
		public int Count { get { return Items.Count; } }
		public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
	}

	public class IITPlaylist
	{
		public string Name { get; internal set; }
		public ITPlaylistKind Kind { get; internal set; }
		public IITTrackCollection Tracks { get; internal set; }
	}

	public class IITLibraryPlaylist : IITPlaylist
	{
		/// <summary>Tracks whose artist or album is the text, ignoring case; null finds every track.</summary>
		public IITTrackCollection Search(string searchText, ITPlaylistSearchField searchFields)
		{
			IITTrackCollection found = new IITTrackCollection();
			foreach (IITTrack t in Tracks)
			{
				// Only the albums field searches albums; every other field, the song names and all
				// fields included, compares the artist, and only a whole case-insensitive match
				// counts, whereas iTunes searches the chosen fields for the text.
				string field = searchFields == ITPlaylistSearchField.ITPlaylistSearchFieldAlbums ? t.Album : t.Artist;
				if (searchText == null || string.Equals(field, searchText, StringComparison.OrdinalIgnoreCase))
					found.Items.Add(t);
			}
			return found;
		}
	}

	public class IITPlaylistCollection : IEnumerable
	{
		internal readonly ArrayList Items = new ArrayList();
		public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }

		public IITPlaylist get_ItemByName(string name)
		{
			return Items.Cast<IITPlaylist>().FirstOrDefault(p => p.Name == name);
		}
	}

	public class IITSource
	{
		public ITSourceKind Kind { get; internal set; }
		public IITPlaylistCollection Playlists { get; internal set; }
	}

	public class IITSourceCollection : IEnumerable
	{
		internal readonly ArrayList Items = new ArrayList();
		public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
	}

	internal class FileTrack : IITFileOrCDTrack
	{
		public string Name { get; set; }
		public string Artist { get; set; }
		public string Album { get; set; }
		/// <summary>
		/// Comment, composer, genre and grouping are always empty, and bit rate, duration and
		/// rating always 0, in this stub, unlike iTunes, which reports each track's own values.
		/// </summary>
		public string Comment { get { return ""; } }
		public string Composer { get { return ""; } }
		public string Genre { get { return ""; } }
		public string Grouping { get { return ""; } }
		public int TrackNumber { get; set; }
		public int TrackCount { get; set; }
		public int BitRate { get { return 0; } }
		public int Duration { get { return 0; } }
		public int Size { get; set; }
		public int Index { get; set; }
		public int Rating { get { return 0; } }
		public DateTime PlayedDate { get { return DateTime.MinValue; } }
		public string Location { get; set; }
		public string KindAsString
		{
			get
			{
				string ext = Path.GetExtension(Location).ToLowerInvariant();
				// Only .m4p gets an iTunes kind name; any other extension becomes the upper-cased
				// extension plus "file", such as "MP3 file", where iTunes says "MPEG audio file".
				return ext == ".m4p" ? "Protected AAC audio file" : ext.TrimStart('.').ToUpperInvariant() + " file";
			}
		}
	}

	public class iTunesAppClass
	{
		private static readonly string[] MediaTypes = { ".mp3", ".m4a", ".m4p", ".aac", ".wav", ".ogg", ".wma", ".m4v", ".mp4", ".mov", ".avi", ".mpg", ".mpeg" };

		/// <summary>
		/// None of these events is ever raised in this stub, unlike iTunes, which raises them when
		/// its scripting interface is disabled or enabled again and when its database changes.
		/// </summary>
		public event _IiTunesEvents_OnCOMCallsDisabledEventEventHandler OnCOMCallsDisabledEvent;
		public event _IiTunesEvents_OnCOMCallsEnabledEventEventHandler OnCOMCallsEnabledEvent;
		public event _IiTunesEvents_OnDatabaseChangedEventEventHandler OnDatabaseChangedEvent;

		public IITLibraryPlaylist LibraryPlaylist { get; private set; }
		public IITSource LibrarySource { get; private set; }
		public IITSourceCollection Sources { get; private set; }

		/// <summary>Reads the library folder; throws when there is none.</summary>
		public iTunesAppClass()
		{
			string root = was.standins.StandInData.Folder("PSPF_ITUNES_LIBRARY", "Music", "iTunes");
			if (!Directory.Exists(root))
				throw new InvalidOperationException("iTunes library not found: " + root);

			LibraryPlaylist = new IITLibraryPlaylist { Name = "Library", Kind = ITPlaylistKind.ITPlaylistKindLibrary, Tracks = new IITTrackCollection() };
			foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f))
			{
				if (!MediaTypes.Contains(Path.GetExtension(file).ToLowerInvariant()))
					continue;
				string[] parts = file.Substring(root.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
				LibraryPlaylist.Tracks.Items.Add(new FileTrack
				{
					Name = Path.GetFileNameWithoutExtension(file),
					Artist = parts.Length > 1 ? parts[0] : null,
					Album = parts.Length > 2 ? parts[1] : null,
					Size = (int)new FileInfo(file).Length,
					Index = LibraryPlaylist.Tracks.Count + 1,
					Location = file
				});
			}

			LibrarySource = new IITSource { Kind = ITSourceKind.ITSourceKindLibrary, Playlists = new IITPlaylistCollection() };
			LibrarySource.Playlists.Items.Add(LibraryPlaylist);
			foreach (string m3u in Directory.GetFiles(root, "*.m3u").OrderBy(f => f))
			{
				IITPlaylist list = new IITPlaylist { Name = Path.GetFileNameWithoutExtension(m3u), Kind = ITPlaylistKind.ITPlaylistKindUser, Tracks = new IITTrackCollection() };
				foreach (string line in File.ReadAllLines(m3u).Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")))
				{
					string full = Path.GetFullPath(Path.Combine(root, line));
					foreach (FileTrack t in LibraryPlaylist.Tracks)
						if (t.Location == full)
							list.Tracks.Items.Add(t);
				}
				LibrarySource.Playlists.Items.Add(list);
			}
			Sources = new IITSourceCollection();
			Sources.Items.Add(LibrarySource);
		}
	}
}
