/*
 * Checks the email typed into the panel, both when the field loses focus and when the change
 * button is pressed, and shows a localized error when it is empty or malformed. A valid address is
 * sent through HTTPHelper with the current player id. The reply's "code" field then decides
 * between saving the new address into the shared Account, reporting that the address already
 * exists, or reporting a general failure, each shown in a new OopsDlg.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Boo.Lang;

[System.Serializable]
public class SetUI_ChangeEmailPanel : MonoBehaviour
{
    public SpriteText newEmail;
    public UITextField newEmailUITextField;
    public SpriteText txtCheckNewEmail;

    Account account
    {
        get
        {
            return Account.instance;
        }
    }

    public virtual void Awake()
    {
        // The error label stays hidden until a check fails.
        txtCheckNewEmail.gameObject.SetActiveRecursively(false);
        newEmailUITextField.onLostFocusEvent += onNewEmailLostFocusEvent;
    }

    void onNewEmailLostFocusEvent()
    {
        onCheckNewEmail();
    }

    void onCheckNewEmail()
    {
        string checkRes = null;
        checkRes = checkNewEmail();

        if (null != checkRes) {
            txtCheckNewEmail.Text = checkRes;
            txtCheckNewEmail.gameObject.SetActiveRecursively(true);

            AnalyticsReporter.reportEvent("register_create_oops_erroremial");
        }
        else
            txtCheckNewEmail.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Returns null when the address is acceptable, otherwise the localized message to show; empty
    /// text gets a different message from a bad format.
    /// </summary>
    private string checkNewEmail()
    {
        if (!string.IsNullOrEmpty(newEmail.Text)) {
            //创建验证email格式的正则表达式
            if (Regex.IsMatch(newEmail.Text, @"^([0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$"))
                return null;
            return Localization.instance.Get("invalid_email");
        } else {
            return Localization.instance.Get("empty_email");
        }
    }

    public virtual void onChangeEmailBtn()
    {
        changeEmail();
    }

    private void changeEmail()
    {
        string checkRes = null;
        checkRes = checkNewEmail();

        if (null != checkRes) {
            txtCheckNewEmail.Text = checkRes;
            txtCheckNewEmail.gameObject.SetActiveRecursively(true);
            AnalyticsReporter.reportEvent("register_create_oops_erroremail");
        }
        else
            HTTPHelper.instance.changeEmail(account.player_id, newEmail.Text, ChangeEmailDelegate);
    }

    void ChangeEmailDelegate(WebRequest req)
    {
        //字段详细描述见password
        string code = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
        Log.Debug("REQ #" + req.seq + " changeemail Finished " + req.www.Response.DataAsText);
        Log.Debug(code);
        // Code "0" is success, and only then is the new address stored and saved locally; "10"
        // means the address is already taken.
        if ("0" == code)
        {
            AnalyticsReporter.reportEvent("changeemail_sever_successed");
            account.player_email = newEmail.Text;

            account.save();

            createOopsDlg().setText(Localization.instance.Get("email_successfully_changed"), false);
        }
        else if ("10" == code)
            createOopsDlg().setText(Localization.instance.Get("email_already_exists"));
        else
            createOopsDlg().setText(Localization.instance.Get("failed_to_change_email"));
    }

    private OopsDlg createOopsDlg()
    {
        // Loads and instantiates a fresh dialog prefab on every call.
        return ((GameObject)GameObject.Instantiate(Resources.Load("OopsDlg"))).GetComponent<OopsDlg>();
    }

}
