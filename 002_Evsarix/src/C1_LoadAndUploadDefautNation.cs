/*
 * Uploads the buildings of the myNation already in memory, skipping the base class's saved-file
 * check and load.
 */
using plyCommon;
using System.Xml.Serialization;

public class C1_LoadAndUploadDefautNation : C1_CheckAndUploadLocalData
{
    public override void run()
    {
        Log.DebugError("==============C1_LoadAndUploadDefautNation");
        uploadLocalData();
    }
}
