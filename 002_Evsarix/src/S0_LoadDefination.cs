/*
 * Loads the static game definitions into Definations, reusing an encrypted local cache when the
 * server says it is still current. If Definations is already inited, the task completes at once.
 * Otherwise it decrypts the cache and sends its MD5 with the player id to General/loadDef1. In the
 * callback, the literal reply local_cache_ok means the cached text is applied. Any other reply is
 * applied and then saved encrypted as the new cache. Transport, parse or save failures end the
 * task with error.
 */
using plyCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/*
 * 首先尝试从本地载入defination
 * 然后，再从web加载，如果是最新的话，就直接用本地的
 * */
public class S0_LoadDefination : Task
{
    static string path = Utility.basePath + "/staticDef.xml";

    string localFileContent;
    /// <summary>
    /// Empty unless a cache file was both read and hashed.
    /// </summary>
    string md5 = string.Empty;
    public override void run()
    {
        if (Definations.instance.inited)
        {
            complete();
            return;
        }

        readLocalCacheAndMD5();

        Dictionary<string, string> dic = new Dictionary<string, string>{
               {"player_id", Account.instance.player_id},
               {"local_cache_md5",md5}
        };

        var req = WebRequest.GenerateRequest("General/loadDef1", dic);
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
                Log.Debug("======= load static from server");

                // The reply is applied before it is saved, so if setDefinationString throws, the
                // reply is not cached.
                Definations.instance.setDefinationString(req.www.text);
                SaveUtils.EncryptAndSave(path, req.www.text);
            }
            else
            {
                Log.Debug("======= load static from localcache");
                Definations.instance.setDefinationString(localFileContent);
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
    /// Errors while decrypting or hashing are ignored, and md5 then stays empty.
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
