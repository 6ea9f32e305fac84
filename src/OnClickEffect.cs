/*
 * Gives press feedback: pointer down shrinks the object to 0.7 scale over 0.1 s, and release
 * springs it back to 1. The previous tween is killed first so that overlapping presses don't
 * fight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class OnClickEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Tween tween;
    public void OnPointerDown(PointerEventData eventData)
    {
        tween?.Kill();
        tween=transform.DOScale(0.7f, 0.1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        tween?.Kill();
        tween=transform.DOScale(1f,0.1f).SetEase(Ease.OutBack);
    }
}
