/*
 * A heads-up display showing the owner of the nation being viewed and which social action is
 * offered: invite, attack, confirm an attack, or nothing. Awake records the home positions of the
 * three panel groups and sets the static instance. FixedUpdate polls Game.instance.currentNation
 * on every physics tick. When the nation changes it slides the panels away, and slides them back
 * after a delay unless the player is at home. It then refreshes the counters and chooses a state
 * name in s, and toggles the five state panels only when that name differs from lastState. The
 * button handlers forward to HTTPHelper and MapController, and isSelectingAttackArea keeps the
 * confirm panel up until the attack is confirmed or cancelled.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SocialIndicator : MonoBehaviour
{
	public GameObject leftGroup;

	public GameObject midGroup;

	public GameObject rightGroup;

	public SpriteText _txtPop;

	public SpriteText _txtHelp;

	public tk2dSprite _imgPortrait;

	public SpriteText _txtLevel;

	public SpriteText _txtName;

	public GameObject stateInvateFriend;

	public GameObject stateConfirmFriend;

	public GameObject stateAttack;

	public GameObject stateNothing;

	public GameObject stateAttackConfirm;

	/// <summary>
	/// Home local positions captured in Awake; show tweens back to them with MoveTo, while hide
	/// moves by fixed offsets from wherever the groups currently are.
	/// </summary>
	private Vector3 leftPos;

	private Vector3 midPos;

	private Vector3 rightPos;

	private bool isShowing = true;

	private Nation currentNation;

	/// <summary>
	/// Starts empty, so the first non-empty state chosen in FixedUpdate always triggers a panel
	/// refresh.
	/// </summary>
	private string lastState = string.Empty;

	private bool isSelectingAttackArea;

	[NonSerialized]
	private static SocialIndicator _instance;

	[NonSerialized]
	public static SocialIndicator instance;

	/// <summary>
	/// Current state name; it persists across ticks, so a branch in FixedUpdate that assigns
	/// nothing keeps the previous state.
	/// </summary>
	private string s = string.Empty;

	public virtual void Awake()
	{
		leftPos = leftGroup.transform.localPosition;
		midPos = midGroup.transform.localPosition;
		rightPos = rightGroup.transform.localPosition;
		instance = this;
	}

	public virtual void Start()
	{
		Global.InitZLayer(gameObject, Global.ZLayerType.SOCIAL_INDICATER_GROUP);
	}

	/// <summary>
	/// Marks the state as stateMaxOccupiers when the viewed nation is full; FixedUpdate keeps this
	/// for friends while the nation stays full, and onFight then refuses to begin an attack.
	/// </summary>
	public virtual void canAttackByCount()
	{
		if (!RuntimeServices.EqualityOperator(Game.instance.currentNation, null) && Game.instance.currentNation.isFullOccupiers())
		{
			s = "stateMaxOccupiers";
		}
	}

	private void hide()
	{
		isShowing = false;
		iTween.MoveBy(leftGroup, new Hashtable
		{
			{ "x", -800f },
			{ "easeType", "easeOutQuart" },
			{ "time", 1 }
		});
		iTween.MoveBy(midGroup, new Hashtable
		{
			{ "y", 1200f },
			{ "easeType", "easeOutQuart" },
			{ "time", 1 }
		});
		iTween.MoveBy(rightGroup, new Hashtable
		{
			{ "x", 200f },
			{ "easeType", "easeOutQuart" },
			{ "time", 1 }
		});
	}

	private void show()
	{
		SocialIndicator indicator = this;
		indicator.show(false);
	}

	private void show(bool shouldDelay)
	{
		float delay;
		// FixedUpdate passes true, so the panels start returning only after hide's one-second
		// tween has finished.
		delay = (!shouldDelay ? 0 : 1);
		isShowing = true;
		iTween.MoveTo(leftGroup, new Hashtable
		{
			{ "x", leftPos.x },
			{ "easeType", "easeOutQuart" },
			{ "time", 1 },
			{ "delay", delay }
		});
		iTween.MoveTo(midGroup, new Hashtable
		{
			{ "y", midPos.y },
			{ "easeType", "easeOutQuart" },
			{ "time", 1 },
			{ "delay", delay }
		});
		iTween.MoveTo(rightGroup, new Hashtable
		{
			{ "x", rightPos.x },
			{ "easeType", "easeOutQuart" },
			{ "time", 1 },
			{ "delay", delay }
		});
	}

	private void showPlayer(Player player)
	{
		_txtLevel.Text = string.Empty + player.lv;
		// An id outside 100..113 is overwritten on the Player itself, e.g. 99 becomes 100 and the
		// sprite "avatar_100" is shown.
		if (player.avatarId < 100 || player.avatarId > 113)
		{
			player.avatarId = 100;
		}
		_imgPortrait.spriteId = _imgPortrait.GetSpriteIdByName(RuntimeServices.op_Addition("avatar_", player.avatarId.ToString()));
		_txtName.Text = string.Format(Localization.instance.Get("player_s_city"), player._name);
	}

	public virtual void FixedUpdate()
	{
		SocialIndicator indicator = this;
		if (RuntimeServices.EqualityOperator(Game.instance.currentNation, null))
		{
			return;
		}
		// A changed nation always hides the panels first; they are shown again only when away from
		// home, so at home they stay hidden.
		if (!RuntimeServices.EqualityOperator(currentNation, Game.instance.currentNation))
		{
			indicator.hide();
			currentNation = Game.instance.currentNation;
			if (!Game.instance.atHome())
			{
				indicator.showPlayer(currentNation.s_owner);
				indicator.show(true);
			}
		}
		Player owner = Game.instance.currentNation.s_owner;
		if (Game.instance.currentNation != null)
		{
			// Occupied owners show 0 helps; otherwise the remaining count is MAX_SOCIAL_COUNT
			// minus the count already used on this owner, e.g. 5 - 2 = "3".
			if (owner.statePvp == "occupied" || owner.statePvp == "occupy")
			{
				_txtHelp.Text = "0";
			}
			else
			{
				_txtHelp.Text = RuntimeServices.op_Addition(string.Empty, Config.MAX_SOCIAL_COUNT - SocialLocalDataManager.instance.getSocialCount(Game.instance.currentNation.s_owner.id));
			}
			// Shows the local player's own accumulated social count, not the viewed owner's.
			_txtPop.Text = RuntimeServices.op_Addition(string.Empty, Game.instance.myNation.s_owner.accumulativeSocialCount);
		}
		// An attack-area selection in progress takes precedence over every friend state.
		if (isSelectingAttackArea)
		{
			s = "stateAttackConfirm";
		}
		else
		{
			if (owner.stateFriend == "friend")
			{
				// For friends, a max-occupiers state set earlier is kept while the nation is full
				// instead of being replaced by attack or nothing.
				if (s != "stateMaxOccupiers" || !Game.instance.currentNation.isFullOccupiers())
				{
					if (Game.instance.currentNation.canAttack())
					{
						s = "stateAttack";
					}
					else
					{
						s = "stateNothing";
					}
				}
			}
			else if (owner.stateFriend == "pending")
			{
				s = "stateNothing";
			}
			else if (owner.stateFriend == "nothing")
			{
				s = "stateInviteFriend";
			}
		}
		// All five panels are switched off before one is switched on, so at most one state panel
		// is active after a change.
		if (s != lastState)
		{
			lastState = s;
			stateInvateFriend.SetActiveRecursively(false);
			stateConfirmFriend.SetActiveRecursively(false);
			stateAttack.SetActiveRecursively(false);
			stateNothing.SetActiveRecursively(false);
			stateAttackConfirm.SetActiveRecursively(false);
			string state = s;
			if (state == "stateInviteFriend")
			{
				stateInvateFriend.SetActiveRecursively(true);
			}
			else if (state == "stateAttack")
			{
				stateAttack.SetActiveRecursively(true);
			}
			else if (state == "stateNothing")
			{
				stateNothing.SetActiveRecursively(true);
			}
			else if (state == "stateAttackConfirm")
			{
				stateAttackConfirm.SetActiveRecursively(true);
			}
			else if (state == "stateMaxOccupiers")
			{
				stateAttack.SetActiveRecursively(false);
				stateNothing.SetActiveRecursively(true);
			}
		}
	}

	public virtual void onInvite()
	{
		Player owner = Game.instance.currentNation.s_owner;
		// Set locally before the request, so the next FixedUpdate switches to stateNothing without
		// waiting for a server reply.
		owner.stateFriend = "pending";
		MissionManager.getInstance().Process("InviteFriend");
		HTTPHelper.instance.inviteFriend(owner);
		Log.Debug("onInvite");
	}

	public virtual void onFight()
	{
		Log.Debug(RuntimeServices.op_Addition("onFight : ", Game.instance.myNation.s_owner.neutral.s_state.ToString()));
		NeutralState neutral = Game.instance.myNation.s_owner.neutral;
		// A player who is still neutral gets the neutral dialog instead of an attack; in the
		// max-occupiers state the press does nothing.
		if (NeutralState.STATE.NEUTRAL == neutral.s_state)
		{
			MapController.instance.openNeutralDlg();
		}
		else if (s != "stateMaxOccupiers")
		{
			beginAttack();
		}
	}

	public virtual void onConfirmAttack()
	{
		isSelectingAttackArea = false;
		// Passes the viewed owner's level to the map's attack confirmation.
		MapController.instance.confirmAttack(currentNation.s_owner.lv);
	}

	public virtual void onCancelAttack()
	{
		isSelectingAttackArea = false;
		MapController.instance.cancelAttack();
	}

	public virtual void onBack()
	{
		Log.Debug("onBack");
	}

	public virtual void beginAttack()
	{
		// Keeps the confirm panel showing until onConfirmAttack or onCancelAttack clears the flag.
		isSelectingAttackArea = true;
		MapController.instance.beginAttack();
	}
}
