/*
 * Runs one battle. It holds both armies, drives a state machine built from the battle states, and
 * turns attacks and skills into HP changes, result bookkeeping and queued animations. init must
 * run first; it creates the armies, AI policy, backgrounds, state machine and result, after which
 * beat advances the machine and the animation controller. Player input comes through handleEvent
 * and goes to the active state. Attacks go through tryAttack or AIPerformDamage, which share
 * tryAttackWithDamageUseAnimCommand, and skills go through tryPerformSkill and onSkillPerformed.
 * Finished animations return as an AnimSeqDone input through onAnimCommandDone, and onEndBattle
 * hands btlResult to the result screen.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class BattleSession : BattleAI
{
    public BattleArmy[] armies;
    public StateMachine brain;
    public BattleManager mgr;
    public int unitLimit;
    /// <summary>
    /// Current attacker render. It is set by setAttacker, and the damage methods read it together
    /// with _victim.
    /// </summary>
    public BattleUnitRender _attacker;
    /// <summary>
    /// Current victim render. It is set by setVictim, and responseSkillAttack also moves it while
    /// walking the AI army.
    /// </summary>
    public BattleUnitRender _victim;
    public UnityScript.Lang.Array _anims;
    public BattleAnimController _animController;
    public bool isPlayerTurn;
    public bool isPlayerWon;
    public bool isSkillPerformed;
    /// <summary>
    /// Sum of non-assist player troop counts, captured by tryPlayerTurn just before the ready
    /// state.
    /// </summary>
    private int allUnitsCount    ;
    /// <summary>
    /// Rounds left on the active buff, where 0 means none. AddBuffBySillId sets it and
    /// endBattleRound counts it down.
    /// </summary>
    public int bufRounds;
    public BattleResult btlResult;

    public BattleSession ()
    {
        _anims = ((UnityScript.Lang.Array)(new UnityScript.Lang.Array(new object[] {})));
    }

    public virtual void init ( BattleManager m )
    {
        mgr = m;
        // mgr must be assigned before this call because the limit is read from it.
        unitLimit = (int)(mgr.getBattleUnitLimit());
        armies = new BattleArmy[]{new BattleArmy(), new BattleArmy()};
        // Each side slot is replaced by its index constant, so army lookups everywhere go through
        // SIDE_PLAYER and SIDE_AI.
        armies[BattleManager.SIDE_PLAYER] = new BattleArmy();
        armies[BattleManager.SIDE_AI] = new BattleArmy();
        policy = ((RandomPolicy)(new RandomPolicy()));
        policy.master = this;
        // Backgrounds and landmarks exist before initBrain starts the machine in its init state.
        mgr.createBackgrounds();
        mgr.createLandMarks();
        brain = ((StateMachine)(new StateMachine()));
        BattleBaseState.initBrain(this, brain);
        _animController = ((BattleAnimController)(new BattleAnimController()));
        btlResult = ((BattleResult)(new BattleResult()));
        Log.Debug("armies len : " + armies.Length + " @[0] = " + armies[0]);
    }

    public virtual void destroy ()
    {
    }

    public virtual void beat ( float dt )
    {
        // The state machine thinks before the animations advance within the same beat.
        brain.think(dt);
        _animController.beat(dt);
    }

    public virtual void addUnitToArmy ( int s , FightUnit u )
    {
        armies[s].addUnit(u);
    }

    public virtual void removeUnitFromArmy ( int s , FightUnit u )
    {
        armies[s].removeUnit(u);
    }

    override public FightUnit getUnitOfArmyAtIndex ( int s , int idx )
    {
        // Returns null when idx is past the end of the side's unit list.
        if(idx >= ((UnityScript.Lang.Array)(armies[s].units)).length)
        {
            return ((FightUnit)(null));
        }
        object ple = ((UnityScript.Lang.Array)(armies[s].units))[idx];
        if(!(ple is FightUnit))
        {
            ple = (RuntimeServices.Coerce(ple, typeof(FightUnit)));
        }
        FightUnit unit = ((FightUnit)(ple));
        return ((FightUnit)(unit));
    }

    public virtual bool isArmyFull ( int side )
    {
        // Only the player side can be full, so this always returns false for SIDE_AI. The player
        // side is full once its unit count reaches getBattleUnitLimit.
        return side == BattleManager.SIDE_PLAYER && !(armies[BattleManager.SIDE_PLAYER].units.length < mgr.getBattleUnitLimit());
    }

    public virtual void createEnemy ()
    {
        AttackContext ac = Game.instance.attackContext;
        // When the game has no attack context or its context lists no units, a generated one for
        // mgr.battleTypeAI is used instead.
        if((null == ((object)(ac))) || ac.fuContexts.Count == 0)
        {
            ac = ((AttackContext)(Fake2.getAttackContext(mgr.battleTypeAI)));
        }
        int u = 0;
        // At most Global.MaxFuNumsOfOneSideInBattle enemy groups are added. Each starts at its
        // full ability hp and passes its group count to the manager.
        while(u < ac.fuContexts.Count && u < Global.MaxFuNumsOfOneSideInBattle)
        {
            FightUnit unit = ((FightUnit)(ac.fuContexts[u].fightUnit));
            int fuCount = ac.fuContexts[u].count;
            unit.tmpHp = unit.ability.hp;
            addUnitToArmy(BattleManager.SIDE_AI, unit);
            mgr.addUnitToSession(BattleManager.SIDE_AI, unit, fuCount, "ENEMY");
            u++;
        }
    }

    public virtual void tryPlayerTurn ()
    {
        // An empty player army blocks the start. A partly filled army only logs a warning and the
        // battle proceeds.
        if(!(armies[BattleManager.SIDE_PLAYER].hasUnits()))
        {
            Log.Debug("TODO: show UI dialog - no units on map");
            return;
        }
        if(!(isArmyFull(BattleManager.SIDE_PLAYER)))
        {
            Log.Debug("TODO: show UI dialog - warning, you can add more units to your forces, begin anyway ? YES | NO");
        }
        // The troop total is captured before the switch to the ready state.
        allUnitsCount = (int)(setAllUnitsCount());
        brain.setStateByName((string)(BattleBaseState.BATTLE_STATE_READY));
    }

    public virtual void handleEvent ( string e , Hashtable d )
    {
        Log.Debug("handle event: " + e);
        if(e == "UnitSelected")
        {
            // Unit selection reaches the brain only in the player or selection state; otherwise it
            // is just logged. performSkill is always forwarded, and any other event is ignored
            // after the log line.
            if(brain.active_state_name() == BattleBaseState.BATTLE_STATE_PLAYER || brain.active_state_name() == BattleBaseState.BATTLE_STATE_SELECTION)
            {
                brain.sendInput(d);
            }
            else
            {
                Log.Debug("[Session] active state is " + brain.active_state_name());
            }
        }
        else
        {
            if(e == "performSkill")
            {
                brain.sendInput(d);
            }
        }
    }

    public virtual bool setAttacker ( BattleUnitRender u )
    {
        // The previous attacker is deselected before the new one is selected, and onSelected gets
        // the AI army both times. A null u just clears the selection; the return value is always
        // false.
        if(((bool)(_attacker)))
        {
            _attacker.onSelected(false, armies[BattleManager.SIDE_AI]);
        }
        _attacker = u;
        if(_attacker != null)
        {
            _attacker.onSelected(true, armies[BattleManager.SIDE_AI]);
        }
        return false;
    }

    public virtual bool setVictim ( BattleUnitRender u )
    {
        // Always accepts the render as victim and returns true.
        Log.Debug("TODO: check if attacker can attack victim");
        _victim = u;
        return true;
    }

    public virtual void tryAttack ()
    {
        bool iAmPlayer = true;
        BattleDamageData result = ((BattleDamageData)(new BattleDamageData(_attacker.unit, _victim.unit)));
        tryAttackWithDamageUseAnimCommand(result);
        // A bonus is granted only for a critical hit by a player unit, and it is doubled when
        // result.isKilled is true. The effect then shows that hit's tmpBonus at the victim.
        if(iAmPlayer == _attacker.unit.isPlayer && iAmPlayer == result.isCritical)
        {
            btlResult.addBonus(_victim.unit.def.bonus, iAmPlayer == result.isKilled);
            CriticalEffect.getInstance().setData(btlResult.tmpBonus);
            CriticalEffect.getInstance().effect(_victim.transform);
        }
    }

    /// <summary>
    /// Subtracts finalDamage from the victim render's current HP and clamps it at 0, which also
    /// zeroes the unit's tmpHp. It then queues a sequence where the attacker plays attack and the
    /// victim plays dead or hurt.
    /// </summary>
    public virtual void tryAttackWithDamageUseAnimCommand ( BattleDamageData damage )
    {
        bool positive = true;
        Log.Debug("TODO: apply damage, XP to units");
        FightUnit vicUnit = ((FightUnit)(_victim.unit));
        if(vicUnit.isPlayer && !(vicUnit.isAssist))
        {
            // For a player victim that is not an assist, the count of surviving members is
            // recomputed from the HP lost. For example, with total count 10, unit hp 20, total HP
            // 200, current HP 200 and damage 45, current HP becomes 155. The loss is 45, and 45/20
            // = 2 by integer division, so totalAfter is 8 and, with a current count of 10,
            // killedCount is 2.
            int totalBefore = (int)(_victim._fuCurCount);
            _victim._fuCurHp = ((int)(_victim._fuCurHp - damage.finalDamage));
            if(((int)(_victim._fuCurHp)) <= 0)
            {
                _victim._fuCurHp = 0;
                vicUnit.tmpHp = 0;
            }
            int totalAfter = ((int)(_victim._fuTotalCount - ((((int)(_victim._fuTotalHp - _victim._fuCurHp))) / ((int)(vicUnit.ability.hp)))));
            damage.isKilled = totalBefore > totalAfter;
            damage.killedCount = totalBefore - totalAfter;
            if(damage.isKilled == positive)
            {
                int i = 0;
                while(i < damage.killedCount)
                {
                    // The victim is pushed once per member killed, so KIAUnits can hold repeats.
                    btlResult.addKIAUnit(damage.victim);
                    i++;
                }
            }
        }
        else
        {
            _victim._fuCurHp = ((int)(_victim._fuCurHp - damage.finalDamage));
            if(((int)(_victim._fuCurHp)) <= 0)
            {
                _victim._fuCurHp = 0;
                vicUnit.tmpHp = 0;
            }
        }
        _victim.hurtType = damage.dmgType;
        BattleAnimCommand command = ((BattleAnimCommand)(_animController.newCommand(BattleAnimCommand.ANIM_TYPE_SEQUENCE, this)));
        // The attacker restores its pose after attacking. A dead victim uses EA_NONE and keeps its
        // final pose, while a hurt one restores.
        command.addAnimation("attack", ((GameObject)(((Component)(_attacker)).gameObject)), BattleAnimation.EA_RESTORE);
        if((bool)(vicUnit.isDead()))
        {
            command.addAnimation("dead", ((GameObject)(((Component)(_victim)).gameObject)), BattleAnimation.EA_NONE);
        }
        else
        {
            command.addAnimation("hurt", ((GameObject)(((Component)(_victim)).gameObject)), BattleAnimation.EA_RESTORE);
        }
        _animController.commitCommand(command);
    }

    public virtual void tryPerformSkill ( int sid )
    {
        // Only one skill is allowed per turn; a second call only logs.
        if(((bool)(isSkillPerformed)))
        {
            Log.Debug("skill has performed in this turn");
        }
        else
        {
            isSkillPerformed = true;
            Log.Debug("//TODO: perform skill, sequence anim");
            // The brain is moved to the skill state before SetSkill is sent, so that state
            // receives the input.
            brain.setStateByName((string)(BattleBaseState.BATTLE_STATE_SKILL));
            Boo.Lang.Hash input = new Boo.Lang.Hash();
            input.Add("t", "SetSkill");
            input.Add("skillId", sid);
            brain.sendInput(input);
            // Ids above 3 call createMissles with sid - 3, so sid 5 passes 2. Lower ids finish at
            // once with an AnimSeqDone input.
            if(sid > 3)
            {
                mgr.missileMgr.createMissles(sid - 3);
            }
            else
            {
                onAnimCommandDone();
            }
        }
    }

    public virtual void onSkillPerformed ( int sid )
    {
        string animString = string.Empty;
        BattleAnimCommand command = ((BattleAnimCommand)(_animController.newCommand(BattleAnimCommand.ANIM_TYPE_PARALLEL, this)));
        BattleArmy ba = null;
        // Ids below 4 buff every player unit, and higher ids damage every AI unit. All animations
        // run in one parallel command, each unit starting 0.5 later than the previous one.
        if(sid < 4)
        {
            animString = "buff";
            ba = armies[BattleManager.SIDE_PLAYER];
            AddBuffBySillId(sid);
        }
        else
        {
            animString = "hurt";
            ba = armies[BattleManager.SIDE_AI];
        }
        float start = 0;
        IEnumerator unitIter = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(ba.units);
        while(unitIter.MoveNext())
        {
            object item = unitIter.Current;
            if(!(item is FightUnit))
            {
                item = (RuntimeServices.Coerce(item, typeof(FightUnit)));
            }
            FightUnit u = ((FightUnit)(item));
            BattleUnitRender ur = ((BattleUnitRender)(mgr.findUnitRenderWithData(u)));
            ur.hurtType = BattleDamageData.DMG_TYPE_NONE;
            if(animString == "buff")
            {
                command.addAnimation(animString, ((GameObject)(((Component)(ur)).gameObject)), BattleAnimation.EA_NONE, ur.effs[0], start);
            }
            else
            {
                // Skill damage is maxHp times total count times Global.skillDamage[sid - 4]. For
                // example, maxHp 20, count 10 and factor 0.5 remove 100 HP. The result is clamped
                // at 0 and synced to the render before the dead or hurt animation is chosen.
                ur._fuCurHp = ((int)(ur._fuCurHp - u.maxHp * ur._fuTotalCount * Global.skillDamage[sid - 4]));
                if(((int)(ur._fuCurHp)) <= 0)
                {
                    ur._fuCurHp = 0;
                    u.tmpHp = 0;
                }
                ur.sync();
                if((bool)(u.isDead()))
                {
                    command.addAnimation("dead", ((GameObject)(((Component)(ur)).gameObject)), BattleAnimation.EA_NONE);
                }
                else
                {
                    command.addAnimation("hurt", ((GameObject)(((Component)(ur)).gameObject)), BattleAnimation.EA_RESTORE);
                }
            }
            start += 0.5f;
        }
        _animController.commitCommand(command);
    }

    public virtual void endBattleRound ()
    {
        // The buff counts down once per round. On the round where it drops from 1 to 0, the buff
        // objects under each player render are destroyed and abilities are reset.
        if(bufRounds > 0)
        {
            int roundsBefore = bufRounds;
            bufRounds = roundsBefore - 1;
            if(roundsBefore == 1)
            {
                int i = 0;
                while(i < ((UnityScript.Lang.Array)(armies[BattleManager.SIDE_PLAYER].units)).Count)
                {
                    object item = armies[BattleManager.SIDE_PLAYER].units[i];
                    if(!(item is FightUnit))
                    {
                        item = (RuntimeServices.Coerce(item, typeof(FightUnit)));
                    }
                    FightUnit u = ((FightUnit)(item));
                    BattleUnitRender ur = ((BattleUnitRender)(mgr.findUnitRenderWithData(u)));
                    // Children are scanned from last to first, and only those named "Buff(Clone)"
                    // are destroyed; these are the instances made from the Buff prefab in
                    // AddBuffBySillId.
                    int j = ((GameObject)(((Component)(ur)).gameObject)).transform.childCount - 1;
                    while(j >= 0)
                    {
                        if("Buff(Clone)" == ((UnityEngine.Object)(((GameObject)(((Component)(ur)).gameObject)).transform.GetChild(j))).name)
                        {
                            UnityEngine.Object.Destroy((UnityEngine.Object)(((Component)(((GameObject)(((Component)(ur)).gameObject)).transform.GetChild(j))).gameObject));
                        }
                        j += -1;
                    }
                    i++;
                }
                clearBufEffection();
            }
        }
    }

    public virtual void AddBuffBySillId ( int bufId )
    {
        FightUnit unit = ((FightUnit)(null));
        // bufId is 1-based and is decremented to index Global.maxBufRounds and
        // Global.BUFF_EFFECT_CRITICAL, so skill 1 uses entry 0.
        bufId += -1;
        // Abilities are reset first, so the new critical bonus replaces an earlier one instead of
        // adding to it.
        clearBufEffection();
        bufRounds = (int)(((int)(Global.maxBufRounds[bufId])));
        object firstItem = armies[BattleManager.SIDE_PLAYER].units[0];
        if(!(firstItem is FightUnit))
        {
            firstItem = (RuntimeServices.Coerce(firstItem, typeof(FightUnit)));
        }
        FightUnit battleUnit = ((FightUnit)(firstItem));
        int i = 0;
        while(i < ((UnityScript.Lang.Array)(armies[BattleManager.SIDE_PLAYER].units)).Count)
        {
            object item = armies[BattleManager.SIDE_PLAYER].units[i];
            if(!(item is FightUnit))
            {
                item = (RuntimeServices.Coerce(item, typeof(FightUnit)));
            }
            unit = ((FightUnit)(item));
            BattleUnitRender br = ((BattleUnitRender)(mgr.findUnitRenderWithData(unit)));
            UnityEngine.Object asset = ((UnityEngine.Object)(Resources.Load("gslPrefab/Buff")));
            GameObject buff = ((GameObject)(GameObject.Instantiate((GameObject)((GameObject)(asset)))));
            buff.transform.parent = ((GameObject)(((Component)(br)).gameObject)).transform;
            // Each player render gets a buff marker at local (-75, 110, -2), and its unit's
            // critical hit rate rises by the table value.
            buff.transform.localPosition = new Vector3(-75, 110, -2);
            unit.ability.criticleHitRate = (float)(unit.ability.criticleHitRate + ((float)(Global.BUFF_EFFECT_CRITICAL[bufId])));
            Log.DebugError("is equal : " + battleUnit.Equals(unit));
            Log.DebugError("unit.ability : " + unit.ability);
            i++;
        }
    }

    /// <summary>
    /// Calls resetAbility on each player unit; AddBuffBySillId and endBattleRound use it to clear
    /// buff effects.
    /// </summary>
    public virtual void clearBufEffection ()
    {
        FightUnit unit = ((FightUnit)(null));
        int i = 0;
        while(i < ((UnityScript.Lang.Array)(armies[BattleManager.SIDE_PLAYER].units)).Count)
        {
            object item = armies[BattleManager.SIDE_PLAYER].units[i];
            if(!(item is FightUnit))
            {
                item = (RuntimeServices.Coerce(item, typeof(FightUnit)));
            }
            unit = ((FightUnit)(item));
            unit.resetAbility();
            i++;
        }
    }

    public virtual void setSkillBtnEnable ( bool enable )
    {
        mgr.fightingPanel.setSkillBtnEnable(enable);
    }

    public virtual void subEnergy ( int skillId )
    {
        // The energy cost cycles over skill ids in groups of three: (id - 1) % 3 gives 0, 1 or 2,
        // costing 3, 5 or 8. For example, id 5 gives 4 % 3 = 1 and costs 5. Id 0 gives -1 in C#
        // and falls through to 8.
        skillId = (int)(skillId + -1);
        skillId = (int)(skillId % 3);
        Game.instance.myNation.s_basicInfo.Energy = Game.instance.myNation.s_basicInfo.Energy - ((int)((skillId == 0 ? 3 : skillId == 1 ? 5 : 8)));
    }

    public virtual void syncUnitsData ()
    {
        // Syncs the current victim. If it died, it is removed from its side's army and from the
        // session, with the side taken from unit.isPlayer.
        _victim.sync();
        if((bool)(_victim.unit.isDead()))
        {
            Log.Debug("[BattleSession] try to remove DEAD unit");
            int s = (int)((!(_victim.unit.isPlayer) ? BattleManager.SIDE_AI : BattleManager.SIDE_PLAYER));
            armies[s].removeUnit(_victim.unit);
            mgr.removeUnitFromSession(_victim);
        }
    }

    public virtual void responseSkillAttack ()
    {
        // Walks AI units from the last index down, syncing each render and removing the dead.
        // Going backwards keeps unvisited indices valid if removeUnit shortens the list. _victim
        // is left at the last render visited.
        int vi = (int)(armies[BattleManager.SIDE_AI].units.length - 1);
        while(vi >= 0)
        {
            object item = armies[BattleManager.SIDE_AI].units[vi];
            if(!(item is FightUnit))
            {
                item = (RuntimeServices.Coerce(item, typeof(FightUnit)));
            }
            FightUnit u = ((FightUnit)(item));
            _victim = ((BattleUnitRender)(mgr.findUnitRenderWithData(u)));
            _victim.sync();
            if((bool)(_victim.unit.isDead()))
            {
                armies[BattleManager.SIDE_AI].removeUnit(_victim.unit);
                mgr.removeUnitFromSession(_victim);
            }
            vi += -1;
        }
    }

    /// <summary>
    /// Pairs u against each unit of side s and keeps the pair with the highest base damage. A new
    /// pair replaces the kept one only when it compares greater, so ties keep the earlier unit. An
    /// empty army returns null.
    /// </summary>
    override public BattleDamageData getMaxDamagePair ( int s , FightUnit u )
    {
        UnityScript.Lang.Array ary = armies[s].units;
        BattleDamageData maxPair = ((BattleDamageData)(null));
        IEnumerator unitIter = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(ary);
        while(unitIter.MoveNext())
        {
            object item = unitIter.Current;
            if(!(item is FightUnit))
            {
                item = (RuntimeServices.Coerce(item, typeof(FightUnit)));
            }
            FightUnit e = ((FightUnit)(item));
            BattleDamageData pair = ((BattleDamageData)(new BattleDamageData(u, e)));
            if(RuntimeServices.EqualityOperator(((object)(maxPair)), null))
            {
                maxPair = ((BattleDamageData)(pair));
            }
            else
            {
                if(BattleDamageData.compareBaseDamage(maxPair, pair) < 0)
                {
                    maxPair = ((BattleDamageData)(pair));
                }
            }
        }
        return ((BattleDamageData)(maxPair));
    }

    /// <summary>
    /// Returns one damage pair per unit of side s, in army order.
    /// </summary>
    override public BattleDamageData[] getAllDamages ( int s , FightUnit u )
    {
        UnityScript.Lang.Array ary = armies[s].units;
        UnityScript.Lang.Array itemlist = new UnityScript.Lang.Array(new object[] {});
        IEnumerator unitIter = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(ary);
        while(unitIter.MoveNext())
        {
            object item = unitIter.Current;
            if(!(item is FightUnit))
            {
                item = (RuntimeServices.Coerce(item, typeof(FightUnit)));
            }
            FightUnit e = ((FightUnit)(item));
            BattleDamageData pair = ((BattleDamageData)(new BattleDamageData(u, e)));
            itemlist.Push(pair);
        }
        return ((BattleDamageData[])(itemlist.ToBuiltin(typeof(BattleDamageData))));
    }

    public virtual void resetPolicy ()
    {
        policy.reset();
    }

    override public void AIPerformDamage ( BattleDamageData d )
    {
        bool iAmPlayer = true;
        d.dump();
        // Replays a damage decision from the AI: both renders become attacker and victim, and a
        // kill of a non-assist victim is recorded before the shared damage routine runs.
        BattleUnitRender br = ((BattleUnitRender)(mgr.findUnitRenderWithData(d.attacker)));
        BattleUnitRender vr = ((BattleUnitRender)(mgr.findUnitRenderWithData(d.victim)));
        setAttacker(br);
        setVictim(vr);
        if(iAmPlayer == d.isKilled && !(d.victim.isAssist))
        {
            btlResult.addKIAUnit(d.victim);
        }
        tryAttackWithDamageUseAnimCommand(d);
    }

    override public void onPolicyFinished ()
    {
        Log.Debug("[BattleSession] policy finished - change to next state");
    }

    public virtual bool checkResult ()
    {
        // Sets isPlayerWon when every AI unit is dead. The returned flag is true only in the
        // branch where neither army is all dead.
        bool finished = false;
        if((bool)(armies[BattleManager.SIDE_AI].isAllDead()))
        {
            isPlayerWon = true;
        }
        else
        {
            if(armies[BattleManager.SIDE_PLAYER].isAllDead())
            {
            }
            else
            {
                finished = true;
            }
        }
        return (bool)(finished);
    }

    public virtual void Surrender ()
    {
        AttackContext ac = Game.instance.attackContext;
        // PVE battles report an abort event keyed by ac.se.se and ac.ep, with a different event
        // name for a first battle there. Every battle then moves to the end state.
        if(ac.purpose == AttackContext.PURPOSE.PVE)
        {
            if((bool)(Game.instance.myNation.s_pveMap.isFirstBattle(ac.se.se, ac.ep)))
            {
                AnalyticsReporter.reportEvent("PVE_FIRST_Abort", "se_ep", (ac.se.se + "_" + ac.ep));
            }
            else
            {
                AnalyticsReporter.reportEvent("PVE_REPEAT_Abort", "se_ep", (ac.se.se + "_" + ac.ep));
            }
        }
        brain.setStateByName((string)(BattleBaseState.BATTLE_STATE_END));
    }

    public virtual void onEndBattle ()
    {
        bool iAMPlayer = true;
        btlResult.isWin = (bool)(isPlayerWon);
        // On a win, the surviving player units and the killed ones are both offered as exploit
        // units. The importer skips repeated type IDs unless the unit has an owner.
        if(iAMPlayer == isPlayerWon)
        {
            btlResult.importExploitUnits(armies[BattleManager.SIDE_PLAYER].units);
            btlResult.importExploitUnits(btlResult.KIAUnits);
        }
        // The result screen is shown before the manager is told that the session finished.
        BattleMain.instance.showResult(btlResult);
        Log.Debug("//TODO: end battle, show result: player won ? " + btlResult.isWin);
        mgr.onSessionFinished();
    }

    /// <summary>
    /// Tells the active state that a queued animation finished. tryPerformSkill also calls this
    /// directly for skills that launch no missiles.
    /// </summary>
    public virtual void onAnimCommandDone ()
    {
        Boo.Lang.Hash input = new Boo.Lang.Hash();
        input.Add("t", "AnimSeqDone");
        brain.sendInput(input);
    }

    /// <summary>
    /// Sums the _fuTotalCount of each non-assist player unit's render and returns it; tryPlayerTurn
    /// stores the value.
    /// </summary>
    public virtual int setAllUnitsCount ()
    {
        int count = 0;
        int i = 0;
        while(i < ((UnityScript.Lang.Array)(armies[BattleManager.SIDE_PLAYER].units)).Count)
        {
            object item = armies[BattleManager.SIDE_PLAYER].units[i];
            if(!(item is FightUnit))
            {
                item = (RuntimeServices.Coerce(item, typeof(FightUnit)));
            }
            FightUnit battleUnit = ((FightUnit)(item));
            BattleUnitRender br = ((BattleUnitRender)(mgr.findUnitRenderWithData(battleUnit)));
            if(!(battleUnit.isAssist))
            {
                count += br._fuTotalCount;
            }
            i++;
        }
        return (int)(count);
    }

    /// <summary>
    /// Returns the total captured by tryPlayerTurn, not a fresh count.
    /// </summary>
    public virtual int getAllUnitsCount ()
    {
        return (int)(allUnitsCount);
    }
}
