using UnityEngine;

/// <summary>
/// A screen or popup that UIScreenController shows and hides by its object's name.
/// </summary>
public class UIBaseScreen : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void GainFocus()
    {
    }

    public virtual void LooseFocus()
    {
    }
}
