/*
 * Drives start-up loading by chaining Task objects and reports the outcome through
 * NotificationCenter. startUpLoad runs the online chain: definitions, then nation, orders and
 * social data, ending in loadMeWebComplete. startUpLoadLocal loads definitions and an offline
 * nation. uploadMyNation then marks that nation ready, uploads it and, when the upload chain
 * finishes, reruns the online nation, order and social loads. Both entry points skip loading when
 * Game.instance.myNation is already set.
 */
using UnityEngine;

public class StartUpManager
{
    static StartUpManager _instance;

    /// <summary>
    /// The instance is created lazily on first access.
    /// </summary>
    public static StartUpManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StartUpManager();
            }
            return _instance;
        }
    }

    public StartUpManager()
    {
    }

    public void startUpLoad()
    {
        Log.Debug("startUpLoad()");
        if (Game.instance.myNation != null)
        {
            // A nation already in memory goes straight to completion; passing null is fine because
            // the handler ignores its task argument.
            loadMeWebComplete(null);
            return;
        }
        MsgManager.instance.pullMessage();
        Task task = new Task();
        task.name = "loadMeWeb";
        task.taskCompleteDelegate = loadMeWebComplete;
        task.taskErrorDelegate = loadMeError;

        task.addTask(new S0_LoadDefination());
        task.addTask(new S05_LoadPvEDefination());
        // This is added before S2_LoadProduce, which applies orders to the currentNation that this
        // task sets.
        task.addTask(new S1_LoadMeWeb(Account.instance.player_id, "ALL"));
        task.addTask(new S2_LoadProduce(Account.instance.player_id));
        // The type list names the three sections that S3_LoadSocial reads from the reply.
        task.addTask(new S3_LoadSocial(Account.instance.player_id, "OCCUPY,FRIENDS,OCCUPIED"));
        task.start();
    }

    public void startUpLoadLocal()
    {
        Log.Debug("startUpLoadLocal");
        if (Game.instance.myNation != null)
        {
            loadMeWebComplete(null);
            return;
        }
        Task task = new Task();
        task.name = "loadMeLocal";
        task.taskCompleteDelegate = uploadMyNation;
        task.taskErrorDelegate = loadMeError;
        task.addTask(new S0_LoadDefination());
        task.addTask(new S05_LoadPvEDefination());
        task.addTask(new LoadMeOffline());
        task.start();
    }

    void loadMeComplete(Task task)
    {
        Log.Debug("======loadMeComplete");
        // myNation must be non-null here because it is dereferenced.
        Game.instance.myNation.isReady = true;
        Game.instance.currentNation = Game.instance.myNation;
        // This posts startUpComplete2, which differs from the startUpComplete posted on the web
        // path.
        NotificationCenter.DefaultCenter.PostNotification(null, "startUpComplete2");
    }

    void loadMeWebComplete(Task task)
    {
        Log.Debug("======loadMeWebComplete");
        Game.instance.myNation.isReady = true;
        Game.instance.currentNation = Game.instance.myNation;
        NotificationCenter.DefaultCenter.PostNotification(null, "startUpComplete");
        SocialManager.instance.listPvP();
        HTTPHelper.instance.getIsBan();
        NotificationCenter.DefaultCenter.PostNotification(null, "LoadingComplete");
    }

    void uploadMyNation(Task task)
    {
        loadMeComplete(task);
        Account.instance.state = 5;
        Task uploadTask = new Task();
        uploadTask.name = "C1_LoadAndUploadDefautNation";
        uploadTask.taskCompleteDelegate = uploadMyNationComplete;
        uploadTask.addTask(new C1_LoadAndUploadDefautNation());
        // The upload chain runs in order: default nation upload, WebSave, then deletion of local
        // data.
        uploadTask.addTask(new WebSave());
        uploadTask.addTask(new C3_DeleteLocalData());
        uploadTask.start();
    }

    void uploadMyNationComplete(Task task)
    {
        Log.Debug("======uploadMyNationComplete");
        // Saves the account, then reloads nation, orders and social data from the server; the
        // definitions loaded by startUpLoadLocal are not requested again.
        Account.instance.save();
        Task task2 = new Task();
        task2.name = "loadMeWeb";
        task2.taskCompleteDelegate = loadMeWebComplete;
        task2.taskErrorDelegate = loadMeError;

        task2.addTask(new S1_LoadMeWeb(Account.instance.player_id, "ALL"));
        task2.addTask(new S2_LoadProduce(Account.instance.player_id));
        task2.addTask(new S3_LoadSocial(Account.instance.player_id, "OCCUPY,FRIENDS,OCCUPIED"));
        task2.start();
    }


    /// <summary>
    /// This only logs and posts no notification, so listeners waiting for startUpComplete get no
    /// signal.
    /// </summary>
    void loadMeError(Task task)
    {
        Log.Debug("======loadMeError");
    }
}
