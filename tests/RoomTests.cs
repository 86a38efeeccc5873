/*
 * Exercises the build-room scene: entering and leaving, drag panning with momentum and a clamp,
 * tapping models to buy furniture, the character's speech and hiding, the completion popup
 * sequence, and gizmo drawing of curves. Each test builds a Scene and runs one frame first. Time
 * moves only through Scene.Frames and input only through Scene.Touch and Tap, so positions and
 * counts can be asserted exactly. Model picks a furniture model from under a place by index.
 */
using System;
using UnityEngine;
using Xunit;
using Cultivate;

public class RoomTests : GameTest
{
    private readonly Scene scene;

    public RoomTests()
    {
        scene = Scene.Build();
        Scene.Frames(1);
    }

    private GameObject Model(int index, int piece = 0)
    {
        // Child 0 of a place is skipped, so piece 0 is child 1 and Model(3, 1) is child 2 of the
        // fourth place.
        return scene.places[index].transform.GetChild(piece + 1).gameObject;
    }

    private Vector2 Center
    {
        // A fixed screen point where the drag gestures start.
        get { return new Vector2(960f, 300f); }
    }

    [Fact]
    public void EnteringShowsTheRoomAndExitingHidesIt()
    {
        scene.room.OnEnter();
        Assert.True(scene.roomCamera.Camera.enabled);
        // Before anything is placed, the first model uses the "Normal" material and the door is
        // closed.
        Assert.Equal("Normal", Model(0).GetComponent<MeshRenderer>().material.name);
        Assert.False(scene.door.transform.Find("Open").gameObject.activeSelf);
        Assert.True(scene.character.enabled);
        Assert.True(scene.character.transform.Find("Puppy").gameObject.activeSelf);

        bool hidden = false;
        // onHide is a static hook, set before OnExit so that the hide can be seen.
        CharacterInBuild.onHide = () => hidden = true;
        scene.room.OnExit();
        Assert.False(scene.roomCamera.Camera.enabled);
        Assert.False(scene.character.transform.Find("Puppy").gameObject.activeSelf);
        Assert.False(scene.character.enabled);
        Assert.True(hidden);

        // Once the living room is built, entering again opens the door and shows the selected
        // character, Kitty.
        BuildRoom(10001);
        GameDataInfo.Instance.currentCharacter = (int)Characters.CharacterType.Kitty;
        scene.room.OnEnter();
        Assert.True(scene.door.transform.Find("Open").gameObject.activeSelf);
        Assert.True(scene.character.transform.Find("Kitty").gameObject.activeSelf);
    }

    [Fact]
    public void DragPansWithinTheClampWithMomentumAndSpringsBack()
    {
        scene.room.OnEnter();
        Scene.Touch(TouchPhase.Began, Center);
        // A 96 px drag moves the camera 0.2 units, which is 480 px per unit.
        Scene.Touch(TouchPhase.Moved, Center, -96f);
        float released = scene.roomCamera.transform.position.x;
        Assert.Equal(0.2f, released, 3);
        Scene.Touch(TouchPhase.Ended, Center);
        Scene.Frames(60);
        // Momentum carries on past the release, less than the 0.67 share of the step it gathered.
        Assert.InRange(scene.roomCamera.transform.position.x, 0.22f, 0.2f * 1.67f);

        // The other way too.
        released = scene.roomCamera.transform.position.x - 0.2f;
        Scene.Touch(TouchPhase.Began, Center);
        Scene.Touch(TouchPhase.Moved, Center, 96f);
        Scene.Touch(TouchPhase.Ended, Center);
        Scene.Frames(60);
        // released is where the drag alone would leave the camera. Momentum has to carry it at
        // least 0.02 further, and at most 0.2 × 0.67.
        Assert.InRange(scene.roomCamera.transform.position.x, released - 0.2f * 0.67f, released - 0.02f);

        Scene.Touch(TouchPhase.Began, Center);
        // Ten 300 px moves would travel 3000 / 480 = 6.25 units, but the camera stops at the
        // clamp, 2.
        for (int i = 0; i < 10; i++)
        {
            Scene.Touch(TouchPhase.Moved, Center, -300f);
        }
        Assert.Equal(2f, scene.roomCamera.transform.position.x, 3);
        Scene.Touch(TouchPhase.Ended, Center);
        Scene.Frames(60);
        // After release it springs back to 1.5.
        Assert.Equal(1.5f, scene.roomCamera.transform.position.x, 2);
    }

