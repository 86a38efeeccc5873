using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Cultivate;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new process would: every singleton and engine object forgotten, and a
/// temporary PlayerPrefs file.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsPath = Path.GetTempFileName();

    protected GameTest()
    {
        File.Delete(prefsPath);
        Restart();
    }

    /// <summary>Forgets everything but the PlayerPrefs file, as a second start of the game would.</summary>
    protected void Restart()
    {
        foreach (Assembly assembly in new[] { typeof(DataBase).Assembly, typeof(Engine).Assembly })
        {
            foreach (Type type in assembly.GetTypes())
            {
                FieldInfo field = type.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
                if (field != null)
                {
                    field.SetValue(null, null);
                }
            }
        }
        CompensatePopup.coins = CompensatePopup.keys = 0;
        UISharePopup.roomComplete = false;
        CharacterInBuild.onSpeak = null;
        CharacterInBuild.onHide = null;
        JniSdk.adRequests.Clear();
        Engine.Reset();
        PlayerPrefs.FilePath = prefsPath;
    }

    /// <summary>Places every category of the room in order, as the player would build it.</summary>
    protected static void BuildRoom(int roomId)
    {
        bool placed = true;
        while (placed)
        {
            placed = false;
            foreach (int id in Blackboard.Instance.FurnitureCategoryList)
            {
                int state;
                if (Blackboard.Instance.GetFurnitureCategory(id).dynamic.BelongToRoom == roomId
                    && DataBase.Instance.HasFurnitureCatecogyUP(id, out state))
                {
                    DataBase.Instance.PlacedFurniture(id, Blackboard.Instance.GetFurnitureList(id)[0]);
                    placed = true;
                }
            }
        }
        DataBase.Instance.CheckHasRoomAllFurnitureCategoryUnlock();
    }

    public void Dispose()
    {
        File.Delete(prefsPath);
    }
}
