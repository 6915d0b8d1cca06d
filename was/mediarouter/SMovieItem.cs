namespace was.mediarouter
{
	/// <summary>
	/// Structure for a movie item
	/// </summary>
	public class SMovieItem
	{
		public string SourcePath;
		public string Name;
		public string Artist;
		
		// Construct a new item from strings
		public SMovieItem(string art, string name, string path){
			this.Artist = art;
			this.Name = name;
			this.SourcePath = path;
		}
	}
}
