/*
 * Runs a prize wheel window. A spin is paid for with a ticket or, when the player has none, with
 * coins, and starts the Animation coroutine. The prize is drawn at random from weighted chances
 * before the wheel moves. The wheel then accelerates and coasts until stopped, and eases onto that
 * prize's angle. The running coroutine is kept in animationIEnumerator: it blocks closing and is
 * resumed in OnEnable, and it is cleared just before the prize is granted and the spin buttons
 * return.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerWindow : Window
{
    /// <summary>
    /// Prize order must match the indices of chancePrizes and anglePrizes, because Animation casts
    /// a loop index to E_Prize and indexes anglePrizes by the prize.
    /// </summary>
    public enum E_Prize
    {
        BoostSwap,
        Coins_5,
        Coins_200,
        Coins_10,
        BoostRemove,
        Coins_100,
        BoostFind,
        BoostsAll,
        BoostBreak,
        Coins_50,

        Count
    }

    public event Action clickCloseButtonEvent;

    [SerializeField]
    private GameObject spinButtonGameObject;

    [SerializeField]
    private GameObject spinCoinsButtonGameObject;

    [SerializeField]
    private GameObject stopButtonGameObject;

    [SerializeField]
    private UiBoost[] uiBoosts;

    [SerializeField]
    private RectTransform whellRectTransform;

    [SerializeField]
    private RectTransform pointerRectTransform;

    [SerializeField]
    private AnimationCurve accelerateAnimationCurve;

    [SerializeField]
    private PrizeWindow prizeWindow;

    /// <summary>
    /// Set by the stop button or by the five-second timeout in Animation. It only ends the spin
    /// phase once speed has reached speedMax.
    /// </summary>
    private bool isStop;

    /// <summary>
    /// Weights per prize, in E_Prize order, summing to 1. Animation walks a running total, for
    /// example rnd 0.2 gives totals 0.15, 0.18, 0.19, 0.34, so it picks index 3, Coins_10.
    /// </summary>
    private float[] chancePrizes = new float[]
    {
        0.15f,
        0.03f,
        0.01f,
        0.15f,
        0.15f,
        0.03f,
        0.15f,
        0.09f,
        0.15f,
        0.09f,
    };

    /// <summary>
    /// Centre angle of each prize's 36-degree slice, in E_Prize order. A slice spans 18 degrees
    /// either side of its centre.
    /// </summary>
    private float[] anglePrizes = new float[]
    {
        0,
        36f,
        72f,
        108f,
        144f,
        180f,
        216f,
        252f,
        288f,
        324f,
    };

    private E_Prize currPrize;
    private IEnumerator animationIEnumerator;

    /// <summary>
    /// Unity stops coroutines when the object is disabled. Starting the same stored enumerator
    /// again continues the spin from its last yield rather than restarting it.
    /// </summary>
    private void OnEnable()
    {
        if (animationIEnumerator != null)
        {
            StartCoroutine(animationIEnumerator);
        }
    }

    public override void Show(bool animation = true)
    {
        base.Show(animation);

        // Exactly one of the two spin buttons is shown, chosen by whether a ticket is available.
        // The stop button stays hidden until StartSpinner.
        spinButtonGameObject.SetActive(false);
        spinCoinsButtonGameObject.SetActive(false);
        stopButtonGameObject.SetActive(false);
        if (Player.Tickets > 0)
        {
            spinButtonGameObject.SetActive(true);
        }
        else
        {
            spinCoinsButtonGameObject.SetActive(true);
        }

        UpdateBoosts();
    }

    public override void Hide(bool animation = true)
    {
        base.Hide(animation);
        // Drops all subscribers so each caller that opens the window must subscribe again.
        clickCloseButtonEvent = null;
    }

    public void OnClickCloseButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

        // A non-null enumerator means a spin is still running, so closing is ignored until the
        // prize is given.
        if (animationIEnumerator != null)
        {
            return;
        }

        if (clickCloseButtonEvent != null)
        {
            clickCloseButtonEvent();
        }
    }

    public void OnClickSpinButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

        // Rechecks tickets in case the button is still visible after the last ticket was spent.
        if (Player.Tickets > 0)
        {
            Player.RemovTickets();
            StartSpinner();
        }
    }

    public void OnClickSpinCoinsButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

        if (Player.Coins >= Config.COINS_ADD_TICKETS)
        {
            Player.Coins -= Config.COINS_ADD_TICKETS;
            WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
            StartSpinner();
        }
        else
        {
            var shopWindow = WindowManager.Instance.GetWindow<ShopWindow>();
            // When the shop closes it hides itself and refreshes the boost counts here.
            shopWindow.clickCloseButtonEvent += () =>
            {
                shopWindow.Hide(true);
                UpdateBoosts();
            };
            shopWindow.Show(true);
        }
    }

    public void OnClickStopButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);
        isStop = true;
    }

    private void UpdateBoosts()
    {
        // Assumes at least four UiBoost slots, in the fixed order swap, break, remove, find.
        uiBoosts[0].SetCount(Player.BoostSwap);
        uiBoosts[1].SetCount(Player.BoostBreak);
        uiBoosts[2].SetCount(Player.BoostRemove);
        uiBoosts[3].SetCount(Player.BoostFind);
    }

    private void StartSpinner()
    {
        isStop = false;
        spinButtonGameObject.SetActive(false);
        spinCoinsButtonGameObject.SetActive(false);
        stopButtonGameObject.SetActive(true);
        animationIEnumerator = Animation();
        StartCoroutine(animationIEnumerator);
    }

    /// <summary>
    /// Coin prizes refresh the top bar and boost prizes refresh the boost slots. Every prize then
    /// opens the prize window.
    /// </summary>
    private void GivePrize(E_Prize prize)
    {
        switch (prize)
        {
            case E_Prize.BoostSwap:
                Player.BoostSwap += 1;
                UpdateBoosts();
                break;
            case E_Prize.Coins_200:
                Player.Coins += 200;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                break;
            case E_Prize.Coins_100:
                Player.Coins += 100;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                break;
            case E_Prize.Coins_50:
                Player.Coins += 50;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                break;
            case E_Prize.BoostBreak:
                Player.BoostBreak += 1;
                UpdateBoosts();
                break;
            case E_Prize.Coins_10:
                Player.Coins += 10;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                break;
            case E_Prize.BoostRemove:
                Player.BoostRemove += 1;
                UpdateBoosts();
                break;
            case E_Prize.Coins_5:
                Player.Coins += 5;
                WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
                break;
            case E_Prize.BoostFind:
                Player.BoostFind += 1;
                UpdateBoosts();
                break;
            case E_Prize.BoostsAll:
                Player.BoostSwap += 1;
                Player.BoostRemove += 1;
                Player.BoostBreak += 1;
                Player.BoostFind += 1;
                UpdateBoosts();
                break;
        }

        prizeWindow.Show(prize, true);
    }

    private IEnumerator Animation()
    {
        var tick = Resources.Load<AudioClip>(Config.SOUND_SPINNER);
        // Negates the current Z rotation so that the Euler(0, 0, -angle) writes below resume from
        // the wheel's present pose. For example, z 90 gives angle 270, which is rendered as -270,
        // the same as 90.
        var angle = 360f - whellRectTransform.rotation.eulerAngles.z;
        var speed = 0f;
        var speedMax = 10f;
        var segment = 0;
        var factor = 0f;
        var rnd = UnityEngine.Random.value;
        var sum = 0f;
        for (var loop = 0; loop < chancePrizes.Length; loop++)
        {
            sum += chancePrizes[loop];
            if (sum >= rnd)
            {
                currPrize = (E_Prize)loop;
                break;
            }
        }

        // Spin phase: speed grows by 15 per second of frame time, is capped at 10 degrees per
        // frame, and is added to angle each frame.
        while (!isStop || speed < speedMax)
        {
            if (speed > speedMax)
            {
                speed = speedMax;
            }
            else
            {
                speed += Time.deltaTime * 15f;
            }
            angle += speed;
            if (angle >= 360)
            {
                angle = angle % 360;
            }

            whellRectTransform.rotation = Quaternion.Euler(0, 0, -angle);

            factor += Time.deltaTime;
            if (factor > 5)
            {
                isStop = true;
            }

            // Finds the first slice whose upper edge exceeds angle. For example, angle 50 fails 18
            // and passes 54, giving slice 1. A tick plays only when the slice changes.
            for (var loop = 0; loop < anglePrizes.Length; loop++)
            {
                if (angle < anglePrizes[loop] + 18)
                {
                    if (segment != loop)
                    {
                        AudioManager.Instance.PlaySound(tick);
                    }
                    segment = loop;
                    break;
                }
            }

            yield return null;
        }

        var startAngle = angle;
        // Aims at the prize centre plus two full turns, with a jitter of up to 12 degrees that
        // stays inside the 18-degree half-slice. For example, BoostFind gives 216 + 720 ± 12,
        // which ends near 216 after the modulo.
        var targetAngle = anglePrizes[(int)currPrize] + 360f * 2 + UnityEngine.Random.Range(-12f, 12f);
        factor = 0;
        while (factor < 1)
        {
            // Advances at 0.1 per second, so the ease-out lasts about ten seconds. The animation
            // curve shapes the motion, and LerpUnclamped lets it overshoot if the curve exceeds 1.
            factor += Time.deltaTime * 0.1f;
            if (factor > 1)
            {
                factor = 1;
            }
            angle = Mathf.LerpUnclamped(startAngle, targetAngle, accelerateAnimationCurve.Evaluate(factor));
            if (angle >= 360)
            {
                angle = angle % 360;
            }

            whellRectTransform.rotation = Quaternion.Euler(0, 0, -angle);

            for (var loop = 0; loop < anglePrizes.Length; loop++)
            {
                if (angle < anglePrizes[loop] + 18)
                {
                    if (segment != loop)
                    {
                        AudioManager.Instance.PlaySound(tick);
                    }
                    segment = loop;
                    break;
                }
            }

            yield return null;
        }

        // Cleared before the prize is granted so that closing is allowed again and OnEnable will
        // not restart a finished spin.
        animationIEnumerator = null;
        GivePrize(currPrize);
        spinButtonGameObject.SetActive(false);
        spinCoinsButtonGameObject.SetActive(false);
        stopButtonGameObject.SetActive(false);
        if (Player.Tickets > 0)
        {
            spinButtonGameObject.SetActive(true);
        }
        else
        {
            spinCoinsButtonGameObject.SetActive(true);
        }
    }
}
