/*
 * Celebration popup shown when a room's build is finished. Show plays the tween, particles and
 * sound and calls JniSdk.CallPosAds. Then runs StartPlay, which fades an overlay over a reset of
 * the room and walks the camera past each piece of furniture. It then takes a vertical photo and
 * opens the share popup, waits until this popup has focus again, moves on to the door and closes
 * itself.
 */
using UnityEngine;
using System.Collections;

namespace Cultivate
{
    public class UIBuildCompletedPopup : UIBaseScreen
    {
        [SerializeField]
        private TweenScale finishGo;
        [SerializeField]
        private ParticleSystem particleSys;
        [SerializeField]
        private UITexture texture;

        [SerializeField]
        private AudioClipInfo completeAudio;

        public override void Show()
        {
            base.Show();

            JniSdk.CallPosAds(new object[2] { "videoreborn", "" });

            texture.alpha = 0f;
            finishGo.ResetToBeginning();
            finishGo.PlayForward();
            particleSys.Play();

            SoundManager.Instance.PlayAudioClip(completeAudio);
        }

        public void Then()
        {
            if (ModelsManager.Instance.CurrentRoomModel != null)
            {
                StartCoroutine(StartPlay());
            }
        }

        /// <summary>
        /// Each fade lasts about 0.2 seconds, for example about 12 frames at 60 fps. The alpha is
        /// set exactly afterwards because factor overshoots 1.
        /// </summary>
        private IEnumerator StartPlay()
        {
            texture.alpha = 0f;
            float factor = 0f;
            while (factor < 1f)
            {
                factor += Time.deltaTime / 0.2f;
                texture.alpha = factor;
                yield return null;
            }
            texture.alpha = 1f;

            bool moving = true;

            ModelsManager.Instance.CurrentRoomModel.SetAllToDefault(() =>
                {
                    moving = false;
                });
            while (moving)
            {
                yield return null;
            }

            factor = 0f;
            while (factor < 1f)
            {
                factor += Time.deltaTime / 0.2f;
                texture.alpha = 1f - factor;
                yield return null;
            }
            texture.alpha = 0f;

            yield return StartCoroutine(ModelsManager.Instance.CurrentRoomModel.PassingThroughDecorateProcess());

            yield return null;

            // Set before the share popup is pushed.
            UISharePopup.roomComplete = true;

            ModelsManager.Instance.CurrentRoomModel.TakePhotographReady_Vertical();
            yield return new WaitForSeconds(0.5f);
            ModelsManager.Instance.CurrentRoomModel.TakePhotographShot_Vertical();
            UIScreenController.Instance.PushPopup("BuildSharePopup");
            yield return null;

            // waitForBack is true from LooseFocus until GainFocus, so this waits until the popup
            // on top has closed.
            while (waitForBack)
            {
                yield return null;
            }

            yield return StartCoroutine(ModelsManager.Instance.CurrentRoomModel.AfterTakePhoto());
            UIScreenController.Instance.ClosePopup(null);
            // The guild notice check runs only when the current room is the first one in
            // roomsOrder and it is complete.
            if (DataBase.Instance.CurrentRoomID == Blackboard.Instance.roomsOrder[0] && DataBase.Instance.HasCurrentRoomCompleted())
            {
                UIGuildNotify.Instance.Check_Once(2, 0);
            }
        }

        private bool waitForBack;
        public override void GainFocus()
        {
            waitForBack = false;
            base.GainFocus();
        }

        public override void LooseFocus()
        {
            waitForBack = true;
            base.LooseFocus();
        }
    }
}
