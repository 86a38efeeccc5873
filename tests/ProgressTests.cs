/*
 * Drives the progress store reached through DataBase.Instance through new games, save and load
 * round trips, repairs of older save strings, unlocking of categories and rooms, the level
 * formula, and reward checks. After each step the tests assert on its public queries. Most tests
 * begin with InitNew so that progress from earlier steps does not carry in. Restart followed by a
 * fresh Game component plays the next launch, which reads back what was kept. Saves are
 * '?'-separated strings, and the tests edit some of their fields by position.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Cultivate;

public class ProgressTests : GameTest
{
    /// <summary>
    /// The getter reads the singleton again on every access, so after Restart the tests reach the
    /// new instance rather than the one held before.
    /// </summary>
    private DataBase db
    {
        get { return DataBase.Instance; }
    }

    /// <summary>
    /// Keeps the out value of HasFurnitureCatecogyUP and discards its bool. In these tests 1 marks
    /// an unlocked category and -1 a locked one.
    /// </summary>
    private int State(int category)
    {
        int value;
        db.HasFurnitureCatecogyUP(category, out value);
        return value;
    }

    [Fact]
    public void NewGameUnlocksTheFirstRoomItsFirstCategoriesAndItsCharacter()
    {
        db.InitNew();
        Assert.Equal(10001, db.CurrentRoomID);
        Assert.True(db.HasRoomUnlocked(10001));
        Assert.False(db.HasRoomUnlocked(20001));
        // Only the first living-room category starts unlocked. Its sibling 1002 and the next
        // room's first category 2001 stay locked.
        Assert.Equal(1, State(1001));
        Assert.Equal(-1, State(1002));
        Assert.Equal(-1, State(2001));
        Assert.True(GameDataInfo.Instance.IsCharacterTypeUnlock(Characters.CharacterType.Puppy));
        Assert.False(GameDataInfo.Instance.IsCharacterTypeUnlock(Characters.CharacterType.Kitty));
    }

    [Fact]
    public void SaveThenLoadGivesBackTheSameProgress()
    {
        db.InitNew();
        db.UnlockFurniture(100102);
        db.PlacedFurniture(1001, 100102);
        db.PurchaseFunitureCategory(1002);
        db.SetFurnitureFreeViewID(1003, 100302);
        // Only the room-and-level field is expected to change on the way back. Every other field
        // must round-trip exactly as saved.
        string saved = db.Save();
        // After Restart the singletons are new, so the Load below works on a fresh DataBase.
        Restart();
        DataBase.Instance.Load(saved);
        // The level is worked out again on load: 1 + 0.7 * 2 categories + 0.3 * 1 piece.
        Assert.Equal(saved.Replace("?10001?1?", "?10001?2.7?"), DataBase.Instance.Save());
        Assert.Equal(100102, DataBase.Instance.GetPlacedFurniture(1001));
        Assert.Equal(100302, DataBase.Instance.GetFurnitureFreeViewID(1003));
    }

    [Fact]
    public void GameDataInfoKeepsBothThroughPlayerPrefsForTheNextStart()
    {
        db.InitNew();
        db.PlacedFurniture(1001, 100101);
        GameDataInfo.Instance.amountOfCoins = 123;
        GameDataInfo.Instance.ImmediatelySave();
        Restart();
        // Adding Game is the start-up step that reads both stores back. 1002 reads as unlocked
        // because placing 1001 unlocks its children, as the placing test shows.
        new GameObject("Game").AddComponent<Game>();
        Assert.Equal(123, GameDataInfo.Instance.amountOfCoins);
        Assert.Equal(100101, DataBase.Instance.GetPlacedFurniture(1001));
        Assert.Equal(1, State(1002));
    }

    [Fact]
    public void LoadRepairsOldAndBrokenSaves()
    {
        db.InitNew();
        db.CurrentRoomID = 10001;
        BuildRoom(10001);
        // Fields are edited by index. Field 0 holds the room list and field 3 the living-room
        // category states.
        string[] fields = db.Save().Split('?');

        // A save from when there was one room, completed, or from when the next one was locked:
        // the next room is unlocked with its first categories.
        foreach (string rooms in new[] { "2", "2,0,0,0,0" })
        {
            fields[0] = rooms;
            // All four living-room categories get state 3, so the load sees a completed living
            // room under both forms of field 0.
            fields[3] = "1001:3,1002:3,1003:3,1004:3";
            // The edited string goes under the key the next start reads, so the repair runs
            // through the normal Game start-up.
            PlayerPrefsDict.SetString("DataBase", string.Join("?", fields));
            Restart();
            new GameObject("Game").AddComponent<Game>();
            Assert.True(db.HasRoomCompleted(10001));
            Assert.Equal(100101, db.GetPlacedFurniture(1001));
            Assert.True(db.HasRoomUnlocked(20001));
            Assert.False(db.HasRoomUnlocked(30001));
            Assert.Equal(1, State(2001));
        }

        // A save without the free-view field: living-room categories get a locked piece.
        db.InitNew();
        db.UnlockFurniture(100101);
        // Joining fields 0 to 5 only drops the free-view field and everything after it.
        db.Load(string.Join("?", db.Save().Split('?'), 0, 6));
        // With 100101 unlocked, the living room's first category shows the next piece, 100102. A
        // category in another room gets -1.
        Assert.Equal(100102, db.GetFurnitureFreeViewID(1001));
        Assert.Equal(-1, db.GetFurnitureFreeViewID(2001));

        // A broken save starts a new game.
        db.PlacedFurniture(1001, 100101);
        // "1,x?" cannot be read, so the store is back at a new game: the placement is gone and
        // 1001 is unlocked again.
        db.Load("1,x?");
        Assert.Equal(-1, db.GetPlacedFurniture(1001));
        Assert.Equal(1, State(1001));
    }

    [Fact]
    public void PlacingUnlocksNextCategoriesOnceAllTheirParentsArePlaced()
    {
        db.InitNew();
        db.PlacedFurniture(1001, 100101);
        Assert.True(db.HasFurnitureCatecogyPlaced(1001));
        Assert.Equal(1, State(1002));
        Assert.Equal(1, State(1003));
        // 1004 has two parents. With only 1002 placed it stays locked, and it opens once 1003 is
        // placed as well.
        db.PlacedFurniture(1002, 100201);
        Assert.Equal(-1, State(1004));
        db.PlacedFurniture(1003, 100301);
        Assert.Equal(1, State(1004));
        // With 1001 to 1003 placed, 1004 is the only unlocked category still unplaced, and it is
        // the one listed.
        Assert.Equal(new List<int> { 1004 }, db.GetUPFurnitureCategory());
    }

    [Fact]
    public void ABuiltRoomCompletesAndUnlocksTheNextRoomNotLocked()
    {
        db.InitNew();
        db.PlacedFurniture(1001, 100101);
        // A check after a single placement must not mark the room complete.
        db.CheckHasRoomAllFurnitureCategoryUnlock();
        Assert.False(db.HasRoomCompleted(10001));
        BuildRoom(10001);
        Assert.True(db.HasRoomCompleted(10001));
        Assert.True(db.HasRoomUnlocked(20001));
        Assert.Equal(1, State(2001));
        Assert.Equal(20001, db.NextRoomID);
        // The door reports a connection while the next room is unlocked.
        Door door = new GameObject("Door").AddComponent<Door>();
        Assert.True(door.IsConnected());

        // The study room after the bathroom is flagged isLocked: nothing unlocks, and no door leads on.
        foreach (int room in new[] { 20001, 30001, 40001 })
        {
            // The current room is set before each BuildRoom, as in the save-repair test.
            db.CurrentRoomID = room;
            BuildRoom(room);
        }
        Assert.True(db.HasRoomCompleted(40001));
        Assert.False(db.HasRoomUnlocked(50001));
        Assert.False(door.IsConnected());
    }

    [Fact]
    public void LevelCountsCategoriesAndPiecesAndLoadLevelReadsTheSave()
    {
        db.InitNew();
        db.UnlockFurniture(100101);
        db.PlacedFurniture(1001, 100101);
        db.PurchaseFunitureCategory(1002);
        db.UnlockFurniture(100201);
        db.UnlockFurniture(100202);
        // Traced: 1 + 0.7 × 2 categories (1001, 1002) + 0.3 × 3 pieces (100101, 100201, 100202) =
        // 3.3.
        Assert.Equal(3.3f, db.CheckLevel(), 3);
        db.UpgradeLevel();
        db.UpgradeLevel();
        // The stored level is the integer 3 after two upgrades from 1, not the computed 3.3.
        Assert.Equal(3, db.Level);
        Assert.Equal(3, db.LoadLevel(db.Save()));
        // Both strings expect level 1, even though their last field says 7 and 2.5.
        Assert.Equal(1, db.LoadLevel("1?a:1?b:1??10001?7"));
        Assert.Equal(1, db.LoadLevel("1?a:1?b:1?1001:3?10001?2.5"));
        db.Load(db.Save());
        Assert.Equal(3, db.Level);
        // Upgrading by 1.5 takes the level from 3 to 4.
        db.UpgradeLevel(1.5f);
        Assert.Equal(4, db.Level);
    }

    [Fact]
    public void CheckPaysBackUnlockedCharactersAndCollectsTheRest()
    {
        db.InitNew();
        // Rooms are unlocked here by index. The first Check pays nothing but unlocks Kitty, and
        // the second pays 500 coins and 20 keys.
        db.UnlockRoom(1);
        db.UnlockRoom(3);
        int coins, keys;
        db.Check(out coins, out keys);
        Assert.Equal(0, coins + keys);
        Assert.True(GameDataInfo.Instance.IsCharacterTypeUnlock(Characters.CharacterType.Kitty));
        db.Check(out coins, out keys);
        Assert.Equal(500, coins);
        Assert.Equal(20, keys);

        // Two payments of int.MaxValue must still leave Panda unlocked. The running total must not
        // wrap to a negative sum.
        GameDataInfo.Instance.CollectCharacterPrice(Characters.CharacterType.Panda, int.MaxValue);
        GameDataInfo.Instance.CollectCharacterPrice(Characters.CharacterType.Panda, int.MaxValue);
        Assert.True(GameDataInfo.Instance.IsCharacterTypeUnlock(Characters.CharacterType.Panda));
    }

    [Fact]
    public void FreeViewUnlockedCountAndTaskProgress()
    {
        db.InitNew();
        // Category 99 has no free view, so the setter leaves it reading -1.
        db.SetFurnitureFreeViewID(99, 1);
        Assert.Equal(-1, db.GetFurnitureFreeViewID(99));

        db.UnlockFurniture(100101);
        db.UnlockFurniture(100401);
        db.UnlockFurniture(123);
        // 123 belongs to no room, so the living room counts two pieces, and room 50001 counts
        // none.
        Assert.Equal(2, db.RoomFurnitureUnlockedNumber(10001));
        Assert.Equal(0, db.RoomFurnitureUnlockedNumber(50001));

        TaskTarget[] targets = { TaskTarget.BuildLivingAllFurniture, TaskTarget.BuildBedAllFurniture, TaskTarget.BuildDiningAllFurniture,
            TaskTarget.BuildBathAllFurniture, TaskTarget.BuildStudyAllFurniture };
        for (int i = 0; i < targets.Length; i++)
        {
            // Each pass sets the i-th room from Blackboard as current and unlocks the same piece.
            // The living-room target expects 3 after the two earlier unlocks, and every other
            // target expects 1.
            db.CurrentRoomID = Blackboard.Instance.GetRoomKey(i);
            db.UnlockFurniture(200101);
            Assert.Equal(i == 0 ? 3 : 1, TasksManager.Instance.progress[targets[i]]);
        }
    }
}
