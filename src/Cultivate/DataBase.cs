/*
 * Holds room and furniture progress as a lazily created singleton. That progress is a room state
 * per room (0 locked, 1 unlocked, 2 completed) and a category state per category (-1 none, 1
 * unlocked, 2 purchased, 3 placed). It also records which furniture is unlocked, which piece each
 * category has placed or shows in free view, the current room and a level. Save joins seven
 * segments with '?' and Load splits them in the same order. Load rebuilds every map over the keys
 * the Blackboard lists, so entries missing from a save get defaults. Unlock, purchase, place and
 * complete calls move states forward, cascade unlocks to following categories or rooms, raise
 * events and save immediately through GameDataInfo.
 */
using UnityEngine;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Cultivate
{
    
    public class DataBase
    {
        private static DataBase _instance;
        /// <summary>
        /// Runs on first access to Instance and reads Blackboard.Instance, so the Blackboard must
        /// be usable before anything touches DataBase.
        /// </summary>
        private DataBase()
        {
            blackboard = Blackboard.Instance;
        }

        public static DataBase Instance {
            get {
                if( _instance == null )
                {
                    _instance = new DataBase();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Category id to state. CheckLevel and CheckHasRoomAllFurnitureCategoryUnlock index it
        /// directly, so every id in Blackboard.FurnitureCategoryList must be a key.
        /// </summary>
        Dictionary<int, int> furnitureCategorySwitch;
        /// <summary>
        /// Category id to the furniture id placed in it, -1 when none.
        /// </summary>
        Dictionary<int, int> placedFurniture;
        /// <summary>
        /// Furniture id to whether it is unlocked; ids absent from the map read as locked.
        /// </summary>
        Dictionary<int, bool> furnitureSwitch;
        /// <summary>
        /// Category id to the furniture id shown in free view, -1 when none.
        /// </summary>
        Dictionary<int, int> furnitureFreeView;
        /// <summary>
        /// Indexed by room order in the Blackboard, not by room id.
        /// </summary>
        int[] roomSwitch;
        /// <summary>
        /// The room that LoadRoomSwitch unlocks, or -1. Load unlocks its first categories once the
        /// category states are loaded, as loading them replaces the states.
        /// </summary>
        int roomUnlockedOnLoad = -1;
        int currentRoom;

        /// <summary>
        /// Kept as a float because CheckLevel adds fractional steps; Level truncates it, so 3.9
        /// reads as 3.
        /// </summary>
        float level;
        Blackboard blackboard;

        public System.Action<int> OnFurnitureCategoryUnlock;
        public System.Action<int> OnFurnitureCategoryPurchase;
        public System.Action<int> OnFurnitureUnlock;
        public System.Action<int> OnPlacedFurniture;
        public System.Action<int> OnRoomUnlocked;
        public System.Action<int> OnRoomCompleted;

        public int CurrentRoomID{
            get{
                return currentRoom;
            }
            set{
                // Saves only when the value changes, so reassigning the same room does not write.
                if (!currentRoom.Equals (value)) {
                    currentRoom = value;
                    GameDataInfo.Instance.ImmediatelySave();
                }
            }
        }
        public Room CurrentRoom{
            get{
                return blackboard.GetRoomByID (currentRoom);
            }
        }

        /// <summary>
        /// Room key that follows the current room in Blackboard order, or -1 when the current room
        /// is the last.
        /// </summary>
        public int NextRoomID{
            get{
                int index = blackboard.IndexOfRoom (currentRoom);
                if (blackboard.GetRoomCount () > index + 1) {
                    return blackboard.GetRoomKey (index + 1);
                }
                return -1;
            }
        }

        public int Level{
            get{
                return (int)level;
            }
        }

        string RoomSwitchToString()
        {
            return string.Join (",", Globals.convertAllIntToString (roomSwitch));
        }
        void LoadRoomSwitch(string str)
        {
            // An empty segment leaves roomSwitch as it was. A save shorter than the room list is
            // padded with zeros, and if its last saved room was completed the first padded room is
            // unlocked. Example: "2,2" with four rooms gives [2,2,1,0] and roomUnlockedOnLoad 2.
            if (string.IsNullOrEmpty (str)) {
                return;
            } else 
            {
                string[] dataarr = str.Split (',');
                int[] templist = Globals.convertAllStringToInt (dataarr);
                if (templist.Length < blackboard.GetRoomCount ()) {
                    roomSwitch = new int[blackboard.GetRoomCount ()];
                    System.Array.Copy (templist, roomSwitch, templist.Length);
                    if (templist [templist.Length - 1] == 2) {
                        roomSwitch [templist.Length] = 1;
                        roomUnlockedOnLoad = templist.Length;
                    }
                }
                else {
                    // Otherwise the first room the Blackboard marks locked is forced to 0 and the
                    // scan stops. Completed rooms are skipped, an unlocked room ends the scan, and
                    // the first 0 becomes 1. Example: [2,0,0] becomes [2,1,0] with
                    // roomUnlockedOnLoad 1.
                    roomSwitch = templist;
                    for (int i = 0, max = roomSwitch.Length; i < max; i++) {
                        if (blackboard.GetRoomByIndex (i).isLocked) {
                            roomSwitch [i] = 0;
                            break;
                        }
                        if (roomSwitch [i] == 2)
                            continue;
                        if (roomSwitch [i] == 1)
                            break;
                        if (roomSwitch [i] == 0) {
                            roomSwitch [i] = 1;
                            roomUnlockedOnLoad = i;
                            break;
                        }
                    }
                }
            }
        }
        string FurnitureSwitchToString()
        {
            return Globals.ConvertIntBoolDictionaryToString (furnitureSwitch);
        }
        void LoadFurnitureSwitch(string str)
        {
            // Rebuilds the map over the Blackboard's furniture keys: saved values are kept,
            // missing ids default to locked, and ids no longer in the Blackboard are dropped. An
            // empty segment leaves the map untouched.
            if (!string.IsNullOrEmpty (str)) {
                if (furnitureSwitch == null) {
                    furnitureSwitch = new Dictionary<int, bool> ();		
                }
                furnitureSwitch.Clear ();
                var savedDict = Globals.ConvertStringToIntBoolDictionary (str);

                foreach (var pair in blackboard.FurnitureDict) {
                    if (!savedDict.ContainsKey (pair.Key)) {
                        furnitureSwitch.Add (pair.Key, false);
                    } else {
                        furnitureSwitch.Add (pair.Key, savedDict [pair.Key]);
                    }
                }
            }
        }
        string PlacedFurnitureToString()
        {
            return Globals.ConvertIntAndIntDictToString (placedFurniture);
        }
        void LoadPlacedFurniture(string str)
        {
            // Same rebuild over the category list, with -1 for categories the save does not
            // mention; an empty segment changes nothing.
            if (string.IsNullOrEmpty (str)) {
                return;
            }
            else {
                if (placedFurniture == null) {
                    placedFurniture = new Dictionary<int, int> ();
                }
                placedFurniture.Clear ();
                var savedDict = Globals.ConvertStringToIntToIntOfDict (str);
                var keys = blackboard.FurnitureCategoryList;
                int key;
                for (int i = 0, max = keys.Count; i < max; i++) {
                    key = keys [i];
                    if (savedDict.ContainsKey (key)) {
                        placedFurniture.Add (key, savedDict [key]);
                    } else {
                        placedFurniture.Add (key, -1);
                    }
                }
            }
        }
        string FurnitureCategorySwitchToString()
        {
            return Globals.ConvertIntAndIntDictToString (furnitureCategorySwitch);
        }
        void LoadFurnitureCategorySwitch(string str)
        {
            // Rebuilds category states over the Blackboard list; categories absent from the save
            // start at -1 and are collected for CheckFurnitureCategory.
            if (string.IsNullOrEmpty (str)) {
                return;
            }
            else {
                if (furnitureCategorySwitch == null) {
                    furnitureCategorySwitch = new Dictionary<int, int> ();
                }
                furnitureCategorySwitch.Clear ();

                var savedDict = Globals.ConvertStringToIntToIntOfDict (str);	
                var keys = blackboard.FurnitureCategoryList;
                var checklist = new List<int> ();
                foreach (var key in keys) {
                    if (savedDict.ContainsKey (key)) {
                        furnitureCategorySwitch.Add (key, savedDict [key]);
                    } else {
                        furnitureCategorySwitch.Add (key, -1);
                        checklist.Add(key);
                    }
                }
                // Checked only after the loop, so each check sees a complete map.
                // CheckFurnitureCategory also writes placedFurniture and furnitureSwitch and reads
                // roomSwitch, which is why Load restores those segments first.
                foreach (var key in checklist) {
                    CheckFurnitureCategory (key);
                }
            }
        }
        void CheckFurnitureCategory(int id)
        {
            // Infers a state for a category the save did not contain. It becomes placed (3) when
            // its room is completed or any next category is at least unlocked. Otherwise it
            // becomes unlocked (1) when it has parents and every parent is purchased or placed.
            // With no parents and neither condition it stays -1.
            var category = blackboard.GetFurnitureCategory (id);
            int checkType = -1;

            int room = category.dynamic.BelongToRoom;
            if (HasRoomCompleted (room)) {
                checkType = 3;
            }
            if (checkType == -1) {
                if (category.nextCategories != null && category.nextCategories.Length != 0) {
                    for (int i = 0, max = category.nextCategories.Length; i < max; i++) {
                        if (HasFurnitureCatecogyUPP (category.nextCategories [i])) {
                            checkType = 3;
                            break;
                        }
                    }
                }
                if (checkType == -1 && category.parentCategories != null && category.parentCategories.Length != 0) {
                    bool isNotPlaced = false;
                    for (int i = 0, max = category.parentCategories.Length; i < max; i++) {
                        if (!HasFurnitureCatecogyPP (category.parentCategories [i])) {
                            isNotPlaced = true;
                            break;
                        }
                    }
                    if (!isNotPlaced) {
                        checkType = 1;
                    }
                }
            }

            if (checkType == 1) {
                furnitureCategorySwitch [id] = 1;
            }

            if (checkType != 3)
                return;
            // A category inferred as placed also gets the first furniture of its list as its
            // placed piece, and that piece is marked unlocked if furnitureSwitch knows it.
            furnitureCategorySwitch [id] = 3;
            if (!placedFurniture.ContainsKey (id))
                return;
            var furnitures = blackboard.GetFurnitureList (id);
            if (furnitures != null) {
                placedFurniture [id] = furnitures [0];
                if (furnitureSwitch.ContainsKey(furnitures[0]))
                    furnitureSwitch [furnitures [0]] = true;
            }
        }
        string FurnitureFreeViewToString()
        {
            return Globals.ConvertIntAndIntDictToString (furnitureFreeView);
        }
        void LoadFurnitureFreeView(string str)
        {
            if (string.IsNullOrEmpty (str)) {
                return;
            }

            if (furnitureFreeView == null) {
                furnitureFreeView = new Dictionary<int, int> ();
            }
            furnitureFreeView.Clear ();
            var savedDict = Globals.ConvertStringToIntToIntOfDict (str);
            var keys = blackboard.FurnitureCategoryList;
            int key;
            for (int i = 0, max = keys.Count; i < max; i++) {
                key = keys [i];
                if (savedDict.ContainsKey (key)) {
                    furnitureFreeView.Add (key, savedDict [key]);
                } else {
                    furnitureFreeView.Add (key, -1);
                }
            }
        }

        public string Save()
        {	
            // Segment order is the contract with Load: rooms, furniture unlocks, placed furniture,
            // category states, current room, level, free view.
            var sb = new StringBuilder ();
            sb.Append (RoomSwitchToString ());
            sb.Append ("?");
            sb.Append (FurnitureSwitchToString());
            sb.Append ("?");
            sb.Append (PlacedFurnitureToString ());
            sb.Append ("?");
            sb.Append (FurnitureCategorySwitchToString ());
            sb.Append ("?");
            sb.Append (currentRoom);
            sb.Append ("?");
            sb.Append (level);
            sb.Append ("?");
            sb.Append (FurnitureFreeViewToString ());
            return sb.ToString();
        }
        public void Load( string str )
        {
            // Any exception in this block falls to the final catch, and InitNew then replaces
            // everything already loaded. This includes a save with fewer than five segments or an
            // unparsable room id.
            try{
                string[] dataarr = str.Split ('?');

                // Reset before LoadRoomSwitch may set it. That room's first categories are
                // unlocked only after LoadFurnitureCategorySwitch, because that call clears and
                // refills the category states.
                roomUnlockedOnLoad = -1;
                LoadRoomSwitch (dataarr[0]);
                LoadFurnitureSwitch (dataarr[1]);
                LoadPlacedFurniture (dataarr[2]);
                LoadFurnitureCategorySwitch (dataarr[3]);
                if (roomUnlockedOnLoad != -1) {
                    SetRoomFirstCategoryUnlock (roomUnlockedOnLoad);
                }
                currentRoom = int.Parse (dataarr[4]);
    			float templevel = 0;
    			try
    			{
    				if (float.TryParse (dataarr[ 5 ], out templevel))
    				{
    					level = templevel;
    				}
    				// The saved level is only a starting value: whenever CheckLevel gives a
    				// different figure it replaces it, so the level ends up matching the current
    				// category and furniture state.
    				float checklevel = CheckLevel ();
    				if (checklevel != level)
    				{
    					level = checklevel;
    				}
                }catch(System.FormatException e){
                    Debug.Log (e.Message);
					level = CheckLevel();
                }

                // With no seventh segment, free view is generated. Categories whose id divided by
                // 1000 is 1 (ids 1000 to 1999, for example) get a random piece from their list
                // that furnitureSwitch holds as locked, or -1 if there is none. All other
                // categories get -1.
                if (dataarr.Length < 7)
                {
                    furnitureFreeView = new Dictionary<int, int>();
                    var keys = blackboard.FurnitureCategoryList;
                    List<int> templist = new List<int> ();
                    for (int i = 0, max = keys.Count; i < max; i++)
                    {
                        int key = keys[ i ];
                        if (key / 1000 != 1) {
                            furnitureFreeView.Add(key, -1);
                        }
                        else{
                            int[] furnitureIds = blackboard.GetFurnitureList(key);
                            templist.Clear();
                            for (int j = 0, jmax = furnitureIds.Length; j < jmax; j++)
                            {
                                if (furnitureSwitch.ContainsKey(furnitureIds[j]) && furnitureSwitch[furnitureIds[j]] == false)
                                {
                                    templist.Add(furnitureIds[j]);
                                }
                            }
                            // Random.Range with int arguments excludes its upper bound, so the
                            // chosen index stays inside templist.
                            if (templist.Count == 0)
                                furnitureFreeView.Add(key, -1);
                            else
                                furnitureFreeView.Add(key, templist[Random.Range(0, templist.Count)]);
                        }
                    }
                }
                else
                {
                    LoadFurnitureFreeView(dataarr[6]);
                }
            }
            catch{
                InitNew ();
            }
        }
        /// <summary>
        /// Reads a level from a save string without touching the loaded state. It returns 1 when
        /// the category segment is empty or parses to no entries. It also returns 1 when the level
        /// segment is not whole-number text, since int.TryParse rejects a fraction such as 3.4.
        /// </summary>
        public int LoadLevel(string str)
        {
            string[] dataarr = str.Split ('?');
            if (string.IsNullOrEmpty (dataarr [3])) {
                return 1;
            }
            var tempDict = Globals.ConvertStringToIntToIntOfDict (dataarr[3]);
            if(tempDict == null || tempDict.Count <= 0){
                return 1;
            }

            int templevel = 0;
            int level = 1;
            try{
                if (!int.TryParse(dataarr[5], out templevel)) {
                    return level;
                }
                level = templevel;
                return level;
            }catch(System.FormatException e){
                Debug.Log (e.Message);
                var keys = blackboard.FurnitureCategoryList;
                for (int i = 0, max = keys.Count; i < max; i++) {
                    int key = keys [i];
                    if (tempDict [key] == 2) {
                        level ++;
                    }
                }
                return level;
            }
        }
        /// <summary>
        /// Starts at 1, then adds 0.7 for every category purchased or placed and 0.3 for every
        /// unlocked piece in each category's list. Example: two purchased categories and three
        /// unlocked pieces give 1 + 1.4 + 0.9 = 3.3, which Level reads as 3. A listed category id
        /// missing from furnitureCategorySwitch makes the indexer throw.
        /// </summary>
        public float CheckLevel()
		{
			float level = 1f;
			int categorycount = blackboard.FurnitureCategoryList.Count;
			for (int i = 0; i < categorycount; i++)
			{
				int id = blackboard.FurnitureCategoryList[i];
				if (furnitureCategorySwitch[id] >= 2)
				{
					level = level + 0.7f;
				}
				var furniturelist = blackboard.GetFurnitureList(id);
				for (int j = 0, max = furniturelist.Length; j < max; j++)
				{
                    if (furnitureSwitch.ContainsKey(furniturelist[j]) && furnitureSwitch [furniturelist[j]])
					{
						level = level + 0.3f;
					}
				}
			}
			return level;
		}

        /// <summary>
        /// For each room whose character type is already unlocked, adds that character's price to
        /// coins or keys by its unlock type and resets its collected price. Unlock types other than
        /// coins and keys add nothing. Unlocked or completed rooms whose character is still locked
        /// get CollectCharacterPrice with int.MaxValue.
        /// </summary>
        public void Check(out int coins, out int keys){
            coins = keys = 0;
            for (int i = 0, max = roomSwitch.Length; i < max; i++) {
                Room room = blackboard.GetRoomByIndex (i);
                if (room != null && GameDataInfo.Instance.IsCharacterTypeUnlock(room.characterType)) {
					var model = Characters.characterData[room.characterType];
					switch(model.unlockType){	
					case Characters.UnlockType.coins:
						coins += model.Price;
						break;
					case Characters.UnlockType.keys:
						keys += model.Price;
						break;
					}
					GameDataInfo.Instance.ResetCollectedCharacterPrice(room.characterType);
                }
                if ((roomSwitch [i] == 1 || roomSwitch [i] == 2) && !GameDataInfo.Instance.IsCharacterTypeUnlock (room.characterType)) {
                    GameDataInfo.Instance.CollectCharacterPrice (room.characterType, int.MaxValue);
			    }
            }
        }
        /// <summary>
        /// Starts a fresh game with only the first room unlocked and current. It sets that room
        /// character's unlock type to free in the shared character data. Every category, placement
        /// and free view starts at -1, and each category's default furniture that the Blackboard
        /// knows is registered as locked. The first room's first categories are then unlocked.
        /// </summary>
        public void InitNew()
        {
            level = 1f;
            roomSwitch = new int[ blackboard.GetRoomCount () ];
            roomSwitch [0] = 1;
            var room = blackboard.GetRoomByIndex (0);
            Characters.characterData [room.characterType].unlockType = Characters.UnlockType.free;
            currentRoom = blackboard.GetRoomKey (0);
            furnitureCategorySwitch	= new Dictionary<int, int>();
            placedFurniture 		= new Dictionary<int, int>();
            furnitureSwitch			= new Dictionary<int, bool>();
            furnitureFreeView       = new Dictionary<int, int>();

            var keys = blackboard.FurnitureCategoryList;
            foreach (var key in keys) {
                furnitureCategorySwitch.Add (key, -1);
                placedFurniture.Add (key, -1);

                var category = blackboard.GetFurnitureCategory (key);
                furnitureFreeView.Add(key, -1);
                if (category != null) {
                    for (int i = 0, max = category.defaultFurnitures.Length; i < max; i++) {
                        if (blackboard.ContainsFurnitureKey(category.defaultFurnitures[i]))
                        furnitureSwitch.Add (category.defaultFurnitures[i], false);
                    }
				}
            }

            SetRoomFirstCategoryUnlock (0);
        }

        void SetRoomFirstCategoryUnlock(int roomIndex)
        {
            // Sets each listed first category to 1 whatever its current state, without raising
            // events or saving; ids not in the map are ignored.
            var categorys = blackboard.GetRoomByIndex (roomIndex).firstCategory;
            for (int i = 0, max = categorys.Length; i < max; i++) {
                if (furnitureCategorySwitch.ContainsKey (categorys [i]))
                    furnitureCategorySwitch [categorys [i]] = 1;
            }
        }

        /// <summary>
        /// Unlocks the room
        /// </summary>
        /// <param name="index">Index.</param>
        public void UnlockRoom(int index)
        {
            // Sets the room to 1 even if it was completed, unlocks its first categories, raises
            // OnRoomUnlocked with the room key rather than the index, and saves.
            if ( index < 0 || index >= roomSwitch.Length )
            {
                Debug.Log( "Try Unlock " + index + " out of Rooms" );
                return;
            }
            roomSwitch[ index ] = 1;
            SetRoomFirstCategoryUnlock (index);
            
            if (OnRoomUnlocked != null)
    			OnRoomUnlocked( blackboard.GetRoomKey(index) );
            GameDataInfo.Instance.ImmediatelySave();
        }
        /// <summary>
        /// Completes the room
        /// </summary>
        /// <param name="roomId">Room ID.</param>
        public void CompleteRoom(int roomId)
        {
            int roomIndex = blackboard.IndexOfRoom (roomId);
            if ( roomIndex == -1 )
            {
                Debug.Log( "Try Unlock " + roomId + " out of Rooms" );
                return;
            }
            // OnRoomCompleted receives currentRoom, not roomId.
            roomSwitch[ roomIndex ] = 2;
            UIGuildNotify.Instance.OnStart (UIGuildNotify.Type.Once, 2);
            if (OnRoomCompleted != null)
                OnRoomCompleted (currentRoom);
            Room room;
            // Steps past rooms the Blackboard marks locked and unlocks the first one that is not.
            // Example: completing index 0 while index 1 is locked unlocks index 2. When no later
            // room exists, nothing is unlocked.
            do{
                roomIndex ++;
                room = blackboard.GetRoomByIndex (roomIndex);
            } while(room != null && room.isLocked);
            if (room != null) {
                UnlockRoom (roomIndex);
            }
            GameDataInfo.Instance.ImmediatelySave();
        }

		/// <summary>
		/// This and HasRoomCompleted return false for an id the Blackboard does not know, since
		/// IndexOfRoom then gives -1.
		/// </summary>
		public bool HasRoomUnlocked( int roomId )
		{
		    int roomIndex = blackboard.IndexOfRoom(roomId);
			return roomIndex > -1 && roomSwitch[ roomIndex ] > 0;
		}
		
		public bool HasCurrentRoomCompleted()
		{
			return HasRoomCompleted(currentRoom);
		}
		public bool HasRoomCompleted( int roomId )
		{
		    int roomIndex = blackboard.IndexOfRoom(roomId);
			return roomIndex > -1 && roomSwitch[ roomIndex ] > 1;
		}

        /// <summary>
        /// 解锁某一物件类目的商品
        /// </summary>
        /// <param name="categoryId">Category identifier.</param>
        public void UnlockFunitureCategory( int categoryId )
        {
            // Overwrites any state with 1, raises OnFurnitureCategoryUnlock and saves; unknown ids
            // are logged and ignored.
            if (!furnitureCategorySwitch.ContainsKey (categoryId)) {
                Debug.Log( "Try Unlock " + categoryId + " out of furnitureCategorySwitch" );
                return;
            }
            furnitureCategorySwitch[ categoryId ] = 1;
            if (OnFurnitureCategoryUnlock != null)
                OnFurnitureCategoryUnlock (categoryId);
            GameDataInfo.Instance.ImmediatelySave ();
        }

        /// <summary>
        /// 购买某一类目的商品
        /// </summary>
        /// <param name="categoryId">Category identifier.</param>
        public void PurchaseFunitureCategory(int categoryId)
        {
            // Sets state 2 whatever it was before, notifies the guide UI, raises
            // OnFurnitureCategoryPurchase and saves.
            if (!furnitureCategorySwitch.ContainsKey (categoryId)) {
                Debug.Log( "Try Unlock " + categoryId + " out of furnitureCategorySwitch" );
                return;
            }
            furnitureCategorySwitch[ categoryId ] = 2;
            UIGuildNotify.Instance.OnEnd (UIGuildNotify.Type.Start, 0, 1);
            if (OnFurnitureCategoryPurchase != null)
                OnFurnitureCategoryPurchase (categoryId);

            GameDataInfo.Instance.ImmediatelySave ();
        }

        /// <summary>
        /// 摆放某一类目的商品
        /// </summary>
        /// <param name="categoryId">Category identifier.</param>
        public void PlacedFunitureCategory(int categoryId)
        {
            // Unknown or already placed categories return early, so a repeated placement repeats
            // neither the notifications nor the cascade. The state is saved before the following
            // categories are examined.
            if (!furnitureCategorySwitch.ContainsKey (categoryId)) {
                Debug.Log( "Try Unlock " + categoryId + " out of furnitureCategorySwitch" );
                return;
            }

            if (furnitureCategorySwitch [categoryId] == 3) {
                return;
            }

            furnitureCategorySwitch[ categoryId ] = 3;

			UIGuildNotify.Instance.OnEnd (UIGuildNotify.Type.Start, 0, 2);
			UIGuildNotify.Instance.Reset_Recycle (0);

            GameDataInfo.Instance.ImmediatelySave ();

            var category = blackboard.GetFurnitureCategory (categoryId);
            for (int i = 0, max = category.nextCategories.Length; i < max; i++) {
                var nextCategory = blackboard.GetFurnitureCategory (category.nextCategories [i]);
                if (nextCategory == null)
                    continue;
                // A next category is unlocked when it lists no parents or when every parent is
                // placed. isCanActivate turns true only when some parent is still unplaced, and
                // that blocks the unlock. UnlockFunitureCategory sets 1 even if that category was
                // already purchased or placed.
                bool isCanActivate = true;
                if (nextCategory.parentCategories == null || nextCategory.parentCategories.Length == 0) {
                    isCanActivate = false;
                }
                if (isCanActivate) {
                    isCanActivate = false;
                    for (int j = 0, jmax = nextCategory.parentCategories.Length; j < jmax; j++) {
                        if (!HasFurnitureCatecogyPlaced (nextCategory.parentCategories [j])) {
                            isCanActivate = true;
                            break;
                        }
                    }
                }
                if (!isCanActivate) {
                    UnlockFunitureCategory (category.nextCategories [i]);
                }
            }
        }

        public bool HasFurnitureCatecogyUP( int categoryId, out int value)
        {
            // These checks treat a category missing from the map as state 0, which is false. UP
            // means unlocked or purchased, PP purchased or placed, and UPP any of the three. UP
            // also hands back the raw state, 0 when missing.
            value = 0;
			if (furnitureCategorySwitch.ContainsKey (categoryId))
			{
				value = furnitureCategorySwitch[categoryId];
			}
            return (value == 1 || value == 2);
        }
        public bool HasFurnitureCatecogyPP( int categoryId)
        {
			int value = 0;
			if (furnitureCategorySwitch.ContainsKey (categoryId))
			{
				value = furnitureCategorySwitch[categoryId];
			}
            return (value == 2 || value == 3);
        }
        public bool HasFurnitureCatecogyUPP( int categoryId )
        {
            int value = 0;
			if (furnitureCategorySwitch.ContainsKey (categoryId))
			{
            	value = furnitureCategorySwitch[categoryId];
			}
        	return (value == 1 || value == 2 || value == 3);
        }
        public bool HasFurnitureCatecogyPurchased( int categoryId )
        {
            return furnitureCategorySwitch.ContainsKey(categoryId) && furnitureCategorySwitch [ categoryId ] == 2;
        }
        public bool HasFurnitureCatecogyPlaced( int categoryId )
        {
            return furnitureCategorySwitch.ContainsKey(categoryId) && furnitureCategorySwitch [ categoryId ] == 3;
        }

        /// <summary>
        /// Gets the placed furniture.
        /// </summary>
        /// <returns>The placed furniture.</returns>
        /// <param name="categoryId">Category identifier.</param>
        public int GetPlacedFurniture(int categoryId)
        {
            // Returns -1 both for unknown categories and for known categories with nothing placed.
            if (!placedFurniture.ContainsKey (categoryId)) {
                Debug.Log( "Try Get " + categoryId + " out of placedFurniture" );
                return -1;
            }
            return placedFurniture [ categoryId ];
        }

        /// <summary>
        /// 摆放指定物件
        /// </summary>
        /// <param name="categoryId">Category identifier.</param>
        /// <param name="furnitureId">Furniture identifier.</param>
        public void PlacedFurniture( int categoryId, int furnitureId )
        {
            if ( !placedFurniture.ContainsKey( categoryId ) )
            {
                Debug.Log( "Try Placed " + categoryId + " out of placedFurniture" );
                return;
            }

            // Records the piece and raises OnPlacedFurniture with the furniture id. It then marks
            // the category placed, which may unlock following categories, and saves.
            placedFurniture[ categoryId ] = furnitureId;

            if ( OnPlacedFurniture != null )
                OnPlacedFurniture( furnitureId );

            PlacedFunitureCategory (categoryId);

            GameDataInfo.Instance.ImmediatelySave ();
        }

        /// <summary>
        /// 是否已解锁指定物件
        /// </summary>
        /// <returns><c>true</c>, if furniture unlocked was hased, <c>false</c> otherwise.</returns>
        /// <param name="furnitureId">Furniture identifier.</param>
        public bool HasFurnitureUnlocked( int furnitureId )
        {
            if ( !furnitureSwitch.ContainsKey( furnitureId ) )
            {
                return false;
            }

            return furnitureSwitch[ furnitureId ];
        }

        public void UnlockFurniture( int furnitureId )
        {
            // Only furniture already registered in furnitureSwitch can be unlocked; unknown ids
            // are logged and ignored.
            if ( !furnitureSwitch.ContainsKey( furnitureId ) )
            {
                Debug.Log( "Try Unlock " + furnitureId + " out of furnitureSwitch" );
                return;
            }

            furnitureSwitch[ furnitureId ] = true;

			TaskTarget target = TaskTarget.None;
			// Maps the current room id to the task target for building all its furniture; any
			// other room reports TaskTarget.None.
			switch(currentRoom)
			{
			case 10001:
				target = TaskTarget.BuildLivingAllFurniture;
				break;
			case 20001:
				target = TaskTarget.BuildBedAllFurniture;
				break;
			case 30001:
				target = TaskTarget.BuildDiningAllFurniture;
				break;
			case 40001:
				target = TaskTarget.BuildBathAllFurniture;
				break;
			case 50001:
				target = TaskTarget.BuildStudyAllFurniture;
				break;
			}
			TasksManager.Instance.PlayerDidThis (target, 1, -1);

            GameDataInfo.Instance.ImmediatelySave( );
        }

        public void UpgradeLevel()
        {
            // Adds to the stored level, but Load later replaces it with CheckLevel's figure
            // whenever the two differ.
            level ++;

            GameDataInfo.Instance.ImmediatelySave ();
        }

        public void UpgradeLevel(float level)
        {
            this.level += level;

            GameDataInfo.Instance.ImmediatelySave ();
        }

        public void CheckHasRoomAllFurnitureCategoryUnlock()
        {
            // Scans every category in the Blackboard list, not just the current room's. Only when
            // none is unlocked or purchased, and the current room is not yet completed, does it
            // complete the current room, which also unlocks the next available room.
            bool canCompleteRoom = false;
            var keys = blackboard.FurnitureCategoryList;
            int key;
            for (int i = 0, max = keys.Count; i < max; i++) {
                key = keys [i];
                if (furnitureCategorySwitch [key] == 1 || furnitureCategorySwitch [key] == 2) {
                    canCompleteRoom = true;
                    break;
                }
            }

            if (!canCompleteRoom && !HasRoomCompleted (currentRoom)) {
                CompleteRoom (currentRoom);
            }
        }

        public bool RoomIsNullOrLocked(int roomID){
            var room = Blackboard.Instance.GetRoomByID (roomID);
            if (room == null || room.isLocked) {
                return true;
            }
            return false;
        }

        public void SetFurnitureFreeViewID(int categoryId, int furnitureId)
        {
            // Only categories already in the map are changed and saved; others are ignored without
            // a log.
            if (furnitureFreeView.ContainsKey (categoryId)) {
                furnitureFreeView [categoryId] = furnitureId;
                GameDataInfo.Instance.ImmediatelySave ();
            }
        }

        public int GetFurnitureFreeViewID(int categoryId){
            if (furnitureFreeView.ContainsKey (categoryId)) {
                return furnitureFreeView [categoryId];
            }
            return -1;
        }

        public int RoomFurnitureUnlockedNumber(int roomID)
        {
            // Walks the category graph level by level from the room's first categories along
            // nextCategories, gathering each reached category once. It then counts the unlocked
            // pieces among their default furniture. Ids are deduplicated within one level, and the
            // walk ends when a level has no next categories. A missing or locked room gives 0.
            var room = blackboard.GetRoomByID (roomID);
            if (room == null || room.isLocked) {
                return 0;
            }
            int number = 0;
            var categorys = room.firstCategory;
            List<int> templist = new List<int> ();
            List<FurnitureCategory> cates = new List<FurnitureCategory> ();
            while (categorys != null && categorys.Length != 0) {
                for (int i = 0, max = categorys.Length; i < max; i++) {
                    FurnitureCategory category = blackboard.GetFurnitureCategory (categorys [i]);
                    if (category == null) {
                        continue;
                    }
                    if (!cates.Contains (category)) {
                        cates.Add (category);
                    }
                    if( category.nextCategories != null && category.nextCategories.Length != 0 ){
                        for (int j = 0, jmax = category.nextCategories.Length; j < jmax; j++) {
                            if (!templist.Contains (category.nextCategories [j])){
                                templist.Add (category.nextCategories [j]);
                            }
                        }
                    }
                }
                categorys = templist.ToArray ();
                templist.Clear ();
            }
            for (int c = 0, cmax = cates.Count; c < cmax; c++) {
                int[] furnitures = cates[c].defaultFurnitures;
                for (int i = 0, max = furnitures.Length; i < max; i++) {
                    if (HasFurnitureUnlocked (furnitures [i])) {
                        number ++;
                    }
                }
            }
            return number;
        }

        public List<int> GetUPFurnitureCategory(){
            // Returns the ids of categories in state 1 or 2, in the dictionary's key order.
            List<int> cds = new List<int>(furnitureCategorySwitch.Keys);
            int i = 0;
            while (i < cds.Count) {
                if (furnitureCategorySwitch [cds [i]] == 1 || furnitureCategorySwitch [cds [i]] == 2) {
                    i++;
                } else {
                    cds.RemoveAt (i);
                }
            }
            return cds;
        }
    }
}
