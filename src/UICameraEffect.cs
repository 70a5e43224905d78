/*
 * Plays a full-screen colour flash by tweening the alpha of one of two overlay widgets in and back
 * out, then hiding it. StartColor drives the sprite overlay and StartEmitColor the texture
 * overlay. Both pass through HotweenInAndOut, which chains a fade-in tween to a fade-out tween.
 * The shared tweening flag blocks a second effect from starting until OnEndHotween clears it when
 * the fade-out completes.
 */
using DG.Tweening;
using UnityEngine;

public class UICameraEffect : UIController
{
    public enum ShowType
    {
        Spark,
        Texture
    }

    public UISprite sprite_Spark;
    public UITexture sprite_Texture;
    /// <summary>
    /// Set when a flash starts and cleared only in OnEndHotween, so each Start call made while a
    /// flash is running is ignored.
    /// </summary>
    private bool tweening = false;
    public Color fadeColor = Color.white;

    /// <summary>
    /// Both overlays start transparent and disabled, so nothing is drawn until a Start call enables
    /// one of them.
    /// </summary>
    protected override void OnLoadComplete() {
        base.OnLoadComplete();

        sprite_Spark.alpha = 0;
        sprite_Spark.enabled = false;

        sprite_Texture.alpha = 0;
        sprite_Texture.enabled = false;
    }

    protected override void OnOpenUI( bool callByPrevius, params object[] paramList ) {
        base.OnOpenUI( callByPrevius, paramList);
    }

    /// <summary>
    /// Runs from the fade-out tween's completion callback. It releases the tweening lock and
    /// disables only the overlay that the given type used.
    /// </summary>
    public void OnEndHotween(ShowType type) {
        tweening = false;

        if (type == ShowType.Spark) {
            sprite_Spark.enabled = false;
        } else {
            sprite_Texture.enabled = false;
        }
    }

    /// <summary>
    /// Opens this UI first if it is hidden, so the flash is drawn even when the effect is triggered
    /// from elsewhere.
    /// </summary>
    public void StartEmitColor(Color color, float time, Ease frontEase, Ease backEase)
    {
        if (tweening)
            return;
        if (!isVisible)
            UIs.OpenUI<UICameraEffect>();

        sprite_Texture.enabled = true;

        HotweenInAndOut(sprite_Texture, color, time, frontEase, backEase, ShowType.Texture);
    }
    public void StartColor(Color color, float time, Ease frontEase, Ease backEase) {
        if (tweening)
            return;
        if (!isVisible)
            UIs.OpenUI<UICameraEffect>();

        sprite_Spark.enabled = true;

        HotweenInAndOut(sprite_Spark, color, time, frontEase, backEase, ShowType.Spark);
    }

    /// <summary>
    /// Fades in to the full colour, then fades to the same RGB with zero alpha, so the tint does
    /// not shift while it vanishes.
    /// </summary>
    private void HotweenInAndOut(UIBasicSprite sprite, Color color, float time, Ease frontEase, Ease backEase, ShowType type)
    {
        tweening = true;

        enabled = true;

        // The fade-in uses half of time, but the fade-out below uses the whole of time. With time
        // = 1, the flash rises over 0.5 s and fades over 1 s.
        float duration = time / 2;
        TweenCallback callback = delegate()
        {
            TweenCallback backCallback = delegate()
            {
                OnEndHotween(type);
            };
                    
            DOTween.To(() => sprite.color,
                    x => sprite.color = x,
                    new Color(color.r, color.g, color.b, 0),
                    time).SetEase(backEase).OnComplete(backCallback);
        };

        HotweenColorChange(sprite, color, frontEase, duration, callback);
    }

    /// <summary>
    /// Tweens the sprite's colour toward the target, attaching the callback only when one is given.
    /// </summary>
    private void HotweenColorChange(UIBasicSprite sprite ,Color color, Ease ease, float duration, TweenCallback callback)
    {
        if (callback != null)
        {
            DOTween.To(() => sprite.color,
                    x => sprite.color = x,
                    color,
                    duration).SetEase(ease).OnComplete(callback);
        }
        else
        {
            DOTween.To(() => sprite.color,
                    x => sprite.color = x,
                    color,
                    duration).SetEase(ease);
        }
    }
}
