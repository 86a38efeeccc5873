using System.Collections.Generic;

namespace Cultivate
{
    /// <summary>
    /// The room models in the scene; each adds itself when it wakes.
    /// </summary>
    public class ModelsManager
    {
        private static ModelsManager _instance;
        public static ModelsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ModelsManager();
                }
                return _instance;
            }
        }

        private List<RoomModel> roomModels = new List<RoomModel>();

        public void Add(RoomModel roomModel)
        {
            roomModels.Add(roomModel);
        }

        /// <summary>
        /// The model of DataBase's current room, or null when the scene has none.
        /// </summary>
        public RoomModel CurrentRoomModel
        {
            get
            {
                for (int i = 0; i < roomModels.Count; i++)
                {
                    if (roomModels[i].RoomID == DataBase.Instance.CurrentRoomID)
                    {
                        return roomModels[i];
                    }
                }
                return null;
            }
        }
    }
}
