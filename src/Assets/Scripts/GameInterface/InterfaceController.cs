/*
 * Declares what a game-screen interface must do: show the play, pause, win and loss pages, update
 * the task, score and steps, show and hide collected words, select boosts and reset for a new
 * level.
 */
using UnityEngine;

public abstract class InterfaceController : MonoBehaviour
{
	public enum E_Page { Play, Pause, Loss, Win }

	public abstract void SetLevelTaskValue(string value);
	public abstract void SetScore(int score);
	public abstract void SetSteps(int steps);
	public abstract void Restart(Level level);
	public abstract void ShowPlay();
	public abstract void ShowPause();
	public abstract void ShowWin(int stars, int score);
	public abstract void ShowLoss();
	public abstract void ShowCollectWord(string word, int score = 0);
	public abstract void HideCollectWord();
	public abstract void SelectBoost(E_BoostType boostType);
	public abstract void UnselectBoost();
}
