/*
 * Shows the level result. After the open animation, a coroutine lights one star at a time, then
 * unlocks the buttons and shows the friends bar for the level. If the level is not yet synced,
 * that bar appears only after the levels have been uploaded. Restart and map clicks are ignored
 * until the animation has finished.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WinWindow : Window
{
    public event Action clickRestartButtonEvent;
    public event Action clickMapButtonEvent;

    [SerializeField]
    private UiStar[] uiStars;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private UiLevelFrendBar uiLevelFrendBar;

    private int stars;
    private int score;
    private Level level;
    private bool isButtonAccess;
    /// <summary>
    /// Kept so that OnEnable can resume the same star animation after the object is reactivated,
    /// because Unity stops coroutines on deactivation.
    /// </summary>
    private IEnumerator animationIEnumerator;

    private void OnEnable()
    {
        if (animationIEnumerator != null)
        {
            StartCoroutine(animationIEnumerator);
        }
    }

    public void Show(int stars, int score, Level level, bool animation = true)
    {
        base.Show(animation);
        this.stars = stars;
        this.score = score;
        this.level = level;
        // Buttons stay locked until Animation finishes, and the stars are reset because the
        // coroutine turns them on again.
        isButtonAccess = false;

        for (var loop = 0; loop < uiStars.Length; loop++)
        {
            uiStars[loop].IsOn = false;
        }
        scoreText.text = "счет: " + this.score;
        uiLevelFrendBar.Hide();
    }

    public override void Hide(bool animation = true)
    {
        base.Hide(animation);
        clickRestartButtonEvent = null;
        clickMapButtonEvent = null;
    }

    public override void OnEndShowAnimation()
    {
        base.OnEndShowAnimation();
        animationIEnumerator = Animation(stars);
        StartCoroutine(animationIEnumerator);
    }

    public void ShowLevelFrendBar()
    {
        // The friends bar is shown only when an access token is stored.
        if (!string.IsNullOrEmpty(Player.AccessToken))
        {
            uiLevelFrendBar.Show(level.index);
        }
    }

    public void OnClickRestartButton()
    {
        if (!isButtonAccess)
        {
            return;
        }

        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);
        if (clickRestartButtonEvent != null)
        {
            clickRestartButtonEvent();
        }
    }

    public void OnClickMapButton()
    {
        if (!isButtonAccess)
        {
            return;
        }

        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);
        if (clickMapButtonEvent != null)
        {
            clickMapButtonEvent();
        }
    }

    private IEnumerator Animation(int stars)
    {
        yield return new WaitForSeconds(1f);

        // stars must not exceed uiStars.Length or the length of Config.SOUND_STARTS. For example,
        // 3 stars take 1 + 3×0.4 + 1 = 3.2 seconds before the buttons unlock.
        for (var loop = 0; loop < stars; loop++)
        {
            AudioManager.Instance.PlaySound(Config.SOUND_STARTS[loop]);
            uiStars[loop].IsOn = true;
            yield return new WaitForSeconds(0.4f);
        }
        yield return new WaitForSeconds(1f);
        isButtonAccess = true;

        // An unsynced level is uploaded first, so the friends bar reflects the new result.
        if (!level.IsSync)
        {
            NetworkController.Instance.UploadLevels(() =>
            {
                ShowLevelFrendBar();
            });
        }
        else
        {
            ShowLevelFrendBar();
        }
    }
}