    [Fact]
    public void TapsBuyFurnitureUntilTheRoomIsDone()
    {
        scene.room.OnEnter();
        // 50 coins do not pay for category 1001, so the shortage popup opens and nothing is
        // placed.
        GameDataInfo.Instance.amountOfCoins = 50;
        scene.Tap(Model(0).transform.position);
        Assert.True(scene.Screen("BuildNotEnoughPopup").gameObject.activeSelf);
        Assert.Equal(-1, DataBase.Instance.GetPlacedFurniture(1001));

        GameDataInfo.Instance.amountOfCoins = 1000;
        // Taps are ignored while the decorate UI is animating, even with enough coins.
        UIDecorateSystem.Instance.isAnimating = true;
        scene.Tap(Model(0).transform.position);
        Assert.Equal(-1, DataBase.Instance.GetPlacedFurniture(1001));
        UIDecorateSystem.Instance.isAnimating = false;

        // A touch that moves more than 10 px is a drag, not a tap.
        Scene.Touch(TouchPhase.Began, scene.roomCamera.Camera.WorldToScreenPoint(Model(0).transform.position));
        Scene.Touch(TouchPhase.Moved, scene.roomCamera.Camera.WorldToScreenPoint(Model(0).transform.position), 11f);
        Scene.Touch(TouchPhase.Ended, scene.roomCamera.Camera.WorldToScreenPoint(Model(0).transform.position));
        Assert.Equal(-1, DataBase.Instance.GetPlacedFurniture(1001));
        Scene.Frames(60);

        // Tapping the four places in order buys each category. Coins go from 1000 to 400 and keys
        // end at 3.
        foreach (int i in new[] { 0, 1, 2, 3 })
        {
            scene.Tap(Model(i).transform.position);
        }
        Assert.Equal(100401, DataBase.Instance.GetPlacedFurniture(1004));
        Assert.Equal(400, GameDataInfo.Instance.amountOfCoins);
        Assert.Equal(3, GameDataInfo.Instance.amountOfKeys);
        // The last place shows its first piece and keeps its second hidden.
        Assert.True(Model(3).activeSelf);
        Assert.False(Model(3, 1).activeSelf);
        Assert.True(DataBase.Instance.HasRoomCompleted(10001));
        Assert.True(scene.completedPopup.gameObject.activeSelf);
        // Four builds in the living room bring its task counter to 4.
        Assert.Equal(4, TasksManager.Instance.progress[TaskTarget.BuildLivingAllFurniture]);
    }

    [Fact]
    public void TappingTheCharacterOpensItsScreenAndKeepsThePose()
    {
        scene.room.OnEnter();
        Scene.Touch(TouchPhase.Began, Center);
        Scene.Touch(TouchPhase.Moved, Center, -96f);
        Scene.Touch(TouchPhase.Ended, Center);
        Scene.Frames(60);
        // The camera pose after a fling is stored. Leaving and entering again after the character
        // screen must put the camera back at the same x.
        Vector3 pose = scene.roomCamera.transform.position;
        scene.Tap(scene.character.transform.position);
        Assert.True(scene.Screen("CharacterScreen").gameObject.activeSelf);
        Assert.True(Game.Instance.isModelToPanel);
        Assert.Contains("ui_click_screen_role", IvyCloud.Instance.events);
        scene.room.OnExit();
        scene.room.OnEnter();
        Assert.Equal(pose.x, scene.roomCamera.transform.position.x, 4);
    }

