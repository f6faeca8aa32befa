using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A tween set up in the inspector on its own object: the kind, its group, delay, duration, ease and
/// the from and to values. Playing it sets the from value and tweens to the to value.
/// </summary>
public class IPTweener : MonoBehaviour
{
    public AnimationType animationType = AnimationType.None;
    public TweenGroup tweenGroup = TweenGroup.Default;
    public float delay = 0f;
    public float duration = 0.5f;
    public Ease ease = Ease.Linear;

    // Move, LocalMove, Rotate, LocalRotate and Scale
    public Vector3 from;
    public Vector3 to;
    // Color
    public Color fromColor = Color.white;
    public Color toColor = Color.white;
    // Fade (alpha) and Fill (amount)
    public float fromValue = 0f;
    public float toValue = 1f;
    // Text: typed in from empty
    public string toText = "";

    public void PlayTween()
    {
        // A Stop tween jumps to its end at once.
        bool isStop = tweenGroup == TweenGroup.Stop;
        float tweenDelay = isStop ? 0f : delay;
        float tweenDuration = isStop ? 0f : duration;

        Tween tween = null;
        switch (animationType)
        {
            case AnimationType.Move:
                transform.position = from;
                tween = transform.DOMove(to, tweenDuration);
                break;
            case AnimationType.LocalMove:
                transform.localPosition = from;
                tween = transform.DOLocalMove(to, tweenDuration);
                break;
            case AnimationType.Rotate:
                transform.eulerAngles = from;
                tween = transform.DORotate(to, tweenDuration);
                break;
            case AnimationType.LocalRotate:
                transform.localEulerAngles = from;
                tween = transform.DOLocalRotate(to, tweenDuration);
                break;
            case AnimationType.Scale:
                transform.localScale = from;
                tween = transform.DOScale(to, tweenDuration);
                break;
            case AnimationType.Color:
                Graphic graphic = GetComponent<Graphic>();
                if (graphic != null)
                {
                    graphic.color = fromColor;
                    tween = graphic.DOColor(toColor, tweenDuration);
                }
                else
                {
                    Material material = GetComponent<Renderer>().material;
                    material.color = fromColor;
                    tween = material.DOColor(toColor, tweenDuration);
                }
                break;
            case AnimationType.Fade:
                Graphic fadeGraphic = GetComponent<Graphic>();
                Color colour = fadeGraphic.color;
                colour.a = fromValue;
                fadeGraphic.color = colour;
                tween = fadeGraphic.DOFade(toValue, tweenDuration);
                break;
            case AnimationType.Text:
                Text text = GetComponent<Text>();
                text.text = "";
                tween = text.DOText(toText, tweenDuration);
                break;
            case AnimationType.Fill:
                Image image = GetComponent<Image>();
                image.fillAmount = fromValue;
                tween = image.DOFillAmount(toValue, tweenDuration);
                break;
        }

        if (tween != null)
        {
            tween.SetDelay(tweenDelay).SetEase(ease);
        }
    }

    /// <summary>
    /// Plays only when the group asked for is this tween's own group.
    /// </summary>
    public void PlayTween(TweenGroup group)
    {
        if (group == tweenGroup)
        {
            PlayTween();
        }
    }
}
