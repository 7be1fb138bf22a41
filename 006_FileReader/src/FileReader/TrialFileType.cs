namespace FileReader;

/// <summary>
/// Used to determine if a given file is of a certain <b>TrialFileType</b>
/// </summary>
public enum TrialFileType
{
	/// <summary>
	/// UNKNOWN is the default value (0), so an unset file type reads as UNKNOWN. Only append new
	/// members to keep the numbers stable.
	/// </summary>
	UNKNOWN,
	//Trial dev file, trial and metadata embedded in the same hpf
	SHPF,
	//Trial file, no metadata
	HPF,
	CSV,
	MAT,
	EVRELIX
}
