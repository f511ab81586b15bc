using System;
using System.IO;

/// <summary>
/// The player's account on this device, kept encrypted in the data folder (account.xml).
/// state: 0 new, 1 signed in, 2 to create an account, 3 registered, 4 guest, 5 local nation uploaded.
/// </summary>
public class Account
{
    /// <summary>
    /// The online states, whose nation is saved to the server rather than the local file.
    /// </summary>
    public static class State
    {
        public const int TEST = 3;
        public const int CORRUPTION = 5;
    }

    public static class LoginState
    {
        public const int NULL = 0;
        public const int FINISHED_UPDATE = 1;
        public const int START_NOT_FINISHED = 2;
        public const int ACTIVATED = 3;
        public const int StartNowAnonymous = 4;
    }

    static Account _instance;

    public static Account instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = load();
            }
            return _instance;
        }
    }

    public int state;
    public string player_id;
    public string player_name;
    public string player_passwd;
    public string player_loginCode;
    public string player_key;
    public string player_email;
    public bool isLoginedByFb;

    static string path()
    {
        return Utility.basePath + "/account.xml";
    }

    static Account load()
    {
        if (File.Exists(path()))
        {
            try
            {
                return SaveUtils.DecryptAndDeserialize<Account>(path());
            }
            catch (Exception e)
            {
                Log.DebugError(e);
            }
        }
        return new Account();
    }

    public void save()
    {
        SaveUtils.EncryptAndSerialize<Account>(path(), this);
    }

    /// <summary>
    /// Signs out: a new blank account replaces the stored one.
    /// </summary>
    public static void reset()
    {
        _instance = new Account();
        _instance.save();
    }
}