    [Fact]
    public void AutoMovesCallBackWhenTheyArrive()
    {
        scene.room.OnEnter();
        bool arrived = false;
        // A target 1 unit away is reached inside the call, so the callback has already run.
        scene.room.OnRoomCameraAutoMove(new Vector3(1f, 0f, 0f), () => arrived = true);
        Assert.True(arrived);

        arrived = false;
        // A target 5 units away is held to the pan range and takes frames. It has not arrived
        // after 5 frames, and after 45 it sits just under 2.
        scene.room.OnRoomCameraAutoMove(new Vector3(5f, 0f, 0f), () => arrived = true);
        Scene.Frames(5);
        Assert.False(arrived);
        Scene.Frames(40);
        Assert.True(arrived);
        Assert.InRange(scene.roomCamera.transform.position.x, 1.97f, 2f);

        arrived = false;
        // The callback given before OnExit never fires after re-entering. A second call made once
        // inside runs straight away.
        scene.roomCamera.SetToOrigin(() => arrived = true);
        scene.room.OnExit();
        scene.room.OnEnter();
        Scene.Frames(60);
        Assert.False(arrived);
        scene.roomCamera.SetToOrigin(() => arrived = true);
        Assert.True(arrived);

        // Without a callback the move still ends, and touches drag again.
        scene.room.OnRoomCameraAutoMove(new Vector3(-5f, 0f, 0f), null);
        Scene.Frames(45);
        float arrivedAt = scene.roomCamera.transform.position.x;
        Assert.True(arrivedAt < -1.9f);
        Scene.Touch(TouchPhase.Began, Center);
        Scene.Touch(TouchPhase.Moved, Center, -96f);
        // The new drag starts from where the move ended and adds 0.2 as before.
        Assert.Equal(arrivedAt + 0.2f, scene.roomCamera.transform.position.x, 2);
    }

    [Fact]
    public void TheCharacterThinksSpeaksAndWaitsForARestart()
    {
        scene.room.OnEnter();
        int speeches = 0;
        // The hook returns 30, how long the speech lasts in frames. The first speech comes at
        // frame 90, and the next one 30 + 90 frames later.
        CharacterInBuild.onSpeak = end =>
        {
            speeches++;
            return 30;
        };
        Scene.Frames(89);
        Assert.Equal(0, speeches);
        Scene.Frames(1);
        Assert.Equal(1, speeches);
        Scene.Frames(30 + 89);
        Assert.Equal(1, speeches);
        Scene.Frames(1);
        Assert.Equal(2, speeches);

        // Hiding for 1002 and then showing for 1003 brings the character back at once.
        scene.room.HideCharacter(1002);
        Assert.False(scene.character.enabled);
        scene.room.ShowCharacter(true, 1003);
        Assert.True(scene.character.enabled);

        scene.room.HideCharacter(1001);
        // With false, the character shows again straight away.
        scene.room.ShowCharacter(false, 1001);
        Assert.True(scene.character.enabled);

        scene.room.HideCharacter(1001);
        // With true and the same category, the Puppy model is on at once, but the character is
        // enabled only one frame later.
        scene.room.ShowCharacter(true, 1001);
        Assert.False(scene.character.enabled);
        Assert.True(scene.character.transform.Find("Puppy").gameObject.activeSelf);
        Scene.Frames(1);
        Assert.True(scene.character.enabled);
    }

    /// <summary>
    /// Plays the completion popup from start to end. Then starts its sequence, and the first loop
    /// waits for the share popup. Once that is closed, the second loop waits for the completion
    /// popup to go. Both loops stop after 1000 frames, so a stalled sequence fails the asserts
    /// rather than hanging.
    /// </summary>
    private void PlayCompletedPopup()
    {
        scene.room.OnEnter();
        BuildRoom(10001);
        UIScreenController.Instance.PushPopup("BuildCompletedPopup");
        scene.completedPopup.Then();
        for (int i = 0; i < 1000 && !scene.Screen("BuildSharePopup").gameObject.activeSelf; i++)
        {
            Scene.Frames(1);
        }
        Scene.Frames(3);
        UIScreenController.Instance.ClosePopup(null);
        for (int i = 0; i < 1000 && scene.completedPopup.gameObject.activeSelf; i++)
        {
            Scene.Frames(1);
        }
    }

