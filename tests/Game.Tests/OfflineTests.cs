/*
 * Drives offline mode through scripted UI commands such as click, hold, stick and wait, and checks
 * both the text Do and Screen return and the live game objects. Most tests call Boot and then
 * StartSolo. Helpers teleport the player or an enemy by writing transforms directly, so fights and
 * pickups happen at known coordinates. PlayerPrefs seeds points, spells or totals before a start.
 * Some tests Boot twice, or Boot again after play, so saved values must be read back on a fresh
 * start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OfflineTests : PlayTest
{
    /// <summary>
    /// Re-read on every access, so after a second Boot it yields the controller of the new session
    /// rather than one held from before.
    /// </summary>
    static GameController Gc { get { return GameController.SharedController(); } }

    // Offline -> Start, then waits out the camera intro.
    string StartSolo()
    {
        // The returned text holds the messages shown while starting, which the first test searches
        // for the welcome message.
        return Do("click OfflineButton", "click StartOfflineButton", "wait 2");
    }

    static void MoveTo(float x, float z)
    {
        // Height is forced to 0 and rotation to identity, so the player always faces +z after a
        // move.
        Gc.player.transform.position = new Vector3(x, 0, z);
        Gc.player.transform.rotation = Quaternion.identity;
    }

    // A roaming enemy taken to an empty spot, the player just behind it, facing it.
    static Enemy LoneEnemy()
    {
        // Last throws if no generated enemy exists; only isGenerated enemies are taken, never the
        // placed guards.
        Enemy e = EngineHost.FindAll<Enemy>(false).Last(x => x.isGenerated);
        e.transform.position = new Vector3(120, 0, 120);
        // This puts the player 1.5 units on the -z side of the enemy at (120,0,120). The identity
        // rotation from MoveTo faces +z, so the enemy stands straight ahead.
        MoveTo(120, 118.5f);
        return e;
    }

    static int Count(MagicType t) { return MagicSpellButton.GetMagicSpellCount(t); }

    /// <summary>
    /// Takes the first GameUI found, so exactly one HUD is expected in the scene.
    /// </summary>
    static GameUI Hud { get { return EngineHost.FindAll<GameUI>(false)[0]; } }

    static float Health() { return Hud.healthSlider.CurrentValue; }

    [Fact]
    public void StartSolo_MakesPlayer_ShowsHud_PlacesEnemies_PlaysMusic()
    {
        Boot();
        string shown = StartSolo();
        string screen = Screen();
        Assert.Contains("Message: Build your Magic and Skills in the Offline Map", shown);
        Assert.Contains("PointsCollected: Points: 0", screen);
        Assert.Contains("AttackButton", screen);
        Assert.Contains("joystick: stick X Y", screen);
        Assert.DoesNotContain("OfflineButton", screen);
        Assert.Contains("camera at local (0.0, 2.5, -6.0), angles (10, 0, 0)", screen);
        Assert.Contains("player at (0.0, 0.0, 0.0) facing 0 deg, kPlayerIdle", screen);
        Assert.Equal("Player(Clone)", Gc.player.name);
        // An offline player carries neither network component, which separates it from the online
        // spawn.
        Assert.Null(Gc.player.GetComponent<PhotonView>());
        Assert.Null(Gc.player.GetComponent<NetworkCharacter>());
        Assert.Equal(Constants.GameState.kGameStateStarted, Gc.GameState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(EngineHost.FindAll<AudioSource>(false), s => s.isPlaying && s.clip != null && s.clip.name == "nightBackgroundClip");
        Enemy[] roaming = EngineHost.FindAll<Enemy>(false).Where(e => e.isGenerated).ToArray();
        Assert.Equal(5, roaming.Length);
        // With precision 1 each distance is rounded to one decimal place, so every roaming enemy
        // must sit on a ring of radius 30.0 around the origin.
        Assert.All(roaming, e => Assert.Equal(30f, Vector3.Distance(e.transform.position, Vector3.zero), 1));
        Assert.Contains(EngineHost.FindAll<Enemy>(false), e => e.name.StartsWith("Boss"));
        Assert.Equal(1, PlayerPrefs.GetInt("OfflineGameStart"));
    }

    [Fact]
    public void JoystickMovesAndTurns_DoubleRunIsFasterAndSpendsStamina()
    {
        Boot();
        StartSolo();
        // (-60,-100) is the open ground reused as a clear running area by other tests.
        MoveTo(-60, -100);
        Do("stick 0 1", "wait 1");
        // Distance covered along z since the start at z = -100.
        float walked = Gc.player.transform.position.z + 100;
        Assert.Contains("kPlayerWalking", Screen());
        Do("hold RunButton", "wait 1");
        float ran = Gc.player.transform.position.z + 100 - walked;
        Assert.Contains("kPlayerRunning", Screen());
        // Running must cover about twice the walking distance in the same second; a ratio outside
        // 1.7–2.3 fails.
        Assert.InRange(ran / walked, 1.7f, 2.3f);
        Assert.True(Hud.staminaSlider.fillAmount < 1f);
        Do("release RunButton", "stick 1 0", "wait 1", "stick 0 0");
        // A yaw between 30 and 60 after one second of pushing toward +x shows the turn is gradual
        // and has not yet reached 90.
        Assert.InRange(Gc.player.transform.eulerAngles.y, 30f, 60f);
        Vector3 at = Gc.player.transform.position;
        Do("wait 1");
        // With the stick centred, the position must not drift at all, not even slightly.
        Assert.Equal(at, Gc.player.transform.position);
        Assert.Contains("kPlayerIdle", Screen());
    }

    [Fact]
    public void AttackKillsOnce_PaysRewardOnce_EnemyHitsBack_CorpseIsEaten_AndReplaced()
    {
        Boot();
        StartSolo();
        Enemy enemy = LoneEnemy();
        int reward = enemy.rewardValue;
        // Standing still lets the enemy strike first, so health is below its start before any
        // attack.
        Do("wait 1.5");
        Assert.True(Health() < 100f);
        string shown = Do(Enumerable.Repeat("click AttackButton", 6).ToArray());
        Assert.Equal(Constants.EnemyState.kEnemyDead, enemy.State);
        Assert.Contains("PointsCollected: Points: " + reward, shown);
        Assert.Contains("Currency: " + reward + "/1000", Screen());
        // A second lethal hit on a dead enemy returns false, and the total still equals one
        // reward, so the kill paid out once.
        Assert.False(enemy.ApplyDamage(100, -1));
        Assert.Equal(reward, Controller.GetTotalCurrency());
        Assert.Contains("EatButton", Screen());
        Do("hold EatButton", "wait 2.2", "release EatButton");
        // Unity's overloaded == reports a destroyed object as null, so this confirms eating
        // removed the corpse.
        Assert.True(enemy == null);
        Assert.Contains("PointsCollected: Points: " + reward, Screen());
        Assert.Equal(4, EngineHost.FindAll<Enemy>(false).Count(e => e.isGenerated));
        Do("wait 10");
        // The roaming count drops to 4 after eating and is back to 5 within ten seconds.
        Assert.Equal(5, EngineHost.FindAll<Enemy>(false).Count(e => e.isGenerated));
    }

    [Fact]
    public void KillReward_CrossingTheNextLevel_RaisesLevelWithLevelUp()
    {
        Boot();
        // Seeds the lifetime total so that one kill reward carries it over the next level.
        PlayerPrefs.SetInt("totalAdventurePoints", 990);
        StartSolo();
        Enemy enemy = LoneEnemy();
        string shown = Do(Enumerable.Repeat("click AttackButton", 4).ToArray());
        Assert.Equal(Constants.EnemyState.kEnemyDead, enemy.State);
        Assert.Contains("Message: Level Up", shown);
        Assert.Contains("HudLevel: 2", Screen());
        Assert.Contains("Points: " + enemy.rewardValue, Screen());
        // The reward is added on top of the seeded 990.
        Assert.Equal(990 + enemy.rewardValue, Controller.GetTotalCurrency());
    }

    [Fact]
    public void ShopSpells_ShowInGame_HealAndInvincibility_SpendTheirCharge()
    {
        Boot();
        PlayerPrefs.SetInt("adventurePoints", 2000);
        Do("toggle MagicToggle", "click BuyInvincibilityButton", "click BuyHealthButton", "toggle MainToggle");
        // Buying both spells from 2000 points leaves 0, so the two prices sum to exactly 2000.
        Assert.Equal(0, Controller.GetCurrency());
        StartSolo();
        Assert.Contains("InvincibilityButton", Screen());
        Gc.uiController.ReduceHealth(60);
        Do("click HealthButton");
        // The 90 fixes the combined result of the 60-point reduction and one heal.
        Assert.Equal(90f, Health());
        Enemy enemy = LoneEnemy();
        Do("click InvincibilityButton", "wait 3");
        Assert.True(Gc.player.isInvincible);
        Assert.Equal(90f, Health());
        // The enemy keeps attacking during invincibility, yet health stays at 90.
        Assert.Equal(Constants.EnemyState.kEnemyAttacking, enemy.State);
        string screen = Screen();
        Assert.DoesNotContain("HealthButton", screen);
        Assert.DoesNotContain("InvincibilityButton", screen);
        Assert.Equal(0, Count(MagicType.kHealth) + Count(MagicType.kInvincibility));
        // 3 s plus 3.5 s after casting, invincibility has run out.
        Do("wait 3.5");
        Assert.False(Gc.player.isInvincible);
    }

    [Theory]
    [InlineData(MagicType.kIceBall)]
    [InlineData(MagicType.kFireball)]
    [InlineData(MagicType.kLightening)]
    [InlineData(MagicType.kPoison)]
    [InlineData(MagicType.kPlasma)]
    [InlineData(MagicType.kSuper)]
    public void DamageSpell_EachPressSpendsOneChargeAndHits_ButtonHidesAtZero(MagicType type)
    {
        Boot();
        // The save key is the prefix plus the enum name, giving two charges of the spell.
        PlayerPrefs.SetInt("purchasedMagicSpell" + type, 2);
        StartSolo();
        // Substring(1) drops the leading k, so kIceBall becomes IceBallButton.
        string button = type.ToString().Substring(1) + "Button";
        Enemy enemy = LoneEnemy();
        // 1000 health ensures two hits cannot kill; each hit takes 20, so 1000 → 980 → 960.
        enemy.health = 1000;
        Do("click " + button, "wait 1");
        Assert.Equal(1, Count(type));
        Assert.Equal(980, enemy.health);
        Assert.Contains(button, Screen());
        Do("click " + button, "wait 1");
        Assert.Equal(0, Count(type));
        Assert.Equal(960, enemy.health);
        Assert.DoesNotContain(button, Screen());
        // Clicking a hidden button returns this error text instead of acting.
        Assert.Equal("no active Button named " + button, Do("click " + button));
    }

    [Fact]
    public void EatAndDrinkRefill_FoodIsPickedUpAndDropped()
    {
        Boot();
        StartSolo();
        MoveTo(-40, 20);
        Do("wait 0.3");
        // Standing at (-40,20) for 0.3 s shows thirst at 0.8 and offers DrinkButton.
        Assert.Contains("Thirst: 0.8", Screen());
        Do("hold DrinkButton", "wait 1.2", "release DrinkButton");
        Assert.Contains("Thirst: 1", Screen());
        MoveTo(-60, -100);
        Do("wait 0.3");
        Assert.DoesNotContain("DrinkButton", Screen());
        MoveTo(-4, 6);
        string screen = Do("wait 0.3") + Screen();
        Assert.Contains("PickUpButton", screen);
        Assert.Contains("EatButton", screen);
        GameObject food = GameObject.Find("Food1");
        Do("click PickUpButton");
        Assert.Contains("DropButton", Screen());
        Assert.DoesNotContain("EatButton", Screen());
        MoveTo(-60, -100);
        Do("wait 0.3");
        // Carried food follows the player at (0,1,1.5) from the player's spot (-60,0,-100).
        Assert.Equal(new Vector3(-60, 1, -98.5f), food.transform.position);
        Do("click DropButton");
        // Dropping puts it on the ground 2 units ahead, at z -98.
        Assert.Equal(new Vector3(-60, 0, -98), food.transform.position);
        Assert.Contains("PickUpButton", Screen());
        Assert.Contains("Hunger: 0.7", Screen());
        Do("hold EatButton", "wait 2.2", "release EatButton");
        Assert.Contains("Hunger: 1", Screen());
        // The eaten food object is destroyed, so the Unity null check holds.
        Assert.True(food == null);
        Assert.DoesNotContain("EatButton", Screen());
    }

    [Fact]
    public void BookGemBonfire_ShowTheirMessages_AndSaveTheUnlock()
    {
        Boot();
        // Save and a second Boot make the fresh session load the seeded total from storage.
        PlayerPrefs.SetInt("totalAdventurePoints", 3000);
        PlayerPrefs.Save();
        Boot();
        StartSolo();
        MoveTo(10, 0);
        string shown = Do("wait 0.1");
        Assert.Contains("Message: Black Book Collected!", shown);
        Assert.Contains("PointsCollected: Points: 2000", shown);
        Assert.True(Controller.IsBookUnlocked(BookType.kBlack));
        // The book's 2000 points are added to the seeded 3000, giving 5000.
        Assert.Equal(5000, Controller.GetTotalCurrency());
        MoveTo(-25, -25);
        Assert.Contains("Message: Territory Claimed!", Do("wait 0.1"));
        Do("wait 2");
        // The spawn-point unlock is written only after the 2 s wait following the claim message.
        Assert.Equal(1, PlayerPrefs.GetInt("spawnPointUnlocked3"));
        GemPlacer placer = EngineHost.FindAll<GemPlacer>(false)[0];
        // The gem check runs before each kill, so the gem stays hidden until the last guard dies.
        // Each guard is met from 1.5 units on +z, with the player turned 180 to face it, and three
        // attacks kill it.
        foreach (Enemy guard in placer.enemies)
        {
            Assert.False(placer.gem.gameObject.activeSelf);
            Gc.player.transform.position = guard.transform.position + new Vector3(0, 0, 1.5f);
            Gc.player.transform.rotation = Quaternion.Euler(0, 180, 0);
            Do("click AttackButton", "click AttackButton", "click AttackButton");
        }
        Assert.True(placer.gem.gameObject.activeSelf);
        MoveTo(0, 30);
        Assert.Contains("Message: Red Gem Collected!", Do("wait 0.1"));
        Do("wait 2.5");
        Assert.True(Controller.IsGemUnlocked(GemType.kRed));
        // After the cut-scene wait the gem object is destroyed and its unlock saved.
        Assert.True(placer.gem == null);
    }

    [Fact]
    public void GuardedChest_ShowsOnlyWhenAllGuardsDie_PickupsStaySavedAfterRestart()
    {
        Boot();
        StartSolo();
        ChestPlacer placer = EngineHost.FindAll<ChestPlacer>(false)[0];
        Chest chest = placer.chest;
        // The currency total expected after restart, captured before the guards are killed.
        int total = 2000 + placer.enemies.Sum(e => e.rewardValue);
        Do("wait 0.5");
        // 1000 damage kills a guard in one call; one dead guard out of two must not reveal the
        // chest.
        placer.enemies[0].ApplyDamage(1000, -1);
        Do("wait 0.1");
        Assert.False(chest.gameObject.activeSelf);
        placer.enemies[1].ApplyDamage(1000, -1);
        Do("wait 0.1");
        Assert.True(chest.gameObject.activeSelf);
        MoveTo(0, -30);
        Assert.Contains("Message: Wood Chest Collected!", Do("wait 0.1"));
        MoveTo(10, 0);
        // Waiting 3 s lets the chest unlock be saved before the session is replaced.
        Do("wait 3");
        Assert.True(Controller.IsChestUnlocked(ChestType.kWood));

        // No PlayerPrefs are cleared here, so the second session must rebuild from what was saved.
        Boot();
        StartSolo();
        Assert.DoesNotContain(EngineHost.FindAll<Book>(false), b => b.type == BookType.kBlack);
        placer = EngineHost.FindAll<ChestPlacer>(false)[0];
        Assert.False(placer.chest.gameObject.activeSelf);
        Assert.All(placer.enemies, e => Assert.False(e.gameObject.activeSelf));
        Assert.Equal(total, Controller.GetTotalCurrency());
    }

    // Every book, gem and chest of the scene is reached and collected by play, then every magic is crafted.
    [Fact]
    public void WholeCollection_CollectedByPlay_GivesAllItemsHint_EnablesEveryCraft()
    {
        Boot();
        PlayerPrefs.SetInt("totalAdventurePoints", 500000); // the top level, so no level-up message replaces the hint
        PlayerPrefs.Save();
        Boot();
        StartSolo();
        // Killing every gem and chest guard first makes all gems and chests active and
        // collectable.
        foreach (Enemy guard in EngineHost.FindAll<GemPlacer>(false).SelectMany(p => p.enemies).Concat(EngineHost.FindAll<ChestPlacer>(false).SelectMany(p => p.enemies)))
        {
            guard.ApplyDamage(1000, -1);
        }
        // Gems and chests first: their unlock is saved when their 2 s cut-scene ends. The last book then finds all collected.
        Collect(EngineHost.FindAll<Gem>(false).Concat<Component>(EngineHost.FindAll<Chest>(false)));
        Do("wait 2.5");
        Assert.Contains("Message: All Items have been collected, now you can craft your magic", Collect(EngineHost.FindAll<Book>(false)));
        Assert.True(Controller.AreAllMagicItemsCollected());
        // The screen command returns the current screen after the menu opens.
        string screen = Do("click MenuButton", "toggle UpgradesToggle", "screen");
        Assert.Contains("CraftSuperButton", screen);
        // No craft button may be disabled once every item is collected.
        Assert.DoesNotContain("(disabled)", screen);
        foreach (MagicType t in System.Enum.GetValues(typeof(MagicType)))
        {
            Do("click Craft" + t.ToString().Substring(1) + "Button");
            Assert.True(Controller.IsMagicCrafted(t));
        }
    }

    // The player steps onto each item in turn; returns what the last step showed.
    string Collect(System.Collections.Generic.IEnumerable<Component> items)
    {
        string said = "";
        // ToList runs the query once before the player starts moving onto items.
        foreach (Component item in items.ToList())
        {
            MoveTo(item.transform.position.x, item.transform.position.z);
            // Only the last step's output is kept, so the caller's expected hint must appear on
            // the final item.
            said = Do("wait 0.1");
        }
        return said;
    }
}
