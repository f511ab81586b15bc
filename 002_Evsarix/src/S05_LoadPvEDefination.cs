/*
 * Loads the PvE map definitions once, using an encrypted local cache when the server reports that
 * the cache is current. If PveMapDef already has an instance, run completes at once. Otherwise it
 * reads the cache, hashes its text and sends that MD5 with the player id. The server replies
 * either with the literal text local_cache_ok, in which case the cached text is parsed, or with
 * the full XML, which is parsed and then saved as the new cache. Transport, parse or save failures
 * end the task with error.
 */
using plyCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class S05_LoadPvEDefination : Task
{
    /// <summary>
    /// Static, so every instance of this task reads and writes the same cache file.
    /// </summary>
    static string path = Utility.basePath + "/pvemap.xml";

    string localFileContent;
    /// <summary>
    /// Stays empty when no readable cache exists, and is sent as the empty string in that case.
    /// </summary>
    string md5 = string.Empty;
    public override void run()
    {
        if (PveMapDef.instance != null)
        {
            complete();
            return;
        }

        readLocalCacheAndMD5();
             Dictionary<string, string> dic = new Dictionary<string, string>{
               {"player_id", Account.instance.player_id},
               {"local_cache_md5",md5}
        };

        var req = WebRequest.GenerateRequest("General/loadPveDef", dic);
        req.finishedDelegate = LoadWebDelegate;
        req.canAnonymous = true;
        req.commonFormat = false;
        HTTPClientManager.instance.commitRequest(req);
    }

    //载入来至服务器返回的数据
    void LoadWebDelegate(WebRequest req)
    {
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
            error();
            return;
        }

        try
        {
            if (req.www.text != "local_cache_ok")
            {
                Log.Debug("======= load pve from server");

                // Parsing runs before saving, so text that fails to parse is never written to the
                // cache.
                PveMapDef.CreateInstance(req.www.text);
                SaveUtils.EncryptAndSave(path, req.www.text);
            }
            else
            {
                Log.Debug("======= load pve from local cache");
                PveMapDef.CreateInstance(localFileContent);
            }

            complete();
        }
        catch (Exception e)
        {
            Log.DebugError(e);
            error();
        }

        Log.Debug("==LLL=== Load complete from web");
    }

    /// <summary>
    /// Failures while reading or hashing are ignored, and md5 then stays empty.
    /// </summary>
    void readLocalCacheAndMD5()
    {
        if (File.Exists(path))
        {
            try
            {
                localFileContent = SaveUtils.DecryptAndRead(path);
                md5 = WebUtils.md5(localFileContent);
                Log.Debug("======= md5=" + md5);
            }
            catch (Exception)
            {

            }
        }
    }
}
