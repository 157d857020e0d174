/*
 * Plain property classes describing the nested layout of a JSON settings document. A root with
 * _private and _public branches splits into one class per JSON object. Objects under the same key
 * with different fields get numbered class names, such as Info and Info1 or AudioCd and AudioCd1,
 * so each shape has its own type. Keys that are C# keywords appear with a leading underscore,
 * matching the text rewrite in GetSongStorageFolder.
 */
using System;
using System.Text;

namespace MCenterPListSave {
    public class Rootobject {
        /// <summary>
        /// A JSON key "private" binds to this property by name only if the text uses the
        /// underscored key. The same holds for _public and _params.
        /// </summary>
        public Private _private { get; set; }
        public Public _public { get; set; }
    }

    public class Private {
        public Library library { get; set; }
        public AudioCd audiocd { get; set; }
        public AudioRecognition audiorecognition { get; set; }
        public AudioOutputDevice audiooutputdevice { get; set; }
        public Dms dms { get; set; }
        public Transfer transfer { get; set; }
        public Player player { get; set; }
    }

    public class Library {
        public string packagerootdir { get; set; }
    }

    public class AudioCd {
        /// <summary>
        /// Within this namespace the type name Encoding refers to the class declared below, not the
        /// framework type.
        /// </summary>
        public Encoding encoding { get; set; }
    }

    /// <summary>
    /// Inside namespace MCenterPListSave this class hides System.Text.Encoding for simple-name
    /// lookups, even with the using directive above. Code here must therefore write
    /// System.Text.Encoding in full to reach the framework type.
    /// </summary>
    public class Encoding {
        public int formatId { get; set; }
        public int bitrate { get; set; }
        public bool qualityPriority { get; set; }
    }

    public class AudioRecognition {
        public string servicelocale { get; set; }
        /// <summary>
        /// Integer array; a JSON array of numbers binds element by element.
        /// </summary>
        public int[] autofetchtarget { get; set; }
    }

    public class AudioOutputDevice {
        public OutputDevices outputdevices { get; set; }
    }

    public class OutputDevices {
        public string mode { get; set; }
        public Format format { get; set; }
        public Asio asio { get; set; }
        public Wasapi wasapi { get; set; }
        public Dmr dmr { get; set; }
    }

    public class Format {
        public bool entrustMode { get; set; }
        public int quantizationBits { get; set; }
        public int samplingRate { get; set; }
    }

    public class Asio {
        public string deviceName { get; set; }
        public string[] devices { get; set; }
        /// <summary>
        /// Elements of unknown shape are held as plain objects.
        /// </summary>
        public object[] incomplete { get; set; }
    }

    public class Wasapi {
        public string deviceName { get; set; }
        public bool eventDriven { get; set; }
        public string[] devices { get; set; }
        public object[] incomplete { get; set; }
    }

    public class Dmr {
        public string deviceName { get; set; }
        public string udn { get; set; }
    }

    public class Dms {
        public string libraryname { get; set; }
    }

    public class Transfer {
        public int convertbitrate { get; set; }
    }

    public class Player {
        public bool dseestate { get; set; }
        public string equalizerid { get; set; }
        public EqualizerParams equalizerparams { get; set; }
        public bool equalizerstate { get; set; }
    }

    public class EqualizerParams {
        /// <summary>
        /// Integer pregain plus one integer value per band, as stored in the JSON.
        /// </summary>
        public int pregain { get; set; }
        public int band31Hz { get; set; }
        public int band62Hz { get; set; }
        public int band125Hz { get; set; }
        public int band250Hz { get; set; }
        public int band500Hz { get; set; }
        public int band1000Hz { get; set; }
        public int band2000Hz { get; set; }
        public int band4000Hz { get; set; }
        public int band8000Hz { get; set; }
        public int band16000Hz { get; set; }
    }

    public class Public {
        public GeneralSettings generalsettings { get; set; }
        public Initial initial { get; set; }
        public LastPage lastpage { get; set; }
        /// <summary>
        /// Playlist IDs kept as strings in their JSON array order.
        /// </summary>
        public string[] playlistidorder { get; set; }
        public ServiceMora servicemora { get; set; }
        public LastPaths lastpaths { get; set; }
    }

    public class GeneralSettings {
        /// <summary>
        /// A separate class from the private-branch AudioCd because the fields differ: a target
        /// drive here, encoding settings there.
        /// </summary>
        public AudioCd1 audiocd { get; set; }
        public Others others { get; set; }
        public Update update { get; set; }
        public Display display { get; set; }
        public Column column { get; set; }
    }

    public class AudioCd1 {
        public string targetdrive { get; set; }
    }

    public class Others {
        public int checkedinstalledsettingsversion { get; set; }
        public bool sendusagedata { get; set; }
    }

    public class Update {
        public string checkfrequency { get; set; }
        /// <summary>
        /// The date text must parse as a DateTime for this object to bind.
        /// </summary>
        public DateTime lastautoupdatedate { get; set; }
    }

    public class Display {
        /// <summary>
        /// float, so fractional rates are kept.
        /// </summary>
        public float magnificationrate { get; set; }
    }

    public class Column {
        public Albums albums { get; set; }
        public string[] displaycolumnkeys { get; set; }
        public Tracks tracks { get; set; }
    }

    public class Albums {
        public Info info { get; set; }
    }

    public class Info {
        public string[] sortKeys { get; set; }
        public int maxSortKeySize { get; set; }
        /// <summary>
        /// Underscored because params is a C# keyword. Albums use Params; tracks use Params1
        /// through Info1.
        /// </summary>
        public Params _params { get; set; }
    }

    public class Params {
        public Title title { get; set; }
        public Artist1 artist { get; set; }
        public Genre genre { get; set; }
        public Releasedate1 releaseDate { get; set; }
        public Registereddate registeredDate { get; set; }
    }

    public class Title {
        public int width { get; set; }
        public int sortOrder { get; set; }
    }

    public class Artist1 {
        public int width { get; set; }
        public int sortOrder { get; set; }
    }

    public class Genre {
        public int width { get; set; }
        public int sortOrder { get; set; }
    }

    public class Releasedate1 {
        /// <summary>
        /// width is float here, while Title, Artist1, Genre and Registereddate use int. Each column
        /// keeps its own type.
        /// </summary>
        public float width { get; set; }
        public int sortOrder { get; set; }
    }

    public class Registereddate {
        public int width { get; set; }
        public int sortOrder { get; set; }
    }

    public class Tracks {
        public Info1 info { get; set; }
    }

    /// <summary>
    /// Same fields as Info, except that _params has the tracks column set Params1.
    /// </summary>
    public class Info1 {
        public string[] sortKeys { get; set; }
        public int maxSortKeySize { get; set; }
        public Params1 _params { get; set; }
    }

    public class Params1 {
        public Title1 title { get; set; }
        public Registereddate1 registeredDate { get; set; }
        public Trackartist trackArtist { get; set; }
    }

    public class Title1 {
        public float width { get; set; }
        public int sortOrder { get; set; }
    }

    public class Registereddate1 {
        public float width { get; set; }
        public int sortOrder { get; set; }
    }

    public class Trackartist {
        public float width { get; set; }
        public int sortOrder { get; set; }
    }

    public class Initial {
        public bool welcomedialog { get; set; }
        public bool initialimported { get; set; }
    }

    public class LastPage {
        public string lastmainpageid { get; set; }
        public string lastmainpagelistmode { get; set; }
    }

    public class ServiceMora {
        public string lastdownloadurl { get; set; }
    }

    public class LastPaths {
        public string importfolder { get; set; }
    }
}
