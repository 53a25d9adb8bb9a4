// Stand-in for NGUI: widgets, panels and the root as holders of their values (no drawing), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;
    public abstract float alpha { get; set; }
    public virtual Vector3[] localCorners => new Vector3[4];

    public virtual Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < c.Length; ++i) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>
    /// Both do nothing here, so anchored widgets stay where they were put; in NGUI, UpdateAnchors
    /// moves the rect to follow its anchors.
    /// </summary>
    public void ParentHasChanged() { }
    public void UpdateAnchors() { }
}

public class UIDrawCall
{
    public int finalRenderQueue = 3000;
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Pivot pivot = Pivot.Center;
    public int depth;
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    UIDrawCall mDrawCall;
    Material mMaterial;

    public override float alpha { get => color.a; set => color.a = value; }
    public virtual Material material { get => mMaterial; set => mMaterial = value; }
    public virtual Texture mainTexture { get => null; set { } }
    /// <summary>
    /// This is never null here: each widget gets its own draw call with the fixed queue 3000. NGUI
    /// leaves it null until a panel has drawn the widget.
    /// </summary>
    public UIDrawCall drawCall => mDrawCall ??= new UIDrawCall();
    public Vector4 drawRegion => new Vector4(0f, 0f, 1f, 1f);

    // Left, bottom, right, top of the widget in its own space, from its pivot and size.
    public Vector4 drawingDimensions
    {
        get
        {
            int p = (int)pivot;
            float x0 = -(p % 3) * 0.5f * width, y0 = -(2 - p / 3) * 0.5f * height;
            return new Vector4(x0, y0, x0 + width, y0 + height);
        }
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 d = drawingDimensions;
            return new[] { new Vector3(d.x, d.y), new Vector3(d.x, d.w), new Vector3(d.z, d.w), new Vector3(d.z, d.y) };
        }
    }

    public Vector3 worldCenter
    {
        get
        {
            Vector4 d = drawingDimensions;
            return transform.TransformPoint(new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f));
        }
    }

    /// <summary>
    /// This leaves size and position as they are; NGUI snaps them to whole pixels.
    /// </summary>
    public void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    public float fillAmount = 1f;
    public Flip flip = Flip.Nothing;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
    /// <summary>
    /// This only checks that a name is set; NGUI also needs the sprite to exist in the atlas.
    /// </summary>
    public bool isValid => !string.IsNullOrEmpty(spriteName);
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    public override Texture mainTexture { get => mTexture; set => mTexture = value; }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    public string text { get => mText; set => mText = value ?? ""; }
    /// <summary>
    /// This is the text unchanged; NGUI's is the text after wrapping to fit the label.
    /// </summary>
    public string processedText => mText;
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    public int depth;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 1280f, 720f);
    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }

    public override Vector3[] localCorners
    {
        get
        {
            float x0 = baseClipRegion.x - baseClipRegion.z * 0.5f, y0 = baseClipRegion.y - baseClipRegion.w * 0.5f;
            float x1 = x0 + baseClipRegion.z, y1 = y0 + baseClipRegion.w;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour
{
    public UIAtlas atlas;
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public static List<UIRoot> list = new List<UIRoot>();
    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    // Sends the message to every object under every enabled root.
    public static void Broadcast(string funcName)
    {
        list.RemoveAll(r => r == null);
        foreach (UIRoot root in list.ToArray())
            if (root != null) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }
}

// Cycles the frames of a UI2DSprite (or SpriteRenderer) on the same object.
public class UI2DSpriteAnimation : MonoBehaviour
{
    public int framerate = 20;
    public bool ignoreTimeScale = true;
    public bool loop = true;
    public Sprite[] frames;
    bool mActive = true;
    int mIndex;
    float mUpdate;

    public bool isPlaying => enabled && mActive;
    public void Play() { mActive = true; enabled = true; }
    public void Pause() { mActive = false; }

    void Update()
    {
        if (!mActive || frames == null || frames.Length < 2 || framerate == 0) return;
        mUpdate += ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float step = 1f / Mathf.Abs(framerate);
        while (mUpdate >= step)
        {
            mUpdate -= step;
            if (++mIndex >= frames.Length) { if (!loop) { mIndex = frames.Length - 1; mActive = false; break; } mIndex = 0; }
        }
        UI2DSprite s = GetComponent<UI2DSprite>();
        if (s != null) s.sprite2D = frames[mIndex];
        else { SpriteRenderer r = GetComponent<SpriteRenderer>(); if (r != null) r.sprite = frames[mIndex]; }
    }
}
