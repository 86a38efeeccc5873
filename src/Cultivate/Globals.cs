using System.Collections.Generic;
using System.Text;

namespace Cultivate
{
    /// <summary>
    /// Converters for DataBase's save fields. Pairs are written "key:value" and joined by ',', so no
    /// output holds '?', the save's field separator.
    /// </summary>
    public static class Globals
    {
        public static string[] convertAllIntToString(int[] values)
        {
            string[] result = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = values[i].ToString();
            }
            return result;
        }

        public static int[] convertAllStringToInt(string[] values)
        {
            int[] result = new int[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = int.Parse(values[i]);
            }
            return result;
        }

        public static string ConvertIntAndIntDictToString(Dictionary<int, int> dict)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var pair in dict)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append(pair.Key).Append(":").Append(pair.Value);
            }
            return sb.ToString();
        }

        public static Dictionary<int, int> ConvertStringToIntToIntOfDict(string str)
        {
            Dictionary<int, int> dict = new Dictionary<int, int>();
            if (string.IsNullOrEmpty(str))
            {
                return dict;
            }
            foreach (string item in str.Split(','))
            {
                string[] pair = item.Split(':');
                dict[int.Parse(pair[0])] = int.Parse(pair[1]);
            }
            return dict;
        }

        public static string ConvertIntBoolDictionaryToString(Dictionary<int, bool> dict)
        {
            Dictionary<int, int> numbers = new Dictionary<int, int>();
            foreach (var pair in dict)
            {
                numbers.Add(pair.Key, pair.Value ? 1 : 0);
            }
            return ConvertIntAndIntDictToString(numbers);
        }

        public static Dictionary<int, bool> ConvertStringToIntBoolDictionary(string str)
        {
            Dictionary<int, bool> dict = new Dictionary<int, bool>();
            foreach (var pair in ConvertStringToIntToIntOfDict(str))
            {
                dict.Add(pair.Key, pair.Value == 1);
            }
            return dict;
        }
    }
}
