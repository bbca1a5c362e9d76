/*
 * Runs a full-screen loading overlay in two phases, each driven by the Animator and closed by an
 * end callback. InAnimation plays the intro with the spinner and caption hidden, and
 * OnEndInAnimation reveals them. OutAnimation plays the exit, and OnEndOutAnimation hides the
 * overlay and fires endHideAnimationEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiPreloader : BaseMonoBehaviour {
	[SerializeField]
	private Image bgImage;
	[SerializeField]
	private Image loaderImage;
	[SerializeField]
	private Text text;
	[SerializeField]
	private Animator animator;

	private int inHash = Animator.StringToHash("InAnimation");
	private int outHash = Animator.StringToHash("OutAnimation");

	private String[] texts = new String[] {
		"Листаем словарь",
		"Расставляем точки над «е»",
		"Заказываем китайские фейерверки",
		"Разбираем ящики с бонусами",
		"Полируем фишки",
		"Читаем отзывы",
		"Составляем слова",
		"Травим байки",
		"Подбираем ключи",
		"Здесь могла бы быть Ваша реклама",
		"Ищем издателя",
		"Крутим шашни",
		"Подкрашиваем буквы",
		"Изобретаем велосипед",
		"Играем во FlipStone",
		"Кормим белок",
		"Собираем грибы",
		"Завариваем чай",
		"Ищем покемонов",
		"Звоним другу",
		"Морально готовимся",
		"Крутим прелоадер" };

	/// <summary>
	/// True only between a start call and its matching end call, because only those toggle
	/// animator.enabled.
	/// </summary>
	public bool IsAnimation() {
		return animator.enabled;
	}

	public void InAnimation() {
		gameObject.SetActive(true);
		loaderImage.gameObject.SetActive(false);
		text.gameObject.SetActive(false);

		// Random.Range with ints excludes the upper bound, so any caption index can be picked.
		text.text = texts[UnityEngine.Random.Range(0, texts.Length)];

		animator.enabled = true;
		animator.PlayInFixedTime(inHash);
	}

	public void OutAnimation() {

		gameObject.SetActive(true);
		bgImage.color = Color.white;
		loaderImage.gameObject.SetActive(false);
		text.gameObject.SetActive(false);

		animator.enabled = true;
		animator.PlayInFixedTime(outHash);
	}

	public void OnEndInAnimation() {
		animator.enabled = false;
		bgImage.color = Color.white;
		loaderImage.gameObject.SetActive(true);
		text.gameObject.SetActive(true);
	}

	public void OnEndOutAnimation() {
		gameObject.SetActive(false);
		animator.enabled = false;

		// Subscribers are cleared after firing, so each listener runs once per hide and callers
		// must subscribe again.
		if(endHideAnimationEvent != null)
			endHideAnimationEvent();
		endHideAnimationEvent = null;
	}

	public event Action endHideAnimationEvent;
}
