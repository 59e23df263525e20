using System.Collections;

/// <summary>
/// Something whose state can be written to and read back from a Hashtable (see Store).
/// </summary>
public interface IStorable {
	string storageID { get; }
	Hashtable storageData { get; set; }
	Hashtable storageDataDefaults { get; }
}
