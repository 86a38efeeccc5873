// Stand-in for the NGUI-style UI kit: the widgets, tween, drag effect, springs and UI raycast that
// the game's scripts call, written from those calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public float alpha = 1f;
}

/// <summary>Scales its object from `from` to `to` over duration seconds, a step each frame.</summary>
public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.one;
    public float duration = 0.3f;
    private float factor;
    private bool playing;

    public void ResetToBeginning()
    {
        factor = 0f;
        transform.localScale = from;
    }

    public void PlayForward()
    {
        playing = true;
        enabled = true;
    }

    private void Update()
    {
        if (!playing)
        {
            return;
        }
        factor = Math.Min(1f, factor + RealTime.deltaTime / duration);
        transform.localScale = Vector3.Lerp(from, to, factor);
        playing = factor < 1f;
    }
}

public class UIDragObject : MonoBehaviour
{
    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring
    }
}

public static class RealTime
{
    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }
}

public static class NGUIMath
{
    /// <summary>Moves from toward to by the share 1 - e^(-strength * deltaTime), whatever the frame rate.</summary>
    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        return from + (to - from) * (1f - (float)Math.Exp(-strength * deltaTime));
    }

    /// <summary>This frame's travel; velocity decays toward 0 by the same share, so the travels add up to it.</summary>
    public static float SpringDampen(ref float velocity, float strength, float deltaTime)
    {
        float travel = velocity * (1f - (float)Math.Exp(-strength * deltaTime));
        velocity -= travel;
        return travel;
    }
}

/// <summary>Marks a camera that sees the UI: colliders on its object's layer are UI.</summary>
public class UICamera : MonoBehaviour
{
    private static readonly List<UICamera> cameras = new List<UICamera>();

    private void Awake()
    {
        cameras.Add(this);
    }

    /// <summary>True when a UI collider lies under the screen point.</summary>
    public static bool Raycast(Vector3 inPos)
    {
        foreach (UICamera uiCamera in cameras)
        {
            Camera camera = uiCamera.GetComponent<Camera>();
            RaycastHit hit;
            if (uiCamera.gameObject.activeInHierarchy && camera != null
                && Physics.Raycast(camera.ScreenPointToRay(inPos), out hit, float.MaxValue, 1 << uiCamera.gameObject.layer))
            {
                return true;
            }
        }
        return false;
    }
}