    [Fact]
    public void TheCompletedPopupToursTheRoomTakesThePhotoAndOpensTheDoor()
    {
        UIScreenController.Instance.PushPopup("BuildCompletedPopup");
        // Pushing the popup requests an ad before anything else.
        Assert.Equal("videoreborn", JniSdk.adRequests[0][0]);
        Assert.True(scene.completedPopup.transform.Find("Particles").GetComponent<ParticleSystem>().isPlaying);
        Scene.Frames(3);
        Transform finish = scene.completedPopup.transform.Find("Finish");
        Assert.InRange(finish.localScale.x, 0.1f, 0.9f);
        Assert.Equal("build_completed", SoundManager.Instance.GetComponent<AudioSource>().played[0].name);
        UIScreenController.Instance.ClosePopup(null);

        PlayCompletedPopup();
        Assert.Equal(1 + 1 + 4, SoundManager.Instance.GetComponent<AudioSource>().played.Count);
        Assert.True(UISharePopup.roomComplete);
        Assert.Single(CameraShot.Instance.photos);
        Assert.True(Model(2).activeSelf);
        Assert.True(scene.door.transform.Find("Open").gameObject.activeSelf);
        // The tour leaves the camera at the right clamp, 2. The door opens because 20001 is
        // unlocked, so no map screen follows.
        Assert.Equal(2f, scene.roomCamera.transform.position.x, 3);
        Assert.False(scene.Screen("BuildMapsHome").gameObject.activeSelf);
        Assert.Contains(2, UIGuildNotify.Instance.shownOnce);
    }

    [Fact]
    public void WithoutAConnectedDoorTheMapScreenFollows()
    {
        // Flagging the next room as locked leaves the door unconnected, so the sequence ends on
        // the map screen.
        Blackboard.Instance.GetRoomByID(20001).isLocked = true;
        PlayCompletedPopup();
        Assert.True(scene.Screen("BuildMapsHome").gameObject.activeSelf);
        Assert.False(scene.door.transform.Find("Open").gameObject.activeSelf);
    }

    [Fact]
    public void CurvesAreDrawnThroughTheirPointsWithTheirTangents()
    {
        scene.curve.color = new Color(0f, 1f, 0f);
        scene.curve.OnDrawGizmos();
        // The curve is drawn as 20 segments from x 0 to x 8. Segment 10 begins exactly where
        // segment 9 ends, and every segment uses the curve's color.
        Assert.Equal(20, Gizmos.lines.Count);
        Assert.Equal(0f, Gizmos.lines[0].from.x);
        Assert.Equal(8f, Gizmos.lines[19].to.x, 4);
        Assert.Equal(Gizmos.lines[9].to.x, Gizmos.lines[10].from.x);
        Assert.True(Gizmos.lines[0].to.y > 0f);
        Assert.Equal(1f, Gizmos.lines[5].color.g);

        Gizmos.lines.Clear();
        scene.tangent.OnDrawGizmosSelected();
        // A selected tangent draws 22 lines, the first ending at the tangent's own position.
        Assert.Equal(22, Gizmos.lines.Count);
        Assert.Equal(scene.tangent.transform.position.x, Gizmos.lines[0].to.x);

        CurvePointTangent orphan = new GameObject("Orphan").AddComponent<CurvePointTangent>();
        orphan.transform.SetParent(scene.curve.transform);
        // A tangent parented straight to the curve throws when it is drawn.
        Assert.Throws<NullReferenceException>(() => orphan.OnDrawGizmosSelected());
    }
}
