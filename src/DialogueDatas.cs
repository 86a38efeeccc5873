/*
 * Reads the Dialogue text resource into one string per line; lines stays null until Load has run.
 */
using UnityEngine;

namespace Dialogue
{
    /// <summary>
    /// The story lines that StoryPanel plays, read from Resources/Dialogue.txt.
    /// </summary>
    public class DialogueDatas
    {
        private static DialogueDatas _instance;
        public static DialogueDatas Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DialogueDatas();
                }
                return _instance;
            }
        }

        public string[] lines;

        public void Load()
        {
            // A closing newline is trimmed away, so it adds no empty last entry; text with \r\n
            // endings keeps a \r at the end of each line.
            lines = Resources.Load<TextAsset>("Dialogue").text.Trim().Split('\n');
        }
    }
}
