/*
 * Revive screen shown after a loss. It sets its title from the lose type, counts down five seconds
 * and offers a rewarded ad to continue. A rewarded ad revives the game, while an unrewarded ad,
 * the cancel button or the end of the countdown ends the game as a loss. buttonsPressed keeps the
 * buttons from acting again once a revive or cancel has taken effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Revive : MenuScreen
{
    [Header("Revive Screen")]
    public GameObject copModel;
    public Transform carParent;
    public LocalizedText topText;
    public Text countdownText;
    public Animator countdownAnimator;

    bool buttonsPressed;

    public override void Awake()
    {
        base.Awake();

        The.revive = this;
    }

    public void Setup()
    {
        Instantiate(copModel, carParent);

        GameLogic.SetLayerRecursively(gameObject, LayerMask.NameToLayer("UI"));
    }

    public void ReviveBtn()
    {
        if (buttonsPressed) return;

        SayKit.showRewarded("ad_rewarded_continue", delegate (bool wasRewarded) {
            Continue(wasRewarded);
        });
    }

    public void Continue(bool wasRewarded)
    {
        if (wasRewarded)
        {
            buttonsPressed = true;
            Close(true);
            The.gameLogic.Revive();
        }
        else
        {
            The.gameLogic.GameOver(GameLogic.loseType, GameOverType.Lose, true);
        }
    }

    public void CancelRevive()
    {
        if (buttonsPressed) return;

        buttonsPressed = true;

        GameLogic.gameState = GameState.InGame;
        The.gameLogic.GameOver(GameLogic.loseType, GameOverType.Lose, true);
        Close(true);
    }

    public override void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        // The title key is set before base.Open, so the screen opens with it. Any other lose type
        // keeps the previous text.
        if (GameLogic.loseType == LoseType.Crash)
        {
            topText.SetText("CRASHED");
        }
        else if (GameLogic.loseType == LoseType.IllegalPark)
        {
            topText.SetText("BUSTED");
        }
        else if (GameLogic.loseType == LoseType.DidntPark)
        {
            topText.SetText("MISSED_SPOT");
        }

        base.Open(useAnimation, setPreviousMenu);

        StartCoroutine(CountdownSequence());
    }
    
    IEnumerator CountdownSequence()
    {
        float t = 0;
        // t runs from 0 to 1 over duration seconds of scaled time, and the shown number is the
        // remaining time rounded up. After 1.2 s, 3.8 remains and 4 is shown.
        int duration = 5;
        int oldNumber = duration;

        countdownText.text = duration.ToString("F0");

        while (t < 1)
        {
            t += Time.deltaTime / duration;

            float number = Mathf.Lerp(duration, 0f, t);

            int num = Mathf.CeilToInt(number);

            // The tick sound and animation fire only when the whole number changes, about once a
            // second. The last change, to 0, comes on the final frame.
            if (num != oldNumber)
            {
                countdownText.text = num.ToString("F0");
                countdownAnimator.SetTrigger("Tick");

                Audio.PlayClip(The.resources.sounds.countdownTick, 1f);
            }

            oldNumber = num;
            yield return null;
        }

        // A timeout goes through CancelRevive, which does nothing if a button has already taken
        // effect.
        CancelRevive();
    }
}
