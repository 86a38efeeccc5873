using System;
using System.Collections;
using UnityEngine;

namespace Cultivate
{
    /// <summary>
    /// What the character does in the room. It runs while the player looks on, pauses while a
    /// category is being decorated, and restarts after a piece is committed to a category it uses.
    /// </summary>
    public class CharacterActionInRoom : MonoBehaviour
    {
        [SerializeField]
        private int[] attachFurnitureCategories;

        private bool running;
        private bool paused;

        public void OnStart()
        {
            running = true;
            paused = false;
        }

        public void OnStop()
        {
            running = false;
            paused = false;
        }

        public void OnPause()
        {
            paused = true;
        }

        public void OnResume()
        {
            paused = false;
        }

        /// <summary>
        /// Stops the action and starts it again next frame; onDone is called once it runs.
        /// </summary>
        public void Restart(Action onDone)
        {
            OnStop();
            StartCoroutine(RunAgain(onDone));
        }

        private IEnumerator RunAgain(Action onDone)
        {
            yield return null;
            OnStart();
            onDone();
        }

        public bool IsAttachFurnitureCategory(int categoryID)
        {
            return Array.IndexOf(attachFurnitureCategories, categoryID) >= 0;
        }
    }
}
