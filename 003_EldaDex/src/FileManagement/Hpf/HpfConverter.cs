/*
 * Writes hpf files, either from an existing shpf file or from a MasterBridgeTrial already in
 * memory. Both public paths end in the private WriteFromTrial with version 7, which wraps the
 * trial and version in HpfFileParameters and hands them to an HPFWriter.
 */
using System.IO;
using EldaDex.Models;
using EldaDex.Utility;
using Evrelix.FileUtility.File_Writers.Interface;
using FileReader.Interface;
using FileUtility.File_Writers;
using Evrelix.FileManager.Reader;

namespace EldaDex.FileManagement.Hpf;
public class HpfConverter
{
    public bool WriteFromShpf(string shpfPath, string hpfPath)
    {
        // The shpf is read into a trial named after the hpf file without its extension; for
        // example, run1.hpf gives the name run1.
        var evrelixFile = new EvrelixFileReader(shpfPath, false);
        var hpfFileNameWithoutExtension = Path.GetFileNameWithoutExtension(hpfPath);
        var masterBridgeTrial = DbMasterBridgeTrialFactory.CreateInstance(evrelixFile, hpfFileNameWithoutExtension);
        var defaultVersion = 7;
        return WriteFromTrial(masterBridgeTrial, hpfPath, defaultVersion);
    }
    public bool WriteFromTrial(MasterBridgeTrial trial, string hpfPath)
    {
        var defaultVersion = 7;
        return WriteFromTrial(trial, hpfPath, defaultVersion);
    }

    private bool WriteFromTrial(MasterBridgeTrial trial, string hpfPath, int shpfVersion)
    {
        var fileParameters = new HpfFileParameters(trial, shpfVersion);
        // Writer messages go to DebugLog, and the method returns true whenever this constructor
        // call does not throw.
        var writer = new HPFWriter(
            logger: m => DebugLog.Write(m),
            filePath: hpfPath,
            file: fileParameters,
            linkSampling: HPFWriter.LinkResampling.LegacyMaintainSampleRates,
            linkFreq: 0d
        );
        return true;
    }
}

class HpfFileParameters : IHpfFileParameters
{
    public HpfFileParameters(IFileTrial trial, int shpfVersion)
    {
        ShpfVersion = shpfVersion;
        Trial = trial;
    }

    public int ShpfVersion { get; }
    public IFileTrial Trial { get; }
}
