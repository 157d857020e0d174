/*
 * Plain data types with no behaviour that describe playlists, tracks, albums and artists, plus the
 * nested records they contain. Each date is a long held in its own one-field wrapper class.
 * Records point at each other through string arrays of ids, which by their names hold other
 * records' _id values. The two list wrappers at the top group many playlists or many tracks.
 */
using System.Collections.Generic;

namespace MCenterPListSave
{
    /// <summary>
    /// Wrapper holding a list of playlists; the list is not created here, so it stays null until
    /// assigned.
    /// </summary>
    public class PlaylistClasses
    {
		public List<PlaylistClass> PlaylistClassList { get; set; }
	}

	public class TrackClasses
	{
		public List<TrackClass> TrackClassList { get; set; }
	}

	/// <summary>
	/// Album record; coverArts, the id arrays and _tags are arrays that stay null unless set.
	/// </summary>
	public class Album
	{
		public string title { get; set; }
		public string sorting { get; set; }
		public Coverart[] coverArts { get; set; }
		public Releasedate releaseDate { get; set; }
		public string _hash { get; set; }
		public string _id { get; set; }
		public Createdat createdAt { get; set; }
		public Updatedat updatedAt { get; set; }
		public string[] _artistIds { get; set; }
		public string[] _trackIds { get; set; }
		/// <summary>
		/// Tags are typed as object, so their contents have no fixed shape here.
		/// </summary>
		public object[] _tags { get; set; }
	}

	/// <summary>
	/// Releasedate, Createdat, Updatedat, Modifieddate and Metamodifieddate are separate types with
	/// the same single long field, so one cannot be assigned where another is expected.
	/// </summary>
	public class Releasedate
	{
		public long date { get; set; }
	}

	public class Createdat
	{
		public long date { get; set; }
	}

	public class Updatedat
	{
		public long date { get; set; }
	}

	public class Coverart
	{
		public int format { get; set; }
		public string mimeType { get; set; }
		public int size { get; set; }
		public string uri { get; set; }
		public int height { get; set; }
		public int width { get; set; }
	}

	public class Artist
	{
		public string name { get; set; }
		public string sorting { get; set; }
		public Coverart[] coverArts { get; set; }
		public Externalurl externalUrl { get; set; }
		public string _id { get; set; }
		public Createdat createdAt { get; set; }
		public Updatedat updatedAt { get; set; }
	}

	/// <summary>
	/// Has no members, so an instance carries no data.
	/// </summary>
	public class Externalurl
	{
	}

	public class PlaylistClass
	{
		public string sourceUri { get; set; }
		public string comment { get; set; }
		public string author { get; set; }
		public string provider { get; set; }
		public string title { get; set; }
		public string sorting { get; set; }
		public Coverart[] coverArts { get; set; }
		public string _id { get; set; }
		public Createdat createdAt { get; set; }
		public Updatedat updatedAt { get; set; }
		public string[] _trackIds { get; set; }
		public object[] _tags { get; set; }
	}

	/// <summary>
	/// Track record: file describes one audio file and renditions lists further entries with the
	/// same fields, while disc and track each hold a number and a count.
	/// </summary>
	public class TrackClass
	{
		public int type { get; set; }
		public FileClass file { get; set; }
		public Metamodifieddate metaModifiedDate { get; set; }
		public Rating rating { get; set; }
		public string title { get; set; }
		public string sorting { get; set; }
		public Coverart[] coverArts { get; set; }
		public Disc disc { get; set; }
		public Rendition[] renditions { get; set; }
		public int source { get; set; }
		public Track track { get; set; }
		public int kind { get; set; }
		public int duration { get; set; }
		public Analysis analysis { get; set; }
		public int playCount { get; set; }
		public Releasedate releaseDate { get; set; }
		public int transferCount { get; set; }
		public string _id { get; set; }
		public Createdat createdAt { get; set; }
		public Updatedat updatedAt { get; set; }
		public string _genre { get; set; }
		public string[] _artistIds { get; set; }
		public object[] _tags { get; set; }
	}

	public class FileClass
	{
		public int format { get; set; }
		public string mimeType { get; set; }
		public Modifieddate modifiedDate { get; set; }
		public int size { get; set; }
		public string uri { get; set; }
		public int audioCodec { get; set; }
		public int channel { get; set; }
		public int samplingFrequency { get; set; }
		public int audioBitDepth { get; set; }
		public int audioBitRate { get; set; }
	}

	public class Modifieddate
	{
		public long date { get; set; }
	}

	public class Metamodifieddate
	{
		public long date { get; set; }
	}

	public class Rating
	{
		public string mode { get; set; }
		public int auto { get; set; }
		public int manual { get; set; }
	}

	public class Disc
	{
		public int count { get; set; }
		public int number { get; set; }
	}

	public class Track
	{
		public int count { get; set; }
		public int number { get; set; }
	}

	public class Analysis
	{
		public int twelveTone { get; set; }
	}

	/// <summary>
	/// Has the same members as FileClass but is its own type, so a Rendition and a FileClass are
	/// not interchangeable without copying fields.
	/// </summary>
	public class Rendition
	{
		public int format { get; set; }
		public string mimeType { get; set; }
		public Modifieddate modifiedDate { get; set; }
		public int size { get; set; }
		public string uri { get; set; }
		public int audioCodec { get; set; }
		public int channel { get; set; }
		public int samplingFrequency { get; set; }
		public int audioBitDepth { get; set; }
		public int audioBitRate { get; set; }
	}
}
