/*
 * A base class for pooled chip views that are spawned and despawned through TrashMan. Initialize
 * resets state on each reuse, and subclasses set ChipBase before calling the base version and
 * answer the Can* questions. PlayCreate grows the chip from scale 0 to 1 over CREATE_TIME.
 * PlayDelete marks it Removed, shrinks it to zero over DELETE_TIME and then despawns it.
 */
using System.Collections;
using UnityEngine;

public abstract class ChipObject : BaseMonoBehaviour
{
	private const float CREATE_TIME = 0.25f;
	private const float DELETE_TIME = 0.15f;

	#region Fields
	[SerializeField]
	protected SpriteRenderer spriteRenderer;
	[SerializeField]
	private Sprite normalSprite;

	private ChipBase chipBase;
	private E_ChipStatus chipStatus;
	private float speedFactor;
	private float bounceFactor;
	private Vector3 targetPosition;
	#endregion

	#region Getter & Setter
	public ChipBase ChipBase {
		get {
			return chipBase;
		}
		protected set {
			chipBase = value;
		}
	}

	public E_ChipType ChipType {
		get {
			// Reads through chipBase, so it needs a subclass Initialize to have set it first.
			return chipBase.ChipType;
		}
	}

	public virtual E_ChipStatus ChipStatus {
		get {
			return chipStatus;
		}
		set {
			chipStatus = value;
		}
	}

	public float SpeedFactor {
		get {
			return speedFactor;
		}
		set {
			speedFactor = value;
		}
	}

	public float BounceFactor {
		get {
			return bounceFactor;
		}
		set {
			bounceFactor = value;
		}
	}

	public Vector3 TargetPosition {
		get {
			return targetPosition;
		}
		set {
			targetPosition = value;
		}
	}
	#endregion

	// the player selects it (a letter into a word, a bonus to fire it)
	public abstract bool CanSelected ();

	// a word made with it removes it
	public abstract bool CanDeleted ();

	// a bonus removes it
	public abstract bool CanDeletedWithBonus ();

	// a booster removes it (or swaps it)
	public abstract bool CanDeletedWithBoost ();

	// a parasite may infect it
	public abstract bool CanParasited ();

	// a word made beside it hits it
	public abstract bool CanTargetSide ();

	// a bonus hits it
	public abstract bool CanTargetBonus ();

	public virtual void Initialize ()
	{
		// Stopping coroutines first keeps a delete animation left over from a previous use from
		// despawning this reused object.
		StopAllCoroutines ();
		ChipStatus = E_ChipStatus.Normal;
		speedFactor = 0f;
		bounceFactor = 0f;
		transform.localScale = Vector3.one;
		spriteRenderer.color = Color.white;
		SetNormalSprite ();
	}

	public virtual void SetNormalSprite ()
	{
		spriteRenderer.sprite = normalSprite;
	}

	public virtual void PlayCreate ()
	{
		StopAllCoroutines ();
		StartCoroutine (CreateAnimation ());
	}

	public virtual void PlayDelete ()
	{
		ChipStatus = E_ChipStatus.Removed;
		StopAllCoroutines ();
		StartCoroutine (DeleteAnimation ());
	}

	public void Destroy ()
	{
		TrashMan.despawn (gameObject);
	}

	private IEnumerator CreateAnimation ()
	{
		float factor = 0f;
		while (factor < 1f) {
			// Clamped so the last frame lands on exactly 1; at about 60 frames per second each
			// step adds about 0.067, so the chip takes about 15 frames to grow.
			factor = Mathf.Min (factor + Time.deltaTime / CREATE_TIME, 1f);
			transform.localScale = Vector3.one * factor;
			yield return null;
		}
	}

	private IEnumerator DeleteAnimation ()
	{
		float factor = 1f;
		while (factor > 0f) {
			factor -= Time.deltaTime / DELETE_TIME;
			if (factor < 0f) {
				factor = 0f;
			}
			transform.localScale = Vector3.one * factor;
			yield return null;
		}
		// Despawns only once the scale reaches zero, whereas Destroy despawns at once with no
		// animation.
		TrashMan.despawn (gameObject);
	}
}
