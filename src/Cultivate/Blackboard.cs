using System.Collections.Generic;
using UnityEngine;
using Cultivate.DataTable;

namespace Cultivate
{
    /// <summary>
    /// The game's tables, loaded once from Resources/Blackboard.json: the rooms in progression
    /// order, the furniture categories and the furniture.
    /// </summary>
    [System.Serializable]
    public class Blackboard
    {
        private static Blackboard _instance;
        public static Blackboard Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = JsonUtility.FromJson<Blackboard>(Resources.Load<TextAsset>("Blackboard").text);
                    _instance.BuildIndex();
                }
                return _instance;
            }
        }

        public int[] roomsOrder;
        public Room[] rooms;
        public FurnitureCategory[] furnitureCategories;
        public Furniture[] furnitures;

        private Dictionary<int, Room> roomDict = new Dictionary<int, Room>();
        private Dictionary<int, FurnitureCategory> categoryDict = new Dictionary<int, FurnitureCategory>();
        private Dictionary<int, int[]> categoryFurnitures = new Dictionary<int, int[]>();
        private Dictionary<int, Furniture> furnitureDict = new Dictionary<int, Furniture>();
        private List<int> furnitureCategoryList = new List<int>();

        /// <summary>
        /// Each category belongs to the room whose firstCategory -> nextCategories chain reaches it.
        /// </summary>
        private void BuildIndex()
        {
            foreach (Room room in rooms)
            {
                roomDict.Add(room.id, room);
            }
            foreach (FurnitureCategory category in furnitureCategories)
            {
                categoryDict.Add(category.id, category);
                furnitureCategoryList.Add(category.id);
                category.dynamic = new FurnitureCategory.Dynamic();
            }
            Dictionary<int, List<int>> lists = new Dictionary<int, List<int>>();
            foreach (Furniture furniture in furnitures)
            {
                furnitureDict.Add(furniture.id, furniture);
                if (!lists.ContainsKey(furniture.category))
                {
                    lists.Add(furniture.category, new List<int>());
                }
                lists[furniture.category].Add(furniture.id);
            }
            foreach (var pair in lists)
            {
                categoryFurnitures.Add(pair.Key, pair.Value.ToArray());
            }
            foreach (Room room in rooms)
            {
                List<int> chain = new List<int>(room.firstCategory);
                for (int i = 0; i < chain.Count; i++)
                {
                    FurnitureCategory category = GetFurnitureCategory(chain[i]);
                    if (category == null)
                    {
                        continue;
                    }
                    category.dynamic.BelongToRoom = room.id;
                    foreach (int next in category.nextCategories)
                    {
                        if (!chain.Contains(next))
                        {
                            chain.Add(next);
                        }
                    }
                }
            }
        }

        public int GetRoomCount()
        {
            return roomsOrder.Length;
        }

        public int GetRoomKey(int index)
        {
            return roomsOrder[index];
        }

        /// <summary>
        /// Null outside the room list.
        /// </summary>
        public Room GetRoomByIndex(int index)
        {
            if (index < 0 || index >= roomsOrder.Length)
            {
                return null;
            }
            return GetRoomByID(roomsOrder[index]);
        }

        public Room GetRoomByID(int id)
        {
            Room room;
            roomDict.TryGetValue(id, out room);
            return room;
        }

        public int IndexOfRoom(int id)
        {
            return System.Array.IndexOf(roomsOrder, id);
        }

        public List<int> FurnitureCategoryList
        {
            get
            {
                return furnitureCategoryList;
            }
        }

        public FurnitureCategory GetFurnitureCategory(int id)
        {
            FurnitureCategory category;
            categoryDict.TryGetValue(id, out category);
            return category;
        }

        /// <summary>
        /// The category's furniture ids in table order; null for an unknown category.
        /// </summary>
        public int[] GetFurnitureList(int categoryId)
        {
            int[] list;
            categoryFurnitures.TryGetValue(categoryId, out list);
            return list;
        }

        public Dictionary<int, Furniture> FurnitureDict
        {
            get
            {
                return furnitureDict;
            }
        }

        public Furniture GetFurniture(int id)
        {
            Furniture furniture;
            furnitureDict.TryGetValue(id, out furniture);
            return furniture;
        }

        public bool ContainsFurnitureKey(int id)
        {
            return furnitureDict.ContainsKey(id);
        }
    }
}
