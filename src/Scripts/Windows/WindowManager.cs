/*
 * Keeps a stack of open windows. Add hides every earlier window and makes the camera draw only the
 * "Window" layer. Remove pops a window, then reactivates the new top or, when the stack is empty,
 * restores the mask -1, which means all layers. It also finds serialized windows by type and holds
 * the preloader and top bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowManager : MonoBehaviour {

    [SerializeField]
    private Window[] windows = null;
    [SerializeField]
    private UiPreloader uiPreloader = null;
    [SerializeField]
    private UiTopBar uiTopBar = null;
    private static WindowManager instance;
    public static WindowManager Instance { get; private set; }
    List<Window> windowList = new List<Window>();

    void Awake() {
        Instance = this;
    }

    public T GetWindow<T>() where T : Window {
        for (int i = 0; i < windows.Length; i++) {
            // Returns the first serialized window of type T or a subtype, in array order; null if
            // none matches.
            if (windows[i] is T) {
                return (T)windows[i];
            }
        }
        return null; 
    }

    public UiPreloader GetPreloader() {
        return uiPreloader;
    }

    public UiTopBar GetTopBar() {
        return uiTopBar;
    }

    /// <summary>
    /// Добавление нового окна в стек
    /// </summary>
    public void Add(Window window) {
        // While any window is open, the scene behind is not drawn; each window shows its own
        // snapshot instead.
        CameraController.currCamera.cullingMask = 1 << LayerMask.NameToLayer("Window");
        for (int i = 0; i < windowList.Count; i++) {
            windowList[i].gameObject.SetActive(false);
        }
        windowList.Add(window);
    }

    /// <summary>
    /// Удаление одного окна из стека
    /// </summary>
    public void Remove(Window window) {
        // Removing a window that is not in the list changes nothing before the top is re-shown.
        windowList.Remove(window);
        if (windowList.Count > 0) {
            windowList[windowList.Count - 1].gameObject.SetActive(true);
        }
        else {
            CameraController.currCamera.cullingMask = -1;
        }
    }

    /// <summary>
    /// Удаление всех окон из стека
    /// </summary>
    public void RemoveAll() {
        for (int i = 0; i < windowList.Count; i++) {
            if (windowList[i].gameObject != null) {
                windowList[i].gameObject.SetActive(false);
            }
        }
        windowList.Clear();
        CameraController.currCamera.cullingMask = -1;
    }
}
