/*
 * Holds the client's single list of known players and derives views from their friend and PvP
 * state strings. Merge methods fold players parsed from server replies into the list by ID. They
 * update an existing entry in place, so references held elsewhere stay the same object, and append
 * new players. Creating the singleton subscribes to the top-fame event and requests it at once, so
 * topFame80 stays empty until that reply arrives. The Facebook check snapshots the friend list and
 * later returns the players added since.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class SocialManager
{
	private static SocialManager _instance;
	[XmlIgnore]
	public List<Player> playersBeforeFbCheck;
	[XmlArrayItem("player")]
	[XmlArray("all")]
	public List<Player> allPlayers = new List<Player>();
	[XmlIgnore]
	public List<Player> topFame80 = new List<Player>();

	public SocialManager()
	{
		HTTPHelper.instance.GetTopFameCompleteEvent += new HTTPHelper.httpListDelegate(refillTopFame);
		HTTPHelper.instance.getTopFame();
	}

	public static SocialManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SocialManager();
			}
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	/// <summary>
	/// A match gets the new friend state and isNeutral, and its PvP state is reset to "nothing". An
	/// entry with the local player's own id is never matched, so such a player is appended again.
	/// </summary>
	public void Add(Player newPlayer, string _stateFriend)
	{
		foreach (Player player in allPlayers)
		{
			if (player.id == newPlayer.id && player.id != Account.instance.player_id)
			{
				player.stateFriend = _stateFriend;
				player.statePvp = "nothing";
				player.isNeutral = newPlayer.isNeutral;
				return;
			}
		}
		newPlayer.stateFriend = _stateFriend;
		allPlayers.Add(newPlayer);
	}

	public Player getPlayerByID(string _id)
	{
		foreach (Player player in allPlayers)
		{
			if (player.id == _id)
			{
				return player;
			}
		}
		return null;
	}

	public List<Player> getConfirmedFriends()
	{
		List<Player> result = new List<Player>();
		foreach (Player player in allPlayers)
		{
			if (player.stateFriend == "friend")
			{
				result.Add(player);
			}
		}
		return result;
	}

	public List<Player> getPendingFriends()
	{
		List<Player> result = new List<Player>();
		foreach (Player player in allPlayers)
		{
			if (player.stateFriend == "pending")
			{
				result.Add(player);
			}
		}
		return result;
	}

	public void recordPlayersBeforeFbCheck()
	{
		playersBeforeFbCheck = getFriends();
	}

	/// <summary>
	/// Uses List.Contains, so it relies on Player's equality. The snapshot is cleared, so a second
	/// call without a new recordPlayersBeforeFbCheck returns an empty list.
	/// </summary>
	public List<Player> checkFbPlayers()
	{
		List<Player> result = new List<Player>();
		if (playersBeforeFbCheck == null)
		{
			return result;
		}
		List<Player> friends = getFriends();
		for (int i = 0; i < friends.Count; i++)
		{
			if (!playersBeforeFbCheck.Contains(friends[i]))
			{
				result.Add(friends[i]);
			}
		}
		playersBeforeFbCheck = null;
		return result;
	}

	/// <summary>
	/// Order is invites, then the government friend, then confirmed friends, then pending ones. The
	/// government friend is always added, so the list is never empty.
	/// </summary>
	public List<Player> getFriends()
	{
		List<Player> result = new List<Player>();
		foreach (Player player in allPlayers)
		{
			if (player.stateFriend == "invite")
			{
				result.Add(player);
			}
		}
		result.Add(Definations.instance.govfriend);
		foreach (Player player in allPlayers)
		{
			if (player.stateFriend == "friend")
			{
				result.Add(player);
			}
		}
		foreach (Player player in allPlayers)
		{
			if (player.stateFriend == "pending")
			{
				result.Add(player);
			}
		}
		return result;
	}

	public List<Player> getPvPCandidate()
	{
		List<Player> result = allPlayers.FindAll(new Predicate<Player>(inPvPCandidate));
		return result;
	}

	public List<Player> getHitlist()
	{
		List<Player> result = allPlayers.FindAll(new Predicate<Player>(inHitlist));
		return result;
	}

	public List<Player> getIntruders()
	{
		return allPlayers.FindAll((Player player) => player.statePvp == "occupied");
	}

	/// <summary>
	/// Replaces the list object rather than filling it, so a list obtained earlier from getTopFame
	/// keeps the old contents.
	/// </summary>
	public void refillTopFame(List<Player> list)
	{
		topFame80 = list;
	}

	public List<Player> getTopFame()
	{
		return topFame80;
	}

	/// <summary>
	/// Candidates have no relation at all: both PvP and friend state are "nothing".
	/// </summary>
	private static bool inPvPCandidate(Player player)
	{
		return player.statePvp == "nothing" && player.stateFriend == "nothing";
	}

	/// <summary>
	/// The hitlist uses the "occupy" state, while getIntruders uses "occupied".
	/// </summary>
	private static bool inHitlist(Player player)
	{
		return player.statePvp == "occupy";
	}

	/// <summary>
	/// A match only has isOperating cleared; the incoming player's fields are discarded.
	/// </summary>
	public Player mergeFromFriends(Player player)
	{
		foreach (Player existing in allPlayers)
		{
			if (existing.id == player.id)
			{
				existing.isOperating = false;
				return existing;
			}
		}
		allPlayers.Add(player);
		Log.Debug("SocialManager.allPlayers.Count = " + allPlayers.Count);
		return player;
	}

	/// <summary>
	/// The local player is returned unmerged. Others first reset any other player marked "occupied"
	/// at the same x and y to "nothing" and remove it from the nation's occupiers. forPvp picks
	/// whether the PvP or the friend state is copied; the remaining fields are copied either way.
	/// </summary>
	public Player mergeFromOccupyAndOccupied(Player player, bool forPvp = true)
	{
		if (player.id == Account.instance.player_id)
		{
			return player;
		}
		foreach (Player occupier in allPlayers)
		{
			if (occupier.statePvp == "occupied" && occupier.id != player.id && occupier.x == player.x && occupier.y == player.y)
			{
				occupier.statePvp = "nothing";
				Game.instance.myNation.RemoveOccupier(occupier);
			}
		}
		foreach (Player existing in allPlayers)
		{
			if (existing.id == player.id)
			{
				existing.isOperating = false;
				if (forPvp)
				{
					existing.statePvp = player.statePvp;
				}
				else
				{
					existing.stateFriend = player.stateFriend;
				}
				existing._name = player._name;
				existing.xp = player.xp;
				existing.avatarId = player.avatarId;
				existing.elite = player.elite;
				existing.loots = player.loots;
				existing.gone_ticks = player.gone_ticks;
				existing.time = player.time;
				existing.campainProgress = player.campainProgress;
				existing.pvpBatlesWon = player.pvpBatlesWon;
				existing.neutral = player.neutral;
				existing.occupiedCount = player.occupiedCount;
				existing.guid = player.guid;
				existing.x = player.x;
				existing.y = player.y;
				return existing;
			}
		}
		allPlayers.Add(player);
		return player;
	}

	/// <summary>
	/// The government friend gives null, and the local player is returned without being stored.
	/// Existing entries get only name, xp, progress, battle wins, neutral and occupied count,
	/// keeping their states and position.
	/// </summary>
	public Player mergeFromPvP(Player player)
	{
		if (player.id == Definations.instance.govfriend.id)
		{
			return null;
		}
		if (player.id == Account.instance.player_id)
		{
			return player;
		}
		foreach (Player existing in allPlayers)
		{
			if (existing.id == player.id)
			{
				existing.isOperating = false;
				existing._name = player._name;
				existing.xp = player.xp;
				existing.campainProgress = player.campainProgress;
				existing.pvpBatlesWon = player.pvpBatlesWon;
				existing.neutral = player.neutral;
				existing.occupiedCount = player.occupiedCount;
				return existing;
			}
		}
		allPlayers.Add(player);
		return player;
	}

	/// <summary>
	/// Removes the first occurrence found by IndexOf; an absent player is ignored.
	/// </summary>
	public void removePlayerFromAllCollections(Player player)
	{
		int index = allPlayers.IndexOf(player);
		if (index != -1)
		{
			allPlayers.RemoveAt(index);
		}
	}

	/// <summary>
	/// The local player's PvP battles won is sent as the level parameter. Each player element in
	/// the reply's msg is merged through mergeFromPvP.
	/// </summary>
	public void listPvP()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("player_id", Account.instance.player_id);
		param.Add("level", string.Empty + Game.instance.myNation.s_owner.pvpBatlesWon);
		WebRequest req = WebRequest.GenerateRequest("General/listPvp", param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(listPvPDelegate);
		HTTPClientManager.instance.commitRequest(req);
	}

	private void listPvPDelegate(WebRequest req)
	{
		if (req.www.error != null)
		{
			HTTPClientManager.dumpError(req);
		}
		else
		{
			XmlDocument doc = WebUtils.parseDoc(req.www.text);
			XmlElement code = WebUtils.getTagFromElement(doc.DocumentElement, "code");
			if (code.InnerText != "0")
			{
				Log.Debug("error,code=" + code.InnerText);
				return;
			}
			XmlElement msg = WebUtils.getTagFromElement(doc.DocumentElement, "msg");
			XmlNodeList players = msg.GetElementsByTagName("player");
			foreach (XmlElement element in players)
			{
				Player player = new Player(element);
				if (player != null)
				{
					mergeFromPvP(player);
				}
			}
		}
	}

	private void updateMyNationWithSocial()
	{
		bool changed = false;
		List<Player> hitlist = getHitlist();
		foreach (Player player in hitlist)
		{
			if (!Game.instance.currentNation.s_occupiers.Contains(player) && player.statePvp == "occupied")
			{
				Game.instance.currentNation.s_occupiers.Add(player);
				changed = true;
				Log.Debug("111");
			}
		}
		if (changed)
		{
			NotificationCenter.DefaultCenter.PostNotification((Component)null, "HomeRefreshOccupiers");
		}
	}

	private void dump()
	{
		Log.Debug("============== socialManager dump");
		foreach (Player player in instance.allPlayers)
		{
			Log.Debug(player);
		}
		Log.Debug("============== socialManager dump over");
	}
}
