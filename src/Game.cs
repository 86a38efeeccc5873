using UnityEngine;
using Cultivate;

/// <summary>
/// The scene's first object: loads the saved game, or starts a new one, then shows the title
/// screen.
/// </summary>
public class Game : MonoBehaviour
{
    private static Game _instance;
    public static Game Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Set when a tap on the character opens its panel from the room.
    /// </summary>
    public bool isModelToPanel;

    private void Awake()
    {
        _instance = this;
        // InitNew comes first even for a saved game: Load keeps what an empty field of the save
        // leaves, so a new game's values stand there.
        DataBase.Instance.InitNew();
        string saved = PlayerPrefsDict.GetString("DataBase");
        if (saved != "")
        {
            DataBase.Instance.Load(saved);
        }
    }

    private void Start()
    {
        UIScreenController.Instance.PushScreen("CoverUI");
    }
}
