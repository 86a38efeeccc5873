/*
 * Switches a room's door between an open and a closed model according to whether DataBase marks
 * that room completed.
 */
using UnityEngine;

namespace Cultivate{
	public class Door : MonoBehaviour {

		[SerializeField]
		private GameObject openGo;
		[SerializeField]
		private GameObject closeGo;
		[SerializeField]
		private Transform point;
		public Transform UIPoint{
			get{ 
				return point;
			}
		}

		/// <summary>
		/// Starts false, so Close on a fresh door leaves both models as they are.
		/// </summary>
		private bool isOpen;
		private int roomId;

		public void Init(int roomId){
			this.roomId = roomId;
			if (DataBase.Instance.HasRoomCompleted (roomId)) {
				Open ();
				return;
			}
			Close ();
		}

		public bool IsConnected(){
			// Checks the room after DataBase's current room, not the stored roomId.
			int nextRoomID = DataBase.Instance.NextRoomID;
			if (DataBase.Instance.RoomIsNullOrLocked (nextRoomID)) {
				return false;
			}
			return true;
		}

		public void Open(){
			if (!isOpen) {
				isOpen = true;
				openGo.SetActive (true);
				closeGo.SetActive (false);
			}
		}

		private void Close(){
			if (isOpen) {
				isOpen = false;
				openGo.SetActive (false);
				closeGo.SetActive (true);
			}
		}
	}
}
