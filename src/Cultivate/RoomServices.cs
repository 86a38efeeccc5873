using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cultivate
{
    public class CharacterScreenManager
    {
        private static CharacterScreenManager _instance;
        public static CharacterScreenManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CharacterScreenManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Raised when the player picks a character; GameDataInfo.currentCharacter holds it.
        /// </summary>
        public Action onSelectCharacter;
    }

    public class UIDecorateSystem
    {
        private static UIDecorateSystem _instance;
        public static UIDecorateSystem Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UIDecorateSystem();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Set while the decorate panel animates; the room camera ignores input meanwhile.
        /// </summary>
        public bool isAnimating;
    }

    public class UISharePopup : UIBaseScreen
    {
        /// <summary>
        /// Set when the popup shares the photo of a room just completed.
        /// </summary>
        public static bool roomComplete;
    }

    public class Layers
    {
        private static Layers _instance;
        public static Layers Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Layers();
                }
                return _instance;
            }
        }

        public int Furniture
        {
            get
            {
                return 8;
            }
        }
    }

    /// <summary>
    /// Takes photos through a camera made ready for it; each photo is kept as the camera's pose.
    /// </summary>
    public class CameraShot
    {
        private static CameraShot _instance;
        public static CameraShot Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CameraShot();
                }
                return _instance;
            }
        }

        private Camera shotCamera;
        public List<Vector3> photos = new List<Vector3>();

        public void OnReady(Camera camera, bool hideUI, bool horizontal, bool save)
        {
            shotCamera = camera;
        }

        public void OnCameraShot_FullScreen()
        {
            photos.Add(shotCamera.transform.position);
        }

        public void OnEnd()
        {
            shotCamera = null;
        }
    }

    [Serializable]
    public class AudioClipInfo
    {
        public AudioClip clip;
        public float volume = 1f;
    }

    /// <summary>
    /// Plays clips through one AudioSource of its own.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager _instance;
        public static SoundManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("SoundManager");
                    go.AddComponent<AudioSource>();
                    _instance = go.AddComponent<SoundManager>();
                }
                return _instance;
            }
        }

        public void PlayAudioClip(AudioClipInfo info)
        {
            GetComponent<AudioSource>().PlayOneShot(info.clip, info.volume);
        }
    }
}
