// The host's part: starts the scene, runs frames, feeds taps and drags as input, and prints what
// the screens, DataBase and the services report. "--new" forgets the saved game first.
using System;
using System.IO;
using UnityEngine;
using Cultivate;

public static class Program
{
    private static Scene scene;

    private static void PrintProgress(string title)
    {
        Console.WriteLine(title);
        for (int i = 0; i < Blackboard.Instance.GetRoomCount(); i++)
        {
            Room room = Blackboard.Instance.GetRoomByIndex(i);
            string state = DataBase.Instance.HasRoomCompleted(room.id) ? "completed"
                : DataBase.Instance.HasRoomUnlocked(room.id) ? "unlocked" : "locked";
            Console.WriteLine("  {0} {1}: {2}", room.id, room.descripe, state);
        }
        foreach (FurnitureModelHelper place in scene.places)
        {
            Console.WriteLine("  place {0}: placed piece {1}", Name(place), DataBase.Instance.GetPlacedFurniture(place.CategoryID));
        }
        Console.WriteLine("  coins {0}, keys {1}, level {2}", GameDataInfo.Instance.amountOfCoins, GameDataInfo.Instance.amountOfKeys, DataBase.Instance.Level);
    }

    private static string Name(FurnitureModelHelper place)
    {
        return Lbls.Instance.getDisplayByName(Blackboard.Instance.GetFurnitureCategory(place.CategoryID).name)
            + " (" + place.CategoryID + ")";
    }

    public static void Main(string[] args)
    {
        Console.WriteLine("Saved game kept in " + PlayerPrefs.FilePath);
        if (Array.IndexOf(args, "--new") >= 0 && File.Exists(PlayerPrefs.FilePath))
        {
            File.Delete(PlayerPrefs.FilePath);
        }
        bool hadSave = PlayerPrefs.GetString("DataBase") != "";
        scene = Scene.Build();
        PrintProgress(hadSave ? "Saved game loaded:" : "New game:");

        Scene.Frames(1);
        Console.WriteLine("Title screen shown: screens [{0}], icon ad showing {1}, free videos today {2}",
            scene.ActiveScreens(), AdStrategy.Instance.iconAdShowing, GameDataInfo.Instance.DayFreeVideoGetCoinAmount);
        Scene.Frames(20);
        Console.WriteLine("After 0.5 s: screens [{0}]", scene.ActiveScreens());
        scene.cover.OnClick();
        Console.WriteLine("Title screen tapped: went to [{0}]", scene.ActiveScreens());
        if (Dialogue.DialogueDatas.Instance.lines != null)
        {
            Console.WriteLine("  Story: " + string.Join(" / ", Dialogue.DialogueDatas.Instance.lines));
        }

        scene.room.OnEnter();
        scene.room.ResetAllPlacedFurnitureModel();
        Scene.Frames(1);
        Console.WriteLine("Room {0} entered: camera renders {1}, door open {2}, character {3}",
            scene.room.RoomID, scene.roomCamera.Camera.enabled, scene.door.transform.Find("Open").gameObject.activeSelf,
            (Characters.CharacterType)GameDataInfo.Instance.currentCharacter);

        Vector2 start = new Vector2(960f, 300f);
        Scene.Touch(TouchPhase.Began, start);
        for (int i = 0; i < 8; i++)
        {
            Scene.Touch(TouchPhase.Moved, start, -150f);
        }
        Console.WriteLine("Camera dragged to {0}", scene.roomCamera.transform.position);
        Scene.Touch(TouchPhase.Ended, start);
        Scene.Frames(90);
        Console.WriteLine("Camera released; momentum and spring left it at rest at {0}", scene.roomCamera.transform.position);

        bool bought = true;
        while (bought)
        {
            bought = false;
            foreach (FurnitureModelHelper place in scene.places)
            {
                int state;
                if (!DataBase.Instance.HasFurnitureCatecogyUP(place.CategoryID, out state) || state != 1)
                {
                    continue;
                }
                scene.Tap(place.transform.position);
                bought = true;
                Console.WriteLine("Tapped {0}: placed piece {1}; coins {2}, keys {3} left",
                    Name(place), DataBase.Instance.GetPlacedFurniture(place.CategoryID),
                    GameDataInfo.Instance.amountOfCoins, GameDataInfo.Instance.amountOfKeys);
            }
        }
        if (!scene.completedPopup.gameObject.activeSelf)
        {
            Console.WriteLine("Nothing left to build in this room.");
        }
        else
        {
            PlayCompletedPopup();
        }

        scene.curve.OnDrawGizmos();
        Console.WriteLine("Curve gizmo: {0} lines from {1} to {2}", Gizmos.lines.Count, Gizmos.lines[0].from, Gizmos.lines[Gizmos.lines.Count - 1].to);
        Console.WriteLine("Analytics events: " + string.Join(", ", IvyCloud.Instance.events));
        PrintProgress("Progress saved:");
    }

    private static void PlayCompletedPopup()
    {
        Console.WriteLine("Room completed: screens [{0}], ad requested {1}", scene.ActiveScreens(), JniSdk.adRequests.Count > 0);
        scene.completedPopup.Then();
        AudioSource audio = SoundManager.Instance.GetComponent<AudioSource>();
        int heard = audio.played.Count;
        for (int frame = 0; frame < 1000 && !scene.Screen("BuildSharePopup").gameObject.activeSelf; frame++)
        {
            Scene.Frames(1);
            if (audio.played.Count > heard)
            {
                heard = audio.played.Count;
                FurnitureModelHelper place = scene.places[heard - 2];
                Console.WriteLine("  Tour: camera at {0}, {1} shows piece {2}", scene.roomCamera.transform.position,
                    Name(place), DataBase.Instance.GetPlacedFurniture(place.CategoryID));
            }
        }
        Console.WriteLine("Photo taken at {0}; screens [{1}]", CameraShot.Instance.photos[0], scene.ActiveScreens());
        Scene.Frames(5);
        UIScreenController.Instance.ClosePopup(null);
        Console.WriteLine("Share popup closed by a tap");
        for (int frame = 0; frame < 1000 && scene.completedPopup.gameObject.activeSelf; frame++)
        {
            Scene.Frames(1);
        }
        Console.WriteLine("Camera walked to the door at {0}; door open {1}; screens [{2}]", scene.roomCamera.transform.position,
            scene.door.transform.Find("Open").gameObject.activeSelf, scene.ActiveScreens());
        Console.WriteLine("Next room {0} unlocked: {1}", DataBase.Instance.NextRoomID, DataBase.Instance.HasRoomUnlocked(DataBase.Instance.NextRoomID));
    }
}
