/*
 * Plays DOTween fade and scale transitions on UI panels while blocking clicks on the whole UI. It
 * is a plain singleton whose constructor looks up CanvasUIRoot once and finds or adds a
 * CanvasGroup there. blocksRaycasts on that group is set false at the start of each panel
 * transition and true again in the completion callback, just before onComplete. If CanvasUIRoot is
 * missing, an error is logged and canvasGroup stays null.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class UITransitionManager : Singleton<UITransitionManager>
{
    private CanvasGroup canvasGroup;
    public UITransitionManager()
    {
        Init();
    }

    private void Init()
    {
        GameObject canvasUIRoot = GameObject.Find("CanvasUIRoot");
        if (canvasUIRoot == null)
        {
            EditorDebug.LogError("场景中找不到名为" + "CanvasUIRoot".ChangeColor(ColorType.red) + "的节点");
            return;
        }

        canvasGroup = canvasUIRoot.GetComponent<CanvasGroup>();
        if (!canvasGroup)
        {
            canvasGroup = canvasUIRoot.AddComponent<CanvasGroup>();
        }
    }    
    
    public void ShowSinglePanel(GameObject panel, UnityAction onComplete, float duration = 0.2f)
    {
        panel.gameObject.SetActive(true); //此时显示的panel没有缩放大小，需要缩放，才能正确的显示过渡的动画效果
        // From() animates from 0.85 back to the current scale, which HideSinglePanel leaves at 1.
        panel.transform.DOScale(0.85f, duration).From();
        canvasGroup.blocksRaycasts = false; //缩放动画时不可操作 相机视角 面板上的任意按钮 过渡后允许操作
        CanvasGroup panelCanvasGroup = panel.GetComponent<CanvasGroup>();
        if (!panelCanvasGroup)
        {
            panelCanvasGroup = panel.AddComponent<CanvasGroup>();
        }
        // Alpha is forced to 0 so the fade always starts from invisible, even for a panel shown
        // before.
        panelCanvasGroup.alpha = 0f;
        panelCanvasGroup.DOFade(1, duration).OnComplete(() =>
        {
            canvasGroup.blocksRaycasts = true;
            onComplete?.Invoke();
        });
    }    
    
    public void ShowNextPanel(GameObject lastPanel, GameObject nextPanel, UnityAction onComplete, float duration = 0.2f)
    {
        canvasGroup.blocksRaycasts = false; 
        CanvasGroup nextPanelCanvasGroup = nextPanel.GetComponent<CanvasGroup>();
        if (!nextPanelCanvasGroup)
        {
            nextPanelCanvasGroup = nextPanel.AddComponent<CanvasGroup>();
        }
        nextPanelCanvasGroup.alpha = 0f;    //此时打开面板透明值为0
        CanvasGroup lastPanelCanvasGroup = lastPanel.GetComponent<CanvasGroup>();
        if (!lastPanelCanvasGroup)
        {
            lastPanelCanvasGroup = lastPanel.AddComponent<CanvasGroup>();
        }
        Sequence sequence = DOTween.Sequence();
        //添加动画效果
        sequence.Append(nextPanelCanvasGroup.DOFade(1, duration));
        // Join runs both fades together; the previous panel is only faded to 0, not deactivated.
        sequence.Join(lastPanelCanvasGroup.DOFade(0, duration));
        sequence.OnComplete(() =>
        {
            canvasGroup.blocksRaycasts = true;
            onComplete?.Invoke();
        });
    }
    public void HideSinglePanel(GameObject panel, UnityAction onComplete, float duration = 0.2f)
    {
        // The shrink to 0.85 and the fade share the same duration, and the fade's callback ends
        // the transition.
        panel.transform.DOScale(0.85f, duration);
        canvasGroup.blocksRaycasts = false;
        CanvasGroup panelCanvasGroup = panel.GetComponent<CanvasGroup>();
        if (!panelCanvasGroup)
        {
            panelCanvasGroup = panel.AddComponent<CanvasGroup>();
        }
        panelCanvasGroup.DOFade(0, duration).OnComplete(() =>
        {
            // Scale goes back to 1 so that a later ShowSinglePanel grows the panel to full size.
            panel.transform.localScale = Vector3.one;
            panel.gameObject.SetActive(false);
            canvasGroup.blocksRaycasts = true;
            onComplete?.Invoke();
        });
    }
    public void AppendDoTween(Transform target, UnityAction onComplete = null)
    {
        // Starts at 70% and grows to full size in 0.2 s with an overshoot ease; input is not
        // blocked during this tween.
        target.localScale = Vector3.one * 0.7f;
        target.DOScale(1f, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            onComplete?.Invoke();
        });
    }
}
