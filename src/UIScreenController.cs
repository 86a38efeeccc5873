using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one screen at a time and a stack of popups above it; a queued popup waits until the open
/// one closes. Screens are the scene's, found by their object names.
/// </summary>
public class UIScreenController : MonoBehaviour
{
    private static UIScreenController _instance;
    public static UIScreenController Instance
    {
        get
        {
            return _instance;
        }
    }

    [SerializeField]
    private UIBaseScreen[] screens;

    private UIBaseScreen currentScreen;
    private List<UIBaseScreen> popups = new List<UIBaseScreen>();
    private Queue<string> queuedPopups = new Queue<string>();

    private void Awake()
    {
        _instance = this;
    }

    private UIBaseScreen Find(string name)
    {
        for (int i = 0; i < screens.Length; i++)
        {
            if (screens[i].gameObject.name == name)
            {
                return screens[i];
            }
        }
        Debug.Log("No screen " + name);
        return null;
    }

    private UIBaseScreen Top
    {
        get
        {
            return popups.Count > 0 ? popups[popups.Count - 1] : currentScreen;
        }
    }

    public void PushScreen(string name)
    {
        UIBaseScreen screen = Find(name);
        if (currentScreen != null)
        {
            currentScreen.Hide();
        }
        currentScreen = screen;
        screen.Show();
    }

    public void PushPopup(string name)
    {
        UIBaseScreen popup = Find(name);
        if (Top != null)
        {
            Top.LooseFocus();
        }
        popups.Add(popup);
        popup.Show();
    }

    public void QueuePopup(string name)
    {
        if (popups.Count == 0)
        {
            PushPopup(name);
            return;
        }
        queuedPopups.Enqueue(name);
    }

    /// <summary>
    /// Hides the top popup; the one below gains focus and the next queued popup shows.
    /// </summary>
    public void ClosePopup(System.Action onClosed)
    {
        if (popups.Count > 0)
        {
            UIBaseScreen popup = popups[popups.Count - 1];
            popups.RemoveAt(popups.Count - 1);
            popup.Hide();
            if (Top != null)
            {
                Top.GainFocus();
            }
        }
        if (queuedPopups.Count > 0)
        {
            PushPopup(queuedPopups.Dequeue());
        }
        if (onClosed != null)
        {
            onClosed();
        }
    }
}
