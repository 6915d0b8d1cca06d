/*
 * Keeps a table of display titles for video files and saves it as a binary-serialized ArrayList of
 * SVideoNameItem under the root's PSPFeeder folder. Each entry is keyed by the file's path with
 * the device root removed. Setting pspPath must come first: until then addXREF, removeXREF,
 * writeXREF and readXREF return without doing anything. Every add or remove rewrites the whole
 * file. readXREF replaces the in-memory table with the file's contents, through a binder that
 * admits only the list, item and array types.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace was.pspf.video
{
	/// <summary>
	/// Summary description for CVideoNaming.
	/// </summary>
	[Serializable]
	public class SVideoNameItem:ISerializable
	{	private string _filePath;
		private string _videoName;

		public string filePath{get{return _filePath;}set{_filePath=value;}}
		public string videoName{get{return _videoName;}set{_videoName=value;}}
		public SVideoNameItem()
		{
		}
		#region ISerializable Members
		/// <summary>
		/// The key names written here must match the ones read back by the serialization
		/// constructor below.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
				info.AddValue("FilePath",_filePath);
				info.AddValue("VidName",_videoName);
		}
		public SVideoNameItem(SerializationInfo info, StreamingContext ctxt)
		{
			_filePath=(string)info.GetValue("FilePath",typeof(string));
			_videoName=(string)info.GetValue("VidName",typeof(string));
		}
		#endregion
	}

	/// <summary>
	/// Maps type names while loading. Only ArrayList, SVideoNameItem and object[] are accepted, the
	/// last because an ArrayList stores its items in an object array. Any other name throws, and
	/// readXREF swallows that.
	/// </summary>
	sealed class CVideoNameBinder:SerializationBinder
	{	public override Type BindToType(string assemblyName, string typeName)
		{	if(typeName==typeof(ArrayList).FullName)
			{	return typeof(ArrayList);
			}
			if(typeName==typeof(SVideoNameItem).FullName)
			{	return typeof(SVideoNameItem);
			}
			if(typeName==typeof(object[]).FullName)
			{	return typeof(object[]);
			}
			throw new SerializationException("Unexpected type "+typeName);
		}
	}
	
	public class CVideoNaming
	{	private ArrayList _movieTable;
		private string _pspPath;
		private string _pspMovieNameDataPath;

		/// <summary>
		/// Setting the root also fixes the data file path, e.g. "E:" gives "E:\PSPFeeder\mvnmxref".
		/// </summary>
		public string pspPath{set{_pspPath=value;_pspMovieNameDataPath=_pspPath+@"\PSPFeeder\mvnmxref";}}
		public CVideoNaming()
		{	
				_movieTable=new ArrayList();
		}
		public void addXREF(string path,string title)
		{	if(_pspMovieNameDataPath==null)
			{
				return;
			}
			
			SVideoNameItem item=new SVideoNameItem();
			// Replace strips every occurrence of the root, so "E:\VIDEO\a.mp4" with root "E:" is
			// stored as "\VIDEO\a.mp4".
			item.filePath=path.Replace(_pspPath,"");
			item.videoName=title;

			while(this.removeXREF(path));
			_movieTable.Add(item);
			
			this.writeXREF();
		}
		public bool removeXREF(string path)
		{	if(_pspMovieNameDataPath==null)
			{
				return false;
			}
			string filePath=path.Replace(_pspPath,"");
			
			foreach(SVideoNameItem item in _movieTable)
			{	if(item.filePath==filePath)
				{	_movieTable.Remove(item);
					writeXREF();
					return true;
					
				}
			}
			return false;
			
		}
		public void displayPairs()
		{	if(_movieTable==null||_movieTable.Count==0)
			{	return;
			}
			foreach(SVideoNameItem item in _movieTable)
			{	Console.WriteLine(item.videoName+"    "+item.filePath);
			}
		}
		public string getMovieTitle(string path)
		{	string filePath=path.Replace(_pspPath,"");
			foreach(SVideoNameItem item in _movieTable)
			{	if(item.filePath==filePath)
				{	return item.videoName;
				}
			}
			// An unknown path yields an empty string, not null.
			return "";
		}	
		private void writeXREF()
		{	
			if(_pspMovieNameDataPath==null)
			{
				return;
			}
			if(!Directory.Exists(_pspPath+@"\PSPFeeder"))
			{	Directory.CreateDirectory(_pspPath+@"\PSPFeeder");
			}
			
			// The old file is deleted first, and then the whole table is written fresh.
			if(File.Exists(_pspMovieNameDataPath))
			{	File.Delete(_pspMovieNameDataPath);
			}
			// The stream is closed even when the write fails.
			using(Stream stream = File.Open(_pspMovieNameDataPath, FileMode.Create))
			{	BinaryFormatter bFormatter = new BinaryFormatter();
				bFormatter.Serialize(stream, _movieTable);
			}
		}
		public void readXREF()
		{	if(_pspMovieNameDataPath==null)
			{
				return;
			}
			
			// Cleared before the load, so a missing or unreadable file leaves an empty list; all
			// read errors are swallowed, and the file is closed whatever happens.
			_movieTable.Clear();
			try
			{	if(!File.Exists(_pspMovieNameDataPath))
				{	return;
				}
				using(Stream stream =File.Open(_pspMovieNameDataPath, FileMode.Open,FileAccess.Read,FileShare.Read))
				{	BinaryFormatter bFormatter = new BinaryFormatter();
					bFormatter.Binder=new CVideoNameBinder();
					_movieTable=(ArrayList)bFormatter.Deserialize(stream);
				}
			}
			catch(Exception)
			{
			}
		}
	}
}
