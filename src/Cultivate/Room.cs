/*
 * Data asset created from the asset menu that stores one room's id, description, background path,
 * first categories, character type and lock flag.
 */
using UnityEngine;
using Cultivate.DataTable;
  
namespace Cultivate {

    [CreateAssetMenu(menuName = "Room")]
    public class Room : ScriptableObject {
        public int id;
        public string descripe;
        public string bgPath;
        public int[] firstCategory;
        public Characters.CharacterType characterType;
        public bool isLocked;
    }

}
