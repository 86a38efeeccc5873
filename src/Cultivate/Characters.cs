using System.Collections.Generic;

namespace Cultivate
{
    /// <summary>
    /// The room characters and what unlocking each one costs. characterData is shared by the whole
    /// game; InitNew makes the first room's character free in it.
    /// </summary>
    public static class Characters
    {
        public enum CharacterType
        {
            Puppy,
            Kitty,
            Bunny,
            HappyFox,
            Panda
        }

        public enum UnlockType
        {
            free,
            coins,
            keys
        }

        public class CharacterData
        {
            public UnlockType unlockType;
            public int Price;

            public CharacterData(UnlockType unlockType, int price)
            {
                this.unlockType = unlockType;
                Price = price;
            }
        }

        public static Dictionary<CharacterType, CharacterData> characterData = new Dictionary<CharacterType, CharacterData>
        {
            { CharacterType.Puppy, new CharacterData(UnlockType.free, 0) },
            { CharacterType.Kitty, new CharacterData(UnlockType.coins, 500) },
            { CharacterType.Bunny, new CharacterData(UnlockType.coins, 800) },
            { CharacterType.HappyFox, new CharacterData(UnlockType.keys, 20) },
            { CharacterType.Panda, new CharacterData(UnlockType.keys, 30) }
        };
    }
}
