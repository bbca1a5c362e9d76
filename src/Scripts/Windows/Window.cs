/*
 * Base for modal windows. Show starts CreateBg, which renders the current camera into an RGB565
 * RenderTexture. It shows that snapshot as the window's background and pushes the window onto
 * WindowManager's stack. It then plays the show animation or finishes at once. Hide plays the hide
 * animation or goes straight to OnEndHideAnimation. That method pops the window, frees the
 * snapshot and deactivates it. The animator is enabled only while a show or hide animation runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public abstract class Window : BaseMonoBehaviour {

    [SerializeField]
    private Image bgImage = null;
    [SerializeField]
    private Transform panelTransform = null;

    [SerializeField]
    private Animator animator = null;
    private Coroutine createBgCoroutine = null;
    private bool isCloneBgMaterial = false;

    public event System.Action endShowAnimationEvent;
    public event System.Action endHideAnimationEvent;

    private RenderTexture renderTexture = null;

    private int showHash = Animator.StringToHash("ShowAnimation");
    private int hideHash = Animator.StringToHash("HideAnimation");

    private Vector3 panelPosition = Vector3.zero;

    /// <summary>
    /// A window still animating in or out counts as not shown, since the animator is enabled then.
    /// </summary>
    public virtual bool IsShow() {
        if (gameObject.activeSelf && animator.enabled == false) {
            return true;
        }
        else {
            return false;
        }
    }

    public virtual void Show(bool animation = true) {
        if (gameObject.activeSelf) {
            return;
        }
        // The panel's rest position is captured on first show; OnEndShowAnimation puts the panel
        // back there.
        if (panelPosition == Vector3.zero) {
            panelPosition = panelTransform.position;
        }
        gameObject.SetActive(true);
        animator.enabled = false;
        createBgCoroutine = StartCoroutine(CreateBg(animation));
    }

    public virtual void Hide(bool animation = true) {
        if (animation == true) {
            animator.enabled = true;
            animator.PlayInFixedTime(hideHash);
        }
        else {
            OnEndHideAnimation();
        }
        // Show listeners are dropped so they cannot fire after a hide has begun.
        endShowAnimationEvent = null;
    }

    public virtual void OnEndShowAnimation() {
        bgImage.color = Config.COLOR_BG;
        panelTransform.position = panelPosition;
        animator.enabled = false;
        System.GC.Collect();
        if (endShowAnimationEvent != null) {
            endShowAnimationEvent();
        }
    }

    public virtual void OnEndHideAnimation() {
        // A running CreateBg means the window was never added to the manager, so only the
        // coroutine is stopped. Otherwise the window is popped from the stack.
        if (createBgCoroutine != null) {
            StopCoroutine(createBgCoroutine);
            createBgCoroutine = null;
        }
        else {
            WindowManager.Instance.Remove(this);
        }
        Destroy(renderTexture);
        renderTexture = null;
        animator.enabled = false;
        gameObject.SetActive(false);
        System.GC.Collect();
        if (endHideAnimationEvent != null) {
            endHideAnimationEvent();
        }
        // Hide listeners are one-shot: they are cleared after firing.
        endHideAnimationEvent = null;
    }

    private System.Collections.IEnumerator CreateBg(bool animation = true) {
        bgImage.enabled = false;
        panelTransform.gameObject.SetActive(false);
        // The snapshot is taken after the frame in which this window's image and panel were
        // hidden.
        yield return new WaitForEndOfFrame();
        renderTexture = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.RGB565);
        CameraController.currCamera.targetTexture = renderTexture;
        CameraController.currCamera.Render();
        CameraController.currCamera.targetTexture = null;
        // The material is cloned once per window so that setting mainTexture does not alter the
        // shared material asset.
        if (!isCloneBgMaterial) {
            bgImage.material = Instantiate(bgImage.material);
            isCloneBgMaterial = true;
        }
        bgImage.material.mainTexture = renderTexture;
        bgImage.enabled = true;
        panelTransform.gameObject.SetActive(true);
        // Adding happens after the render, so the snapshot still includes the scene before the
        // culling mask is narrowed.
        WindowManager.Instance.Add(this);
        createBgCoroutine = null;
        if (animation == true) {
            animator.enabled = true;
            animator.PlayInFixedTime(showHash);
        }
        else {
            OnEndShowAnimation();
        }
    }
}
