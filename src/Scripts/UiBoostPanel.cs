/*
 * Runs the boost buttons, whose arrays are indexed by E_BoostType cast to int. It shows each
 * boost's count from Player, opens and closes description panels with an open flag, and locks the
 * boost types it is given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiBoostPanel : MonoBehaviour {
	[SerializeField]
	private UiBoost[] uiBoosts = new UiBoost[(int)E_BoostType.Count];
	[SerializeField]
	private Button[] buttons = new Button[(int)E_BoostType.Count];
	[SerializeField]
	private GameObject[] lockGameObjects = new GameObject[(int)E_BoostType.Count];
	[SerializeField]
	private GameObject[] descriptionGameObjects = new GameObject[(int)E_BoostType.Count];

	private bool isOpen;

	private void Start() {
		UpdateBoosts();
	}

	public bool IsOpen() {
		return isOpen;
	}

	public void OpenDescription(E_BoostType boostType) {
		isOpen = true;
		descriptionGameObjects[(int)boostType].SetActive(true);
	}

	public void CloseDescription() {
		isOpen = false;
		// Closing hides every description, not only the one that was opened.
		for(int i = 0; i < descriptionGameObjects.Length; i++)
			descriptionGameObjects[i].SetActive(false);
	}

	public void UpdateBoosts() {
		for(int i = 0; i < uiBoosts.Length; i++)
			uiBoosts[i].SetCount(Player.GetBoost((E_BoostType)i));
	}

	public void SetClosed(E_BoostType[] boostTypes) {
		for(int i = 0; i < buttons.Length; i++) {
			// A type is closed when it appears in boostTypes; an empty array unlocks every button.
			bool isClosed = Array.IndexOf(boostTypes, (E_BoostType)i) >= 0;
			lockGameObjects[i].SetActive(isClosed);
			buttons[i].interactable = !isClosed;
		}
	}
}
