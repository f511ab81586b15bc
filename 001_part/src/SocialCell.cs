/*
 * Shows one player entry in the social scroll lists and handles its buttons. setData lays out the
 * cell by PvP relation first and friend state second. setPlayerData draws the numbered ranking or
 * search row with level, fame, wins and cup. Once a player is set, Update refreshes the loot
 * counter and countdown every frame, and the owning dialog calls rotateLight each frame with the
 * scroll lerp to spin and fade the highlight.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SocialCell : MonoBehaviour
{
    public SpriteText nameText;

    public SpriteText leftLoots;

    public SpriteText leftTime;

    public tk2dSprite sealSprite;

    public GameObject hangBoardBg1;

    public GameObject hangBoardBg2;

    public GameObject hangBoardBg3;

    public tk2dSprite socialCount;

    public tk2dSprite avatarSprite;

    public GameObject lights;

    public tk2dButton btn;

    public SpriteText textNextLootIn;

    public SpriteText textLootsRemaining;

    public tk2dButton visitFBtn;

    public SpriteText lvText;

    public SpriteText fameText;

    public SpriteText serNum;

    public SpriteText stateText;

    public SpriteText winText;

    public tk2dSprite cupSprite;

    public GameObject newEffect;

    public tk2dSprite bgSprite;

    /// <summary>
    /// Update does nothing while this is null; the other methods expect it to be set.
    /// </summary>
    public Player player;

    /// <summary>
    /// rotateLight(0) makes the effect children and the lights fully transparent at start; it also
    /// turns the lights by one frame's worth of rotation.
    /// </summary>
    public virtual void Start()
    {
        if (null != newEffect)
            rotateLight((float)0);
    }

    public virtual void setData(Player pl)
    {
        player = pl;
        showCell();
    }

    public virtual void Update()
    {
        if (RuntimeServices.EqualityOperator((object)player, (object)null))
            return;
        updateLeftTime();
    }

    public virtual void onVisitBtn()
    {
        AnalyticsReporter.reportEvent("social_visitFriend_from_searchResoult");
        HomeMain.instance.visitPlayer(player);
        NotificationCenter.DefaultCenter.PostNotification((Component)this, "hideSocialDlg");
        NotificationCenter.DefaultCenter.PostNotification((Component)this, "hidePlayerListUI");
        NotificationCenter.DefaultCenter.PostNotification((Component)this, "hideInvitingDlg");
    }

    /// <summary>
    /// statePvp "occupied" selects the aggressor layout and "occupy" the victim layout. Otherwise
    /// stateFriend "pending", "friend" or "invite" picks a seal or the friend layout, and any other
    /// value stops after the name and avatar.
    /// </summary>
    public virtual void showCell()
    {
        nameText.Text = player._name;
        // Avatar ids outside 100 to 113 are written back to the player as 100, so 99 or 114
        // becomes 100 for every later use.
        if (((Player)player).avatarId < 100 || ((Player)player).avatarId > 113)
            ((Player)player).avatarId = 100;
        ((tk2dBaseSprite)avatarSprite).spriteId = ((tk2dBaseSprite)avatarSprite).GetSpriteIdByName(RuntimeServices.op_Addition("avatar_", (object)((Player)player).avatarId));
        // Lights start transparent; only the centered cell is faded in by the dialog's Update.
        if (null != lights)
            this.setLightsAlpha((float)0);
        if (((Player)player).statePvp == "occupied")
            this._showAggressorCell();
        else if (((Player)player).statePvp == "occupy")
        {
            this._showVitimCell();
        }
        else
        {
            var stateFriend = ((Player)player).stateFriend;
            if (stateFriend == "pending")
            {
                // The seal sprite name is itself looked up in localization, so each language can
                // map to its own seal sprite.
                if (null != sealSprite)
                    ((tk2dBaseSprite)sealSprite).spriteId = ((tk2dBaseSprite)sealSprite).GetSpriteIdByName(Localization.instance.Get("spPending"));
                if (null != socialCount)
                    ((Component)socialCount).gameObject.SetActiveRecursively(false);
            }
            else if (stateFriend == "friend")
            {
                this._showFriendCell();
            }
            else
            {
                if (!(stateFriend == "invite"))
                    return;
                if (null != sealSprite)
                    ((tk2dBaseSprite)sealSprite).spriteId = ((tk2dBaseSprite)sealSprite).GetSpriteIdByName(Localization.instance.Get("spActionNeeded"));
                if (null == socialCount)
                    return;
                ((Component)socialCount).gameObject.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Prefers SocialManager's stored object for the same id and falls back to the given one.
    /// Whichever is kept receives the given object's accumulativeSocialCount before it is drawn.
    /// </summary>
    public virtual void setPlayerData(Player pl, int i)
    {
        player = SocialManager.instance.getPlayerByID(pl.id);
        player = !RuntimeServices.EqualityOperator((object)null, (object)player) ? player : pl;
        player.accumulativeSocialCount = pl.accumulativeSocialCount;
        showPlayerInfoCell(i);
    }

    public virtual void showPlayerInfoCell(int i)
    {
        // The add button calls onAddFriend on this object by message name.
        btn.targetObject = ((Component)this).gameObject;
        btn.messageName = "onAddFriend";
        if (player.id == Account.instance.player_id)
        {
            ((Component)btn).gameObject.SetActiveRecursively(false);
            ((Component)visitFBtn).gameObject.SetActiveRecursively(false);
        }
        serNum.Text = ((object)i).ToString();
        // Larger numbers get smaller text: 10 to 99 use size 27, 100 and up use 18, and single
        // digits keep the prefab size.
        if (i > 99)
            serNum.SetCharacterSize((float)18);
        else if (i > 9)
            serNum.SetCharacterSize((float)27);
        var str = player._name;
        // Names longer than 15 characters keep the first 15 plus "...", so a 20-character name
        // becomes 18 characters.
        if (str.Length > 15)
            str = RuntimeServices.op_Addition(str.Substring(0, 15), "...");
        nameText.Text = str;
        if (null != fameText)
            fameText.Text = ((object)player.accumulativeSocialCount).ToString();
        lvText.Text = player.lv.ToString();
        if (null != avatarSprite)
        {
            if (((Player)player).avatarId < 100 || ((Player)player).avatarId > 113)
            {
                ((Player)player).avatarId = 100;
            }
            ((tk2dBaseSprite)avatarSprite).spriteId = ((tk2dBaseSprite)avatarSprite).GetSpriteIdByName(RuntimeServices.op_Addition("avatar_", (object)((Player)player).avatarId));
        }
        if (player.id == Account.instance.player_id)
        {
            stateText.Text = Localization.instance.Get("your_ranking");
        }
        else
        {
            var stateFriend = player.stateFriend;
            // "nothing" hides the label and keeps the add button. Any other state hides the button
            // and shows "friend" only for "friend"; every other state shows the pending label.
            if (stateFriend == "nothing")
            {
                ((Component)stateText).active = false;
            }
            else
            {
                ((Component)btn).active = false;
                stateText.Text = Localization.instance.Get(stateFriend == "friend" ? "friend" : "invite_pending");
            }
        }
        if (null != winText)
            winText.Text = string.Format(Localization.instance.Get("pvp_battles_won"), (object)((object)player.pvpBatlesWon).ToString());
        if (!(null != cupSprite))
            return;
        // Indices below 4 show the sprite "cup" plus the index; all higher indices hide the cup.
        if (i < 4)
            ((tk2dBaseSprite)cupSprite).spriteId = ((tk2dBaseSprite)cupSprite).GetSpriteIdByName(RuntimeServices.op_Addition("cup", ((object)i).ToString()));
        else
            ((tk2dBaseSprite)cupSprite).active = false;
    }

    public virtual void showRankingCell()
    {
    }

    /// <summary>
    /// Gives immediate feedback before the server call: the button hides and the pending label
    /// shows. The invite is then sent through HTTPHelper, and refreshCurrentScroll makes the dialog
    /// rebuild all three lists.
    /// </summary>
    public virtual void onAddFriend()
    {
        Log.Debug(RuntimeServices.op_Addition("Send inviting message to ", player._name));
        MissionManager.getInstance().Process("InviteFriend");
        ((Component)btn).active = false;
        ((Component)stateText).active = true;
        stateText.Text = Localization.instance.Get("invite_pending");
        HTTPHelper.instance.inviteFriend(player);
        NotificationCenter.DefaultCenter.PostNotification((Component)null, "refreshCurrentScroll");
    }

    public virtual void onVisitFriend()
    {
        Log.Debug(RuntimeServices.op_Addition("go to the home ", player._name));
    }

    /// <summary>
    /// Chooses one of three texts. With zero loots it shows NO_MORE_LOOTS and an empty timer. With
    /// a remaining time of exactly "00:00:00" it shows YOU_CAN_LOOT_NOW and an empty timer.
    /// Otherwise it shows NEXT_LOOT_IN with the remaining time. The middle case compares text, so
    /// it relies on getLeftTime producing that format.
    /// </summary>
    public virtual void updateLeftTime()
    {
        if (null != leftLoots)
            leftLoots.Text = player.loots.ToString();
        if (player.loots == 0)
        {
            if (null != textNextLootIn)
                textNextLootIn.Text = Localization.instance.Get("NO_MORE_LOOTS");
            if (!((UnityEngine.Object)leftTime != (UnityEngine.Object)null))
                return;
            leftTime.Text = string.Empty;
        }
        else if (player.getLeftTime() == "00:00:00")
        {
            if ((bool)(UnityEngine.Object)textNextLootIn)
                textNextLootIn.Text = Localization.instance.Get("YOU_CAN_LOOT_NOW");
            if (!(bool)(UnityEngine.Object)leftTime)
                return;
            leftTime.Text = string.Empty;
        }
        else
        {
            if ((bool)(UnityEngine.Object)textNextLootIn)
                textNextLootIn.Text = Localization.instance.Get("NEXT_LOOT_IN");
            if (!(bool)(UnityEngine.Object)leftTime)
                return;
            leftTime.Text = player.getLeftTime();
        }
    }

    /// <summary>
    /// Layout for statePvp "occupied". hangBoardBg3 is hidden when present. With zero loots, the
    /// countdown is filled and hangBoardBg2 and the loot count are hidden. With loots left, the
    /// count is shown and hangBoardBg1 and the timer are hidden.
    /// </summary>
    public virtual void _showAggressorCell()
    {
        var sc = this;
        this.setNameTextSize();
        if (null != sealSprite)
            ((tk2dBaseSprite)sealSprite).spriteId = ((tk2dBaseSprite)sealSprite).GetSpriteIdByName(Localization.instance.Get("spAggressor"));
        if (null != hangBoardBg3)
            hangBoardBg3.SetActiveRecursively(false);
        if (player.loots == 0)
        {
            this.updateLeftTime();
            hangBoardBg2.SetActiveRecursively(false);
            if (!(null != leftLoots))
                return;
            ((Component)leftLoots).active = false;
        }
        else
        {
            if ((bool)(UnityEngine.Object)leftLoots)
                leftLoots.Text = sc.getLootsString();
            if ((bool)(UnityEngine.Object)hangBoardBg1)
                hangBoardBg1.SetActiveRecursively(false);
            if (!(bool)(UnityEngine.Object)leftTime)
                return;
            ((Component)leftTime).active = false;
        }
    }

    /// <summary>
    /// Converts the loot count to text by concatenating it with an empty string.
    /// </summary>
    private string getLootsString()
    {
        return RuntimeServices.op_Addition((object)player.loots, string.Empty);
    }

    /// <summary>
    /// Layout for statePvp "occupy": the first two hang boards are hidden, and the loot count moves
    /// to a fixed local position with text size 15.
    /// </summary>
    public virtual void _showVitimCell()
    {
        SocialCell sc = this;
        this.setNameTextSize();
        if (null != sealSprite)
            ((tk2dBaseSprite)sealSprite).spriteId = ((tk2dBaseSprite)sealSprite).GetSpriteIdByName(Localization.instance.Get("spVictim"));
        if (null != hangBoardBg1)
            hangBoardBg1.SetActiveRecursively(false);
        if (null != hangBoardBg2)
            hangBoardBg2.SetActiveRecursively(false);
        if (!(null != leftLoots))
            return;
        leftLoots.Text = sc.getLootsString();
        ((Component)leftLoots).gameObject.transform.localPosition = new Vector3(2.5f, -6.7f, -0.5f);
        leftLoots.SetCharacterSize((float)15);
    }

    /// <summary>
    /// Shows the sprite "s" followed by Config.MAX_SOCIAL_COUNT minus the locally stored count for
    /// this player; a maximum of 5 with 2 used gives "s3". The friend layout hides the seal.
    /// </summary>
    public virtual void _showFriendCell()
    {
        if (null != socialCount)
        {
            ((Component)socialCount).gameObject.SetActiveRecursively(true);
            ((tk2dBaseSprite)socialCount).spriteId = ((tk2dBaseSprite)socialCount).GetSpriteIdByName(RuntimeServices.op_Addition("s", (object)(Config.MAX_SOCIAL_COUNT - SocialLocalDataManager.instance.getSocialCount(player.id))));
        }
        this.setNameTextSize();
        if (!((UnityEngine.Object)null != (UnityEngine.Object)sealSprite))
            return;
        ((tk2dBaseSprite)sealSprite).active = false;
    }

    /// <summary>
    /// Names over 13 characters use size 14 and shorter ones use 18; the name is not truncated
    /// here.
    /// </summary>
    public virtual void setNameTextSize()
    {
        string str = player._name;
        if (str.Length > 13)
            nameText.SetCharacterSize((float)14);
        else
            nameText.SetCharacterSize((float)18);
        nameText.Text = str;
    }

    /// <summary>
    /// Every child of lights is expected to carry a tk2dSprite.
    /// </summary>
    public virtual void setLightsAlpha(float a)
    {
        if (!((UnityEngine.Object)lights != (UnityEngine.Object)null))
            return;
        int num1 = 0;
        while (num1 < lights.transform.childCount)
        {
            var innobj1 = ((Component)lights.transform.GetChild(num1)).gameObject;
            var innobj2 = (tk2dSprite)innobj1.GetComponent("tk2dSprite");
            var a1 = a;
            Color color = ((tk2dBaseSprite)innobj2).color;
            float num3;
            color.a = (float)(num3 = a1);
            Color color1;
            ((tk2dBaseSprite)innobj2).color = color1 = color;
            ++num1;
        }
    }

    /// <summary>
    /// Each new-effect child takes percent as alpha, except the child named "cover", which takes
    /// half; 0.8 gives 0.4 on the cover and 0.8 elsewhere. The lights then turn about z at 30
    /// degrees per second regardless of percent, and take percent as alpha.
    /// </summary>
    public virtual void rotateLight(float percent)
    {
        if (null != newEffect)
        {
            int num1 = 0;
            while (num1 < newEffect.transform.childCount)
            {
                var innobj1 = ((Component)newEffect.transform.GetChild(num1)).gameObject;
                var innobj2 = (tk2dBaseSprite)innobj1.GetComponent("tk2dBaseSprite");
                if (((UnityEngine.Object)innobj1).name == "cover")
                {
                    var a1 = percent * 0.5f;
                    Color color = innobj2.color;
                    float num3;
                    color.a = (float)(num3 = a1);
                    Color color1;
                    innobj2.color = color1 = color;
                }
                else
                {
                    var a2 = percent;
                    Color color = innobj2.color;
                    float num3;
                    color.a = (float)(num3 = a2);
                    Color color1;
                    innobj2.color = color1 = color;
                }
                ++num1;
            }
        }
        if (!((UnityEngine.Object)lights != (UnityEngine.Object)null))
            return;
        lights.transform.Rotate((float)0, (float)0, Time.deltaTime * 30);
        this.setLightsAlpha(percent);
    }

    /// <summary>
    /// Dark multiplies the background tint by 0.5 grey with alpha 1; false restores plain white.
    /// </summary>
    public virtual void changeBgToDark(bool isNeedDark)
    {
        if (isNeedDark)
        {
            ((tk2dBaseSprite)bgSprite).color = new Color((float)0.5, (float)0.5, (float)0.5, (float)1);
        }
        else
        {
            ((tk2dBaseSprite)bgSprite).color = new Color((float)1, (float)1, (float)1, (float)1);
        }
    }

    public virtual void Main()
    {
    }
}
