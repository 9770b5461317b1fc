/*
 * Checks the combat feature end to end through GameRunner, then checks the battle classes
 * directly. The end-to-end tests type console commands, tap scene objects by hierarchy path naming
 * the handler to run, and advance game time with Wait before reading state from Main or from the
 * UI. Each of the seven end-to-end tests starts its own GameRunner in a using declaration, so it
 * is disposed when the test ends. The direct tests build BattleHealth, BattleSkill, the ammo pool,
 * opponents, PlayerSkills and PlayerStageProgress. All but the health test first load the
 * reference data through LoadData. The path constants name objects that Host.Find resolves, and
 * Children and Texts read what sits under them.
 */
using System.IO;
using System.Linq;
using Game.Battle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    private const string COMBAT = "Main/combatPage/combatViewController";
    private const string STAGES = COMBAT + "/battleStagesView/stagesContainer";
    /// <summary>
    /// SKILL_BUTTONS and SLOTS end in a space so that a 1-based number is appended. For example,
    /// SLOTS + "2" is the slot whose skill appears at EquippedSkills[1].
    /// </summary>
    private const string SKILL_BUTTONS = COMBAT + "/Player/skills/Skill Button ";
    private const string SLOTS = "Main/combatPage/loadoutViewController/loadoutSkillSlots/slotContainer/Loadout Skill Slot ";
    private const string SKILLS = "Main/combatPage/loadoutViewController/loadoutSkillsList/skillsContainer/";
    private const string ARMORY = "Main/combatPage/equipmentViewController/storeView/itemsContainer/Armory/StoreItemButton";
    private const string STATS = "Main/combatPage/statsViewController/statsView/";
    private const string POPUP = "Main/popupPortal";

    // 1. The stages that research opens appear with their cost, progress and details; so do the store and the slot.
    [Fact]
    public void ResearchOpensCombatWhoseStagesShowCostProgressAndDetails()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        game.Type("UIUnlock NavMenu");
        // The third Tap argument goes to the handler with the tap. "1" is followed here by
        // research taps, and "3" by the combat checks.
        game.Tap("Main/navMenu", "NavMenuView.OnClick", "1");
        Research(game, "Basics", 4);
        Research(game, "Upgrades", 10);
        // After this first Combat research only Meadow is listed. A second Combat research, below,
        // adds Caves, the Arcane Library store entry and the third skill slot.
        Research(game, "Combat", 1);
        game.Tap("Main/navMenu", "NavMenuView.OnClick", "3");
        game.Wait(0.1f);

        Assert.Equal(new[] { "Meadow" }, Children(STAGES));
        Assert.Contains("1 Energy", Texts(STAGES + "/Meadow/StartButton"));
        game.Tap(STAGES + "/Meadow/DetailsButton", "BattleStageDetailsButton.OnClick");
        string[] details = Texts(POPUP + "/Details");
        // "0/2" counts Meadow's completions against the two wins that lead to its boss (see the
        // third test). The opponents and the boss read "???" because none has been seen yet.
        Assert.Contains("0/2", details);
        Assert.Contains("???, ???", details);
        Assert.Contains("BOSS: ???", details);
        // IsSlotUnlocked takes a 0-based index, so 2 is "Loadout Skill Slot 3", whose lockIcon is
        // checked at the end.
        Assert.False(main.player.IsSlotUnlocked(2));

        game.Tap("Main/navMenu", "NavMenuView.OnClick", "1");
        Research(game, "Combat", 1);
        game.Tap("Main/navMenu", "NavMenuView.OnClick", "3");
        game.Wait(0.1f);

        Assert.Equal(new[] { "Meadow", "Caves" }, Children(STAGES));
        Assert.Contains("3 Energy", Texts(STAGES + "/Caves/StartButton"));
        Assert.Contains("Arcane Library", Children("Main/combatPage/equipmentViewController/storeView/itemsContainer"));
        Assert.True(main.player.IsSlotUnlocked(2));
        Assert.False(Host.Find(SLOTS + "3/lockIcon").activeSelf);
    }

    // 2. A stage start shows the opponent, pays, and runs a battle that the player's skills and the opponent's actions change.
    [Fact]
    public void AStageStartShowsTheOpponentPaysAndRunsTheBattle()
    {
        using var game = new GameRunner();
        Main main = OpenCombat(game);
        // Item4 pays the stage's energy. Meadow costs 1, so the balance goes from 1 to 0 once the
        // start is paid.
        game.Type("ItemAdd Item4 1");
        game.Wait(0.1f);

        game.Tap(STAGES + "/Meadow/StartButton", "BattleStageStartButton.OnClick");
        // At 0.5 s the VS overlay is up but the cost has not been taken yet (Item4 is still 1).
        // After 1.2 s more it is paid, and the nav menu and stage list are hidden.
        game.Wait(0.5f);
        // The opponent is read after the start, so this is the one this battle uses. The later
        // branches allow it to be a Slime or another opponent.
        string opponentName = main.battleController.GetNextOpponent.Data.displayName;
        Assert.True(main.battleTransitionOverlay.overlay.activeSelf);
        Assert.Equal(new[] { "VS", opponentName.ToUpper() }, new[] { main.battleTransitionOverlay.headerText.text, main.battleTransitionOverlay.opponentNameText.text });
        Assert.Equal(1f, main.resourceCollection[ResourceType.Item4]);

        game.Wait(1.2f);
        Assert.Equal(0f, main.resourceCollection[ResourceType.Item4]);
        Assert.False(main.navMenu.gameObject.activeSelf);
        Assert.False(Host.Find(COMBAT + "/battleStagesView").activeSelf);
        // The first Text under each skill button holds the skill's name in capitals. STRIKE and
        // MEND sit in the first two slots here.
        Assert.Equal(new[] { "STRIKE", "MEND" }, new[] { Texts(SKILL_BUTTONS + "1")[0], Texts(SKILL_BUTTONS + "2")[0] });
        Assert.True(Host.Find(COMBAT + "/" + opponentName).activeSelf);

        Battle battle = main.battleController.GetCurrentBattle();
        var player = (BattlePlayer)battle.GetPlayer();
        IBattlePlayer opponent = battle.GetOpponent();
        // Health and shield are summed because a hit can land on either, depending on how much
        // shield is left.
        float opponentTotal = opponent.Health.current + opponent.Shield.current;
        game.Tap(SKILL_BUTTONS + "1", "BattleSkillButton.OnClick");
        // The second tap comes while Strike is cooling down, so it is not counted: SkillUsages[0]
        // stays 1.
        game.Tap(SKILL_BUTTONS + "1", "BattleSkillButton.OnClick");
        game.Wait(0.1f);
        Assert.True(opponent.Health.current + opponent.Shield.current < opponentTotal);
        Assert.Equal(1, player.SkillUsages[0]);
        Assert.False(player.GetSkill(0).ReadyToUse);
        game.Wait(2f);
        // Strike becomes ready 2 s after use (see the skill test), so it is cooling at 0.1 s and
        // ready at 2.1 s.
        Assert.True(player.GetSkill(0).ReadyToUse);
        game.Wait(2f);
        // About 4 s in, the opponent's actions have hit the player's shield. The shield bar's fill
        // image scale mirrors this with x below 1.
        Assert.True(player.Shield.current < player.Shield.max);
        Assert.True(Host.Find(COMBAT + "/Player/shield/fillImage").transform.localScale.x < 1f);

        // This loop taps Strike every 0.5 s for at most 40 s of game time, or until the battle
        // ends.
        for (float time = 0; time < 40f && !battle.BattleComplete; time += 0.5f)
        {
            game.Tap(SKILL_BUTTONS + "1", "BattleSkillButton.OnClick");
            game.Wait(0.5f);
        }
        // Only a Slime is expected to fall to Strike alone in that time. Any other opponent is
        // ended with SkipCombat, so BattleComplete must hold either way.
        if (opponentName == "Slime") Assert.False(((AbstractBattlePlayer)opponent).Alive);
        else game.Type("SkipCombat");
        game.Wait(0.1f);
        Assert.True(battle.BattleComplete);
    }

    // 3. After battles: drops and unused ammo are credited, wins lead to the boss whose defeat resets them, the nav returns.
    [Fact]
    public void WonBattlesCreditDropsReturnAmmoAndLeadToTheBoss()
    {
        using var game = new GameRunner();
        Main main = OpenCombat(game);
        // Pierce goes into slot 2 (index 1). It spends 2 Item5 per use and holds at most 3 uses.
        game.Type("SkillAdd Pierce");
        game.Tap("Main/battleTabsView/Loadout", "BattleTabView.SwitchToTab");
        game.Tap(SLOTS + "2", "BattleLoadoutSkillSlotView.OnSelect");
        game.Tap(SKILLS + "Pierce/EquipButton", "BattleLoadoutSkillsListItemButtonView.OnClick");
        game.Tap("Main/battleTabsView/Battle", "BattleTabView.SwitchToTab");
        // Three Item4 pay for three Meadow starts: two wins and then the boss.
        game.Type("ItemAdd Item4 3");
        game.Type("ItemAdd Item5 7");
        game.Wait(0.1f);

        StartBattle(game);
        // The start takes 3 uses × 2 = 6 of the 7 Item5, leaving 1. One Pierce use spends 2, so
        // the win returns the 2 unused uses as 4, giving 1 + 4 = 5.
        Assert.Equal(1f, main.resourceCollection[ResourceType.Item5]);
        game.Tap(SKILL_BUTTONS + "2", "BattleSkillButton.OnClick");
        string opponentName = main.battleController.GetNextOpponent.Data.displayName;
        // The save file is deleted so the assertion below can show that the win writes it again.
        File.Delete(Path.Combine(game.dataPath, "GameSave.bin"));
        game.Type("WinCombat");
        game.Wait(0.1f);
        Assert.Equal(5f, main.resourceCollection[ResourceType.Item5]);
        // The Item6 drop asserted here is 1 for a Slime and 2 for any other opponent.
        Assert.Equal(opponentName == "Slime" ? 1f : 2f, main.resourceCollection[ResourceType.Item6]);
        Assert.Equal(1, main.player.GetStageProgress("Meadow").Completions);
        Assert.True(File.Exists(Path.Combine(game.dataPath, "GameSave.bin")));
        Assert.False(main.navMenu.gameObject.activeSelf);
        // The nav menu stays hidden for the result transition. After 1.2 s it is back, and the
        // popup reports the victory and the opponent.
        game.Wait(1.2f);
        Assert.True(main.navMenu.gameObject.activeSelf);
        Assert.True(Host.Find(COMBAT + "/battleStagesView").activeSelf);
        Assert.Contains("VICTORY!", Texts(POPUP + "/Details"));
        Assert.Contains("OPPONENT: " + opponentName, Texts(POPUP + "/Details"));

        StartBattle(game);
        game.Type("WinCombat");
        game.Wait(1.2f);
        Assert.Equal(2, main.player.GetStageProgress("Meadow").Completions);

        // Two completions lead to the boss, so this third start shows BOSS and DRAGON instead of
        // VS.
        game.Tap(STAGES + "/Meadow/StartButton", "BattleStageStartButton.OnClick");
        game.Wait(0.1f);
        Assert.Equal(new[] { "BOSS", "DRAGON" }, new[] { main.battleTransitionOverlay.headerText.text, main.battleTransitionOverlay.opponentNameText.text });
        game.Wait(1.5f);
        game.Type("WinCombat");
        game.Wait(0.1f);
        PlayerStageProgressItem meadow = main.player.GetStageProgress("Meadow");
        // Defeating the boss resets the completions to 0, marks the boss Defeated and drops one
        // Item7.
        Assert.Equal(0, meadow.Completions);
        Assert.Equal(PlayerStageProgressItem.BossEncounterState.Defeated, meadow.CurrentBossEncounterState);
        Assert.Equal(1f, main.resourceCollection[ResourceType.Item7]);
    }

    // 4. The loadout equips, moves and clears skills, shows and hides details, and shows usable ammo.
    [Fact]
    public void TheLoadoutEquipsMovesClearsAndShowsUsableAmmo()
    {
        using var game = new GameRunner();
        Main main = OpenCombat(game);
        game.Tap("Main/battleTabsView/Loadout", "BattleTabView.SwitchToTab");
        // Only two slots start unlocked, so slot 3 (index 2) shows its lock.
        Assert.True(Host.Find(SLOTS + "3/lockIcon").activeSelf);

        game.Tap(SLOTS + "2", "BattleLoadoutSkillSlotView.OnSelect");
        // Equip puts the skill in the slot selected just before. Strike leaves its old slot, which
        // then shows "+", and replaces whatever was in slot 2.
        game.Tap(SKILLS + "Strike/EquipButton", "BattleLoadoutSkillsListItemButtonView.OnClick");
        game.Wait(0.3f);
        Assert.Equal(new[] { null, "Strike" }, main.player.EquippedSkills.Take(2).Select(s => s?.SkillName));
        Assert.Equal("+", Texts(SLOTS + "1")[0]);
        Assert.Equal("STRIKE", Texts(SLOTS + "2")[0]);

        game.Tap(SLOTS + "2", "BattleLoadoutSkillSlotView.OnSelect");
        // A second tap on the slot just selected empties it.
        game.Tap(SLOTS + "2", "BattleLoadoutSkillSlotView.OnSelect");
        Assert.Null(main.player.EquippedSkills[1]);

        game.Tap(SKILLS + "Mend/InfoButton", "BattleLoadoutSkillsListItemButtonView.OnClick");
        Assert.True(Host.Find(SKILLS + "Mend/detailsContainer/Details").activeSelf);
        // The Info button toggles the details container. Mend's details include its "+6 Heal"
        // effect.
        Assert.Contains("+6 Heal", Texts(SKILLS + "Mend/detailsContainer/Details"));
        game.Wait(0.3f);
        game.Tap(SKILLS + "Mend/InfoButton", "BattleLoadoutSkillsListItemButtonView.OnClick");
        Assert.False(Host.Find(SKILLS + "Mend/detailsContainer/Details").activeSelf);

        game.Type("SkillAdd Pierce");
        game.Type("ItemAdd Item5 4");
        game.Wait(0.3f);
        game.Tap(SLOTS + "1", "BattleLoadoutSkillSlotView.OnSelect");
        game.Tap(SKILLS + "Pierce/EquipButton", "BattleLoadoutSkillsListItemButtonView.OnClick");
        game.Wait(0.1f);
        // With 4 Item5 at 2 per use, Pierce gets 4 / 2 = 2 of its 3 uses, shown as "2 / 3".
        Assert.Equal(new[] { "PIERCE", "2 Ammo / Use", "2 / 3" }, Texts(SLOTS + "1").Take(3));
    }

    // 5. The store sells its entries in turn, grants and unlocks, and stays usable past its last entry.
    [Fact]
    public void TheStoreSellsItsEntriesInTurnAndStaysUsableAfterTheLast()
    {
        using var game = new GameRunner();
        Main main = OpenCombat(game);
        game.Tap("Main/battleTabsView/Equipment", "BattleTabView.SwitchToTab");
        // With no Item6 this tap buys nothing, and Purchases stays 0.
        game.Tap(ARMORY, "BattleEquipmentStoreItemButton.OnClick");
        Assert.Equal(0, main.player.GetSkillStoreHistory("Armory").Purchases);

        game.Type("ItemAdd Item6 10");
        game.Wait(0.1f);
        game.Tap(ARMORY, "BattleEquipmentStoreItemButton.OnClick");
        game.Wait(0.3f);
        // The first Armory entry costs 2, so 10 − 2 = 8. It grants Shield Breaker and unlocks slot
        // index 2. The button then shows the next entry's price of 3.
        Assert.Equal(8f, main.resourceCollection[ResourceType.Item6]);
        Assert.Equal(1, main.player.GetSkillStoreHistory("Armory").Purchases);
        Assert.Contains(main.player.AllSkills, s => s.SkillName == "Shield Breaker");
        Assert.NotNull(Host.Find(SKILLS + "Shield Breaker"));
        Assert.True(main.player.IsSlotUnlocked(2));
        Assert.Equal("A new skill slot is available.", main.notificationPanelView.notificationText.text);
        // The panel shows the slot message, while the learned-skill message waits in the
        // NotificationManager queue.
        Assert.Equal("Learned Skill: Shield Breaker", NotificationManager.GetInstance().NextMessage().message);
        Assert.Contains("3 Crystal", Texts(ARMORY));

        game.Tap(ARMORY, "BattleEquipmentStoreItemButton.OnClick");
        game.Wait(0.3f);
        var errors = new StringWriter();
        TextWriter console = System.Console.Error;
        // Console.Error is captured for the tap past the last entry so that a logged exception
        // would show up in errors; it is restored right after.
        System.Console.SetError(errors);
        game.Tap(ARMORY, "BattleEquipmentStoreItemButton.OnClick");
        game.Wait(0.3f);
        System.Console.SetError(console);
        Assert.DoesNotContain("Exception", errors.ToString());
        // Only the second purchase (Barrier, 3) is paid: 8 − 3 = 5. The tap past the last entry
        // changes neither the balance nor Purchases.
        Assert.Equal(5f, main.resourceCollection[ResourceType.Item6]);
        Assert.Equal(2, main.player.GetSkillStoreHistory("Armory").Purchases);
        Assert.Contains(main.player.AllSkills, s => s.SkillName == "Barrier");
        Assert.Contains("3 Crystal", Texts(ARMORY));
    }

    // 6. Each stat upgrade pays its cost curve and raises its value curve; without the resource nothing changes.
    [Fact]
    public void StatUpgradesPayTheCostCurveAndRaiseTheValue()
    {
        using var game = new GameRunner();
        Main main = OpenCombat(game);
        game.Tap("Main/battleTabsView/Stats", "BattleTabView.SwitchToTab");
        game.Tap(STATS + "Health/UpgradeButton", "BattleStatButtonView.OnClick");
        // Without Item6 the upgrade is refused and Health stays at level 0.
        Assert.Equal(0, main.player.HealthStat.Level);

        game.Type("ItemAdd Item6 20");
        game.Wait(0.1f);
        foreach (string stat in new[] { "Health", "Shield", "Shield Regeneration", "Shield Recovery", "Health" })
        {
            game.Tap(STATS + stat + "/UpgradeButton", "BattleStatButtonView.OnClick");
            game.Wait(0.3f);
        }
        // Five upgrades cost 2 + 2 + 3 + 3 + 3 = 13, so 20 leaves 7. Health's button then asks 4.5
        // for its third level.
        Assert.Equal(20f - 2 - 2 - 3 - 3 - 3, main.resourceCollection[ResourceType.Item6]);
        // Each value is rounded to two decimals (Round(v × 100) / 100) so the float results
        // compare exactly.
        Assert.Equal(new[] { 72f, 25f, 2.4f, 3.6f }, new[] { main.player.MaxHealth, main.player.MaxShield, main.player.ShieldRegeneration, main.player.ShieldRecovery }.Select(v => Mathf.Round(v * 100) / 100));
        Assert.Contains("4.5 Crystal", Texts(STATS + "Health/UpgradeButton"));
    }

    // 7. The combat console commands.
    [Fact]
    public void CombatCommandsDoWhatTheySay()
    {
        using var game = new GameRunner();
        Main main = OpenCombat(game);
        // These console commands give the same unlocks as the second Combat research in the first
        // test.
        game.Type("BattleStageUnlock Caves");
        game.Type("SkillStoreUnlock \"Arcane Library\"");
        game.Type("SkillAdd Fireball");
        Assert.Equal(new[] { "Meadow", "Caves" }, Children(STAGES));
        Assert.Contains("Arcane Library", Children("Main/combatPage/equipmentViewController/storeView/itemsContainer"));
        Assert.NotNull(Host.Find(SKILLS + "Fireball"));

        game.Type("ItemAdd Item4 2");
        game.Wait(0.1f);
        // Two Item4 pay for the two starts in this test.
        StartBattle(game);
        Battle battle = main.battleController.GetCurrentBattle();
        game.Type("ToggleBattlePause");
        float actionTime = ((BattleOpponent)battle.GetOpponent()).ActionTimer.current;
        game.Wait(1f);
        // While paused, the opponent's ActionTimer does not move over 1 s. The second toggle
        // resumes it.
        Assert.Equal(actionTime, ((BattleOpponent)battle.GetOpponent()).ActionTimer.current);
        game.Type("ToggleBattlePause");
        game.Tap(SKILL_BUTTONS + "1", "BattleSkillButton.OnClick");
        game.Wait(0.1f);
        // ResetCombat restores the opponent's health and shield to max after Strike's hit.
        game.Type("ResetCombat");
        Assert.Equal(battle.GetOpponent().Health.max, battle.GetOpponent().Health.current);
        Assert.Equal(battle.GetOpponent().Shield.max, battle.GetOpponent().Shield.current);

        game.Type("WinCombat");
        game.Wait(1.2f);
        Assert.True(battle.BattleComplete);
        Assert.True(main.player.GetStageProgress("Meadow").LastBattleResult.PlayerWon);

        // ResetCombat also reopens a completed battle: the same Battle object reports
        // BattleComplete false again.
        game.Type("ResetCombat");
        game.Wait(0.1f);
        Assert.False(battle.BattleComplete);
        Assert.Equal(battle.GetOpponent().Health.max, battle.GetOpponent().Health.current);
        game.Type("SkipCombat");
        game.Wait(1.2f);
        StartBattle(game);
        battle = main.battleController.GetCurrentBattle();
        Assert.False(battle.BattleComplete);
        game.Type("SkipCombat");
        game.Wait(0.1f);
        Assert.True(battle.BattleComplete);
        // SkipCombat on a running battle ends it as a loss, as LastBattleResult records.
        Assert.False(main.player.GetStageProgress("Meadow").LastBattleResult.PlayerWon);
    }

    [Fact]
    public void HealthTakesWhatTheShieldCannotAndTheShieldRestsAfterwards()
    {
        // As the assertions trace, this means 50 health, a 10 shield, shield regeneration of 2 per
        // second and 3 s before a broken shield recovers. For example, 4 damage leaves the shield
        // at 6, and 1 s of regeneration brings it to 8.
        var health = new BattleHealth(50, 10, 2, 3);
        health.AffectHealth(4, BattleHealthEffect.All);
        Assert.Equal((50f, 6f, false), (health.GetHealthStatus().current, health.GetShieldStatus().current, health.ShieldDisabled));
        health.RegenerateShield(1);
        Assert.Equal(8f, health.GetShieldStatus().current);

        // 12 damage against 8 shield breaks the shield and passes 4 on to health (50 → 46), which
        // disables the shield.
        health.AffectHealth(12, BattleHealthEffect.All);
        Assert.Equal((46f, 0f, true, BattleHealthChange.Damaged), (health.GetHealthStatus().current, health.GetShieldStatus().current, health.ShieldDisabled, health.HealthChange));
        health.RegenerateShield(2);
        Assert.Equal(0f, health.GetShieldStatus().current);
        // The 2 s and 1.5 s steps pass the 3 s recovery without adding shield. The next 1 s adds
        // 2.
        health.RegenerateShield(1.5f);
        health.RegenerateShield(1);
        Assert.Equal(2f, health.GetShieldStatus().current);

        // Shield-only damage of 5 empties the 2 shield without touching health. Health-only damage
        // of 6 then takes health from 46 to 40.
        health.AffectHealth(5, BattleHealthEffect.Shield);
        health.AffectHealth(6, BattleHealthEffect.Health);
        Assert.Equal((40f, 0f), (health.GetHealthStatus().current, health.GetShieldStatus().current));
        // Negative damage heals: 40 + 20 is capped at the maximum of 50.
        health.AffectHealth(-20, BattleHealthEffect.Health);
        Assert.Equal((50f, BattleHealthChange.Healed), (health.GetHealthStatus().current, health.HealthChange));
        health.AffectHealth(80, BattleHealthEffect.Health);
        Assert.False(health.Any);
    }

    [Fact]
    public void SkillsCoolDownCastSpendAmmoAndCanBeInterrupted()
    {
        LoadData();
        int fired = 0;
        // The second argument is the skill's ammo. Strike fires its single effect at once, so
        // fired becomes 1.
        var strike = new BattleSkill(ReferenceDataManager.GetSkillData("Strike"), 0);
        strike.Use(effects => fired += effects.Length);
        Assert.Equal((1, false), (fired, strike.ReadyToUse));
        // Strike's cooldown is 2 s: not ready after 1.5 s, ready after 2 s.
        strike.Update(1.5f);
        Assert.False(strike.ReadyToUse);
        strike.Update(0.5f);
        Assert.True(strike.ReadyToUse);

        var fireball = new BattleSkill(ReferenceDataManager.GetSkillData("Fireball"), 0);
        fireball.Use(effects => fired++);
        // Fireball casts before firing, so interrupting after 1 s fires nothing and leaves the
        // skill ready.
        fireball.Update(1f);
        fireball.Interrupt();
        fireball.Update(2f);
        Assert.Equal((1, true, true), (fired, fireball.Interrupted, fireball.ReadyToUse));
        fireball.Use(effects => fired++);
        // A full cast takes more than 2 s and no more than 2.1 s, so the effect fires only on the
        // 0.1 s step.
        fireball.Update(2f);
        Assert.Equal(1, fired);
        fireball.Update(0.1f);
        Assert.Equal((2, false), (fired, fireball.Interrupted));

        var pierce = new BattleSkill(ReferenceDataManager.GetSkillData("Pierce"), 2);
        Assert.True(pierce.HasAmmoResource);
        // With 2 ammo, Pierce fires on the first two passes and is not ready on the third. At 2
        // Item5 per use, that spends and started with 4.
        for (int i = 0; i < 3; i++)
        {
            if (pierce.ReadyToUse) pierce.Use(effects => fired++);
            pierce.Update(2f);
        }
        Assert.Equal((4, false, 0f), (fired, pierce.ReadyToUse, pierce.Ammo.current));
        Assert.Equal(4f, pierce.GetSpentAmmoResource().quantity);
        Assert.Equal(4f, pierce.GetStartingAmmoResource().quantity);

        // A null skill in the slot makes UseSkill return false.
        Assert.False(new BattlePlayer(10, 0, 0, 0, new BattleSkill[1], () => null).UseSkill(0));
    }

    [Fact]
    public void RatingsCountTheCastingTimeOfEachSkillWithoutTheTypeOnce()
    {
        LoadData();
        var data = new BattlePlayerData { skillData = new PlayerSkillData { startingSkills = new[] { ReferenceDataManager.GetSkillData("Fireball"), ReferenceDataManager.GetSkillData("Mend") } } };
        // The expected heal rating is written as the arithmetic it must equal, compared to four
        // decimals.
        Assert.Equal(60f * 6 / 4 / (60 + 60f * 2 / 5), data.GetHealRating(), 4);
    }

    [Fact]
    public void TheAmmoPoolSplitsWhatThereIsAndReturnsWhatWasNotSpent()
    {
        LoadData();
        var player = new Player(ReferenceDataManager.GetBattlePlayerData(), ReferenceDataManager.GetAllBattleStageData(), null);
        player.GrantSkill(ReferenceDataManager.GetSkillData("Pierce"));
        player.EquipSkillToSlot("Pierce", 1);
        var resources = new ResourceCollection();
        resources.SetBaseResourceCap(ResourceType.Item5, 100);
        resources.UpdateResourceQuantity(ResourceType.Item5, 5, true);

        // With 5 Item5, Strike (no ammo) gets 0 and Pierce gets floor(5 / 2) = 2 uses. The false
        // argument leaves the balance at 5.
        Assert.Equal(new[] { 0f, 2f }, new BattlePlayerAmmoPool(player, resources, false).AmmoPerSkill.Take(2));
        Assert.Equal(5f, resources[ResourceType.Item5]);
        resources.UpdateResourceQuantity(ResourceType.Item5, 3, true);
        // With 8 Item5, Pierce gets its cap of 3 uses. The true argument debits 3 × 2 = 6, leaving
        // 2.
        var pool = new BattlePlayerAmmoPool(player, resources, true);
        Assert.Equal(3f, pool.AmmoPerSkill[1]);
        Assert.Equal(2f, resources[ResourceType.Item5]);

        // 6 were taken and 2 spent, so 4 come back: 2 + 4 = 6.
        pool.DebitUnusedAmmoResources(resources, new System.Collections.Generic.List<ItemWithQuantity> { new ItemWithQuantity(ResourceType.Item5, 2) });
        Assert.Equal(6f, resources[ResourceType.Item5]);

        SkillData strike = ReferenceDataManager.GetSkillData("Strike");
        try
        {
            (strike.ammo, strike.ammoResource, strike.ammoCostPerUse) = (10, ResourceType.Item5, 2);
            resources.UpdateResourceQuantity(ResourceType.Item5, 14, true);
            // 6 + 14 = 20 Item5. An even split gives each skill 10: Strike gets 10 / 2 = 5 uses,
            // and Pierce is held at its cap of 3.
            Assert.Equal(new[] { 5f, 3f }, new BattlePlayerAmmoPool(player, resources, false).AmmoPerSkill.Take(2));
        }
        finally
        {
            (strike.ammo, strike.ammoResource, strike.ammoCostPerUse) = (0, ResourceType.None, 0);
        }
    }

    [Fact]
    public void OpponentsChooseSequencesByWeight()
    {
        LoadData();
        BattleOpponentData golem = ReferenceDataManager.GetAllBattleStageData().SelectMany(s => s.opponents).First(o => o.opponent.displayName == "Golem").opponent;
        // Each new opponent draws its first action by weight. Of 3000 draws, 1800 to 2200 (60% to
        // about 73%) must be Punch.
        int punches = Enumerable.Range(0, 3000).Count(_ => new BattleOpponent(golem, () => null).CurrentAction == "Punch");
        Assert.InRange(punches, 1800, 2200);
    }

    [Fact]
    public void SkillsMoveBetweenSlotsAndSlotsOpenUpToTheLimit()
    {
        LoadData();
        SkillData[] starting = { ReferenceDataManager.GetSkillData("Strike"), ReferenceDataManager.GetSkillData("Mend") };
        // Two unlocked slots, no save data, and Strike and Mend as the starting skills.
        var skills = new PlayerSkills(2, null, starting);
        Assert.NotNull(skills.GrantSkill(ReferenceDataManager.GetSkillData("Fireball")));
        // Granting a skill already owned returns null.
        Assert.Null(skills.GrantSkill(ReferenceDataManager.GetSkillData("Strike")));

        skills.EquipSkillToSlot("Fireball", 0);
        Assert.Equal(-1, skills.AllSkills.First(s => s.SkillName == "Strike").EquippedSlot);
        // Fireball replaced Strike in slot 0. Moving Mend there empties its old slot 1 and
        // unequips Fireball.
        skills.EquipSkillToSlot("Mend", 0);
        Assert.Equal(new[] { "Mend", null }, skills.Equipped.Take(2).Select(s => s?.SkillName));
        Assert.False(skills.AllSkills.First(s => s.SkillName == "Fireball").IsEquipped);
        skills.ClearSlot(0);
        Assert.True(skills.Equipped.All(s => s == null) && skills.AllSkills.All(s => !s.IsEquipped));

        Assert.False(skills.IsSlotUnlocked(2));
        // Six unlocks on top of two slots still leave six, the limit.
        for (int i = 0; i < 6; i++) skills.UnlockSlot();
        Assert.Equal((6, true), (skills.UnlockedSlots, skills.IsSlotUnlocked(5)));

        var loaded = new PlayerSkills(2, skills.CreateSaveData(), starting);
        // The save keeps the three owned skills; none is equipped after ClearSlot.
        Assert.Equal(3, loaded.AllSkills.Count);
        Assert.True(loaded.Equipped.All(s => s == null));
    }

    [Fact]
    public void StageProgressCountsWinsMeetsAndDefeatsTheBossAndIsSaved()
    {
        LoadData();
        var stages = ReferenceDataManager.GetAllBattleStageData();
        var progress = new PlayerStageProgress(stages, null);
        PlayerStageProgressItem meadow = progress.GetStageProgress("Meadow");
        Assert.False(progress.IsStageUnlocked("Caves"));
        progress.AddStageCompletion("Meadow");
        progress.AddStageCompletion("Meadow");
        progress.SetLastBattleResultForStage("Meadow", new BattleResult("Meadow", "Slime", true, new System.Collections.Generic.List<ItemWithQuantity>(), new System.Collections.Generic.List<ItemWithQuantity>(), new System.Collections.Generic.List<ItemWithQuantity>(), false, new int[6]));
        Assert.False(meadow.IsBossKnown);
        // The boss stays unknown until OnBossEncounter, which marks it Seen and keeps the two
        // completions.
        progress.OnBossEncounter("Meadow");
        Assert.Equal((PlayerStageProgressItem.BossEncounterState.Seen, 2), (meadow.CurrentBossEncounterState, meadow.Completions));

        var loaded = new PlayerStageProgress(stages, progress.CreateSaveData()).GetStageProgress("Meadow");
        // The loaded progress keeps the completions and the boss, and lists Slime as seen from the
        // stored battle result.
        Assert.Equal((2, true, "Slime"), (loaded.Completions, loaded.IsBossKnown, loaded.SeenOpponents.Single()));
        Assert.True(loaded.LastBattleResult.PlayerWon);

        progress.OnBossDefeat("Meadow");
        Assert.Equal((PlayerStageProgressItem.BossEncounterState.Defeated, 0), (meadow.CurrentBossEncounterState, meadow.Completions));
        // A boss once Defeated stays Defeated on a later encounter.
        progress.OnBossEncounter("Meadow");
        Assert.Equal(PlayerStageProgressItem.BossEncounterState.Defeated, meadow.CurrentBossEncounterState);
    }

    private static void LoadData()
    {
        // Resources are loaded before ReferenceDataManager.Initialize, in that order.
        UnityEngine.Resources.LoadAll(string.Empty);
        ReferenceDataManager.Initialize();
    }

    private static Main OpenCombat(GameRunner game)
    {
        Main main = game.Start();
        game.Type("UIUnlock NavMenu");
        // The nav menu and battle tabs are unlocked by console commands instead of by research.
        game.Type("UIUnlock BattleTabs");
        game.Tap("Main/navMenu", "NavMenuView.OnClick", "3");
        game.Wait(0.1f);
        return main;
    }

    private static void StartBattle(GameRunner game)
    {
        game.Tap(STAGES + "/Meadow/StartButton", "BattleStageStartButton.OnClick");
        // 1.6 s takes the start past its transition. The third test reads the debited ammo right
        // after this returns.
        game.Wait(1.6f);
    }

    private static void Research(GameRunner game, string topic, int taps)
    {
        // Each call adds 20 RP before its taps.
        game.Type("ItemAdd RP 20");
        for (int i = 0; i < taps; i++)
        {
            game.Tap("Main/researchPage/scrollContentContainer/" + topic, "ResearchItemView.AttemptResearch");
            game.Wait(0.1f);
        }
    }

    private static string[] Children(string path) => Host.Find(path).transform.Cast<Transform>().Select(t => t.name).ToArray();

    private static string[] Texts(string path) => Host.Find(path).GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
}
