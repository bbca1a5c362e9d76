/*
 * Asks whether to buy extra moves for coins. The caller supplies the numbers to Show and
 * subscribes to the OK or Cancel event, and Hide clears both events so that handlers from one use
 * do not fire the next time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StepsWindow : Window
{
    public event Action clickCancelButtonEvent;
    public event Action clickOkButtonEvent;

    [SerializeField]
    private Text bodyText;

    public override void Hide(bool animation = true)
    {
        base.Hide(animation);
        clickCancelButtonEvent = null;
        clickOkButtonEvent = null;
    }

    public void OnClickCancelButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

        if (clickCancelButtonEvent != null)
        {
            clickCancelButtonEvent();
        }
    }

    public void OnClickOkButton()
    {
        AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

        if (clickOkButtonEvent != null)
        {
            clickOkButtonEvent();
        }
    }

    public void Show(int steps, int coins, bool animation = true)
    {
        base.Show(animation);
        // Only fills in the text; the purchase itself is done by whatever handler is subscribed to
        // clickOkButtonEvent.
        bodyText.text = string.Format("Хочешь купить {0} хода за {1} монет?", steps, coins);
    }
}
