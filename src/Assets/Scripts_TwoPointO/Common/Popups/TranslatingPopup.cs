/*
 * Popup that slides in from an off-screen point and back out to it through a TweenPosition. Before
 * each Display or Hide, SetCorrectFrom recomputes the tween's start point from the UIRoot scaling
 * mode, the chosen origins and the Bg size. The popup counts as visible whenever it is moving or
 * is not sitting at that start point.
 */
using UnityEngine;

[RequireComponent(typeof(TweenPosition))]
public abstract class TranslatingPopup : TweeningPopup<TweenPosition>
{
    #region Integration
    public UIBasicSprite Bg;
    #endregion

    public enum E_HorizontalOrigin
    {
        Center,
        Right,
        Left
    }

    public enum E_VerticalOrigin
    {
        Center,
        Top,
        Down
    }

    public E_HorizontalOrigin HorizontalOrigin;

    public E_VerticalOrigin VerticalOrigin;

    #region TweeningPopup
    public override TweenPosition Tweener
    {
        get
        {
            return _mainTweener as TweenPosition;
        }
    }

    public override bool _Visible
    {
        get
        {
            return Tweener.enabled || _transform.localPosition != Tweener.from;
        }
    }

    public override void Display()
    {
        // The start point must be set before the base call starts the tween, because the tween
        // plays from it.
        SetCorrectFrom();
        base.Display();
    }

    public override void Hide()
    {
        SetCorrectFrom();
        base.Hide();
    }
    #endregion

    private void SetCorrectFrom()
    {
        float horizontalOffsetFromCenter = 0;
        float verticalOffsetFromCenter = 0;

        UIRoot root = FindObjectOfType<UIRoot>();
        if(root == null)
        {
            // Without a UIRoot, the start point keeps its old value and the display or hide still
            // goes ahead.
            TPDebug.LogError("TweeningPopups can't work without a UIRoot.", this);
            return;
        }

        // DETERMINE OFFSET
        if(root.scalingStyle == UIRoot.Scaling.Flexible)
        {
            // HORIZONTAL
            if(HorizontalOrigin != E_HorizontalOrigin.Center && Bg != null)
            {
                // Half of the screen width plus the Bg width places the Bg just past the edge. For
                // example, a 1920-wide screen and a 400-wide Bg give 1160 for Right and -1160 for
                // Left.
                horizontalOffsetFromCenter = (Screen.width + Bg.width) * ((HorizontalOrigin == E_HorizontalOrigin.Right) ? 0.5f : -0.5f);
            }

            // VERTICAL
            if(VerticalOrigin != E_VerticalOrigin.Center && Bg != null)
            {
                verticalOffsetFromCenter = (Screen.height + Bg.height) * ((VerticalOrigin == E_VerticalOrigin.Top) ? 0.5f : -0.5f);
            }
        }
        else
        {
            // HORIZONTAL
            if(HorizontalOrigin != E_HorizontalOrigin.Center && Bg != null)
            {
                // Manual height times the aspect ratio gives one full virtual width; for example,
                // manualHeight 1080 on a 1920x1080 screen gives 1920 for Right and -1920 for Left.
                horizontalOffsetFromCenter = (root.manualHeight * ((float)Screen.width / (float)Screen.height)) * ((HorizontalOrigin == E_HorizontalOrigin.Right) ? 1 : -1);
            }

            // VERTICAL
            if(VerticalOrigin != E_VerticalOrigin.Center && Bg != null)
            {
                verticalOffsetFromCenter = root.manualHeight * ((VerticalOrigin == E_VerticalOrigin.Top) ? 1 : -1);
            }
        }

        // SET FROM
        if(horizontalOffsetFromCenter != 0 || verticalOffsetFromCenter != 0)
        {
            // When both offsets are zero (centred origins or no Bg), the start point keeps its
            // inspector value; z is always kept.
            Tweener.from = new Vector3(horizontalOffsetFromCenter, verticalOffsetFromCenter, Tweener.from.z);
        }
    }
}
