/*
 * Scene component for one room that links its RoomCamera, character, door and furniture helpers.
 * It registers itself with ModelsManager when it wakes, and OnEnter and OnExit switch the camera
 * and character on and off. Its coroutines run camera moves one after another and wait on a flag
 * cleared by the camera's completion callback. The photograph methods hand CameraShot either the
 * room camera (vertical) or a separate cameraShot camera (horizontal).
 */
using System;
using System.Collections;
using UnityEngine;
using Cultivate.DataTable;

namespace Cultivate
{
    public class RoomModel : MonoBehaviour
    {
        [SerializeField]
        private int roomID;
        public int RoomID
        {
            get
            {
                return roomID;
            }
        }


        [SerializeField]
        private RoomCamera bindingCamera;
        public Camera Camera
        {
            get
            {
                return bindingCamera.Camera;
            }
        }
        public RoomCamera BindingCamera
        {
            get
            {
                return bindingCamera;
            }
        }
        [SerializeField]
        private Camera cameraShot;
        [SerializeField]
        private FurnitureModelHelper[] furnitureModelHelpers;
        public FurnitureModelHelper[] FurnitureModelHelpers
        {
            get
            {
                return furnitureModelHelpers;
            }
        }

        [SerializeField]
        private Door door;
        [SerializeField]
        private CharacterInBuild character;

        [SerializeField]
        private AudioClipInfo completeAudioClip;
        [SerializeField]
        private float afterMoving = 0.75f;
        [SerializeField]
        private float waitNext = 1.25f;
        [SerializeField]
        private float cameraToDoorMoveStrength = 9f;


        [SerializeField]
        private Material normalMaterial;

        public Material NormalMaterial
        {
            get
            {
                return normalMaterial;
            }
        }

        [SerializeField]
        private Material outlineMaterial;

        public Material OutlineMaterial
        {
            get
            {
                return outlineMaterial;
            }
        }

        public Transform CharacterUIPoint
        {
            get
            {
                return character.UIPoint;
            }
        }

        public Transform DoorPoint
        {
            get
            {
                return door == null ? null : door.UIPoint;
            }
        }


        /// <summary>
        /// Starts with the character component off; OnEnter is what brings the character into the
        /// room.
        /// </summary>
        private void Awake()
        {
            ModelsManager.Instance.Add(this);
            character.enabled = false;
        }


        public static bool DynamicLoad = false;

        public void OnEnter()
        {
            bindingCamera.enabled = true;

            for (int i = 0, max = furnitureModelHelpers.Length; i < max; i++)
            {
                furnitureModelHelpers[i].UnSelect();
            }

            if (door != null)
            {
                door.Init(roomID);
            }

            if (character != null)
            {
                character.OnEnterRoom();
            }
        }

        public void OnExit()
        {
            bindingCamera.enabled = false;
            if (character != null)
            {
                character.OnExitRoom();
            }
        }

        public void HideCharacter(int categoryID)
        {
            character.Hide(categoryID);
        }

        public void ShowCharacter(bool commit, int categoryID)
        {
            character.Show(commit, categoryID);
        }

        public void OnRoomCameraAutoMove(Vector3 position, System.Action callback)
        {
            bindingCamera.SetMovement(position, callback);
        }

        /// <summary>
        /// Resets every furniture helper and sends the camera back toward its origin, calling
        /// complete when it arrives. The character is hidden with category 0.
        /// </summary>
        public void SetAllToDefault(System.Action complete)
        {
            for (int i = 0, max = furnitureModelHelpers.Length; i < max; i++)
            {
                furnitureModelHelpers[i].SetToDefault();
            }
            bindingCamera.SetToOrigin(complete);

            character.Hide(0);
        }

        /// <summary>
        /// For each furniture helper: moves the camera to its UI point, waits afterMoving, resets
        /// the placed furniture, plays the completion sound and waits waitNext. At the end it
        /// returns the camera to the origin.
        /// </summary>
        public IEnumerator PassingThroughDecorateProcess()
        {
            bool moving = false;

            for (int i = 0, max = furnitureModelHelpers.Length; i < max; i++)
            {
                // The flag is set before SetMovement because the callback can run inside that call
                // when the target is already close. The loop then does not wait.
                moving = true;
                bindingCamera.SetMovement(furnitureModelHelpers[i].UIPoint.position, () =>
                    {
                        moving = false;
                    });
                while (moving)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(afterMoving);

                furnitureModelHelpers[i].ResetPlacedFurnitureModel(false, true);
                SoundManager.Instance.PlayAudioClip(completeAudioClip);

                yield return new WaitForSeconds(waitNext);
            }

            moving = true;
            bindingCamera.SetToOrigin(() =>
                        {
                            moving = false;
                        });
            while (moving)
            {
                yield return null;
            }
        }

        public void ResetAllPlacedFurnitureModel()
        {
            for (int i = 0, max = furnitureModelHelpers.Length; i < max; i++)
            {
                furnitureModelHelpers[i].ResetPlacedFurnitureModel(false, true);
            }
        }

        /// <summary>
        /// Without a connected door it goes to the build map screen. Otherwise it shows the
        /// character, moves the camera to the door with the stronger spring, pauses and opens the
        /// door.
        /// </summary>
        public IEnumerator AfterTakePhoto()
        {
            if (door == null || !door.IsConnected())
            {
                UIScreenController.Instance.PushScreen("BuildMapsHome");
                yield break;
            }
            character.Show(false, 0);
            bool moving = true;

            bindingCamera.SetMovement(door.UIPoint.position, cameraToDoorMoveStrength, () =>
                    {
                        moving = false;
                    });
            while (moving)
            {
                yield return null;
            }
            yield return new WaitForSeconds(waitNext);
            door.Open();
        }

        private IEnumerator TakePhotographOnComplete()
        {
            bindingCamera.enabled = false;

            CameraShot.Instance.OnReady(cameraShot, true, false, true);
            yield return new WaitForSeconds(0.6f);
            CameraShot.Instance.OnCameraShot_FullScreen();
        }

        public void TakePhotographReady_Vertical()
        {
            CameraShot.Instance.OnReady(bindingCamera.Camera, false, false, false);
        }

        public void TakePhotographShot_Vertical()
        {
            CameraShot.Instance.OnCameraShot_FullScreen();
        }

        public void TakePhotographEnd_Vertical()
        {
            CameraShot.Instance.OnEnd();
        }

        /// <summary>
        /// The horizontal shot uses the separate cameraShot camera, so the room camera is switched
        /// off until TakePhotographEnd_Horizontal turns it back on.
        /// </summary>
        public void TakePhotographReady_Horizontal()
        {
            bindingCamera.enabled = false;
            CameraShot.Instance.OnReady(cameraShot, false, false, false);
        }

        public void TakePhotographShot_Horizontal()
        {
            CameraShot.Instance.OnCameraShot_FullScreen();
        }

        public void TakePhotographEnd_Horizontal()
        {
            CameraShot.Instance.OnEnd();

            bindingCamera.enabled = true;
        }
    }
}
