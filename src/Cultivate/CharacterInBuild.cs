/*
 * Shows the selected character's model in a built room and runs a frame-counted loop that
 * alternates thinking and speaking while the component is enabled. Entering a room or Show turns
 * the model and shadow on and restarts the countdown; leaving or Hide hides every model, raises
 * onHide and disables the component. The selection-event subscription exists only while enabled,
 * so a new pick swaps the model at once. Each step is paired with a start, stop, pause, resume or
 * restart of CharacterActionInRoom.
 */
using UnityEngine;
using System;

namespace Cultivate
{
	public class CharacterInBuild : MonoBehaviour 
	{
		[System.Serializable]
		public struct CharacterTypeToModel
		{
			public Characters.CharacterType   characterType;
			public GameObject    characterModel;
		}

		[SerializeField]
		private UnityEngine.Transform uiPoint;
		public UnityEngine.Transform UIPoint{
			get{ return uiPoint; }
		}

		[SerializeField]
		private int thinkTime;
		/// <summary>
		/// Passed to onSpeak when thinking ends; onSpeak's return value, not this, sets how long
		/// speaking lasts.
		/// </summary>
		[SerializeField]
		private int speakEndTime = 100;

		[SerializeField]
		private CharacterTypeToModel[] characterTypeToModels;
		[SerializeField]
		private MeshRenderer shadowPlan;

		private CharacterActionInRoom characterActionInRoom;

		private bool isThinking;
		private int think;
		private int categoryID;

		/// <summary>
		/// With several subscribers, the last handler's return value becomes the speaking
		/// countdown.
		/// </summary>
		public static Func<int,int> onSpeak;
		public static Action onHide;

		private void Awake()
		{
			characterActionInRoom = GetComponent<CharacterActionInRoom> ();

			think 				= thinkTime;
			isThinking 			= true;
			this.enabled 		= false;
		}

		private void OnEnable()
		{
			CharacterScreenManager.Instance.onSelectCharacter += OnSelectCharacter;
		}

		private void OnDisable()
		{
			CharacterScreenManager.Instance.onSelectCharacter -= OnSelectCharacter;
		}

		private void OnSelectCharacter()
		{
			Customize ((Characters.CharacterType)GameDataInfo.Instance.currentCharacter);
			shadowPlan.enabled = true;
		}

		private void OnHideCharacter()
		{
			for (int i = 0, max = characterTypeToModels.Length; i < max; i++) {
				if (characterTypeToModels [i].characterModel == null)
					continue;
				if (characterTypeToModels [i].characterModel.activeInHierarchy) {
					characterTypeToModels [i].characterModel.SetActive (false);
				}
			}
			shadowPlan.enabled = false;
		}

		private void Customize(Characters.CharacterType characterType)
		{
			for (int i = 0, max = characterTypeToModels.Length; i < max; i++) {
				if (characterTypeToModels [i].characterModel == null)
					continue;
				if (characterTypeToModels [i].characterType == characterType) {
					characterTypeToModels [i].characterModel.SetActive (true);
				} else {
					characterTypeToModels [i].characterModel.SetActive (false);
				}
			}
		}

		public void OnEnterRoom(){
			characterActionInRoom.OnStart ();

			OnSelectCharacter ();

			think = thinkTime;
			isThinking 			= true;

			this.enabled = true;
		}

		/// <summary>
		/// Called when exit the room.
		/// </summary>
		public void OnExitRoom(){
			characterActionInRoom.OnStop ();

			OnHideCharacter ();
			if (onHide != null)
				onHide ();

			this.enabled = false;
		}

		/// <summary>
		/// categoryID holds the value Hide stored; Show compares against it but never updates it. A
		/// different category only restarts the timer, without resuming the paused action. The same
		/// category with commit set and an attach category restarts the action and re-enables in
		/// its callback. Otherwise the action resumes.
		/// </summary>
		public void Show(bool commit = false, int categoryID = 0)
		{
			OnSelectCharacter ();

			if (this.categoryID != categoryID) {
				think = thinkTime;
				isThinking = true;
				this.enabled = true;
				return;
			}
			if (commit && characterActionInRoom.IsAttachFurnitureCategory (categoryID)) {
				characterActionInRoom.Restart (() => {
					think = thinkTime;
					isThinking = true;
					this.enabled = true;
				});
			}
			else {
				characterActionInRoom.OnResume ();
				think = thinkTime;
				isThinking = true;
				this.enabled = true;
			}
		}

		public void Hide(int categoryID = 0)
		{
			this.categoryID = categoryID;
			characterActionInRoom.OnPause ();

			OnHideCharacter ();
			if (onHide != null)
				onHide ();

			this.enabled = false;
		}

		/// <summary>
		/// Example with thinkTime 3 and no onSpeak: think goes 3, 2, 1, 0. The third frame switches
		/// to speaking with think reset to 3, and three frames later thinking resumes.
		/// </summary>
		private void Update()
		{
			if (isThinking) {
				think --;
				if (think <= 0) {
					isThinking = false;
					if (onSpeak != null) {
						think = onSpeak (speakEndTime);
					} else {
						think = thinkTime;	
					}
				}
			} else {
				think --;
				if (think <= 0) {
					isThinking = true;
					think = thinkTime;
				}
			}
		}
	}

}
