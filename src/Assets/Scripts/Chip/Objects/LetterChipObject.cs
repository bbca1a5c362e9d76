/*
 * A letter chip that draws a letter sprite plus three overlay layers (limit, freeze, locked). Each
 * layer is driven by a property that writes its value into the shared LetterChipBase and shows or
 * hides the overlay. Initialize must run first, because it creates letterChipBase, which every
 * property and check reads. The Can* checks gate play on the degrees: a lock blocks selection, and
 * either a lock or a freeze blocks normal deletion, bonus deletion and parasites. SetSituation and
 * SetFind tint the sprite, and setting ChipStatus to Normal or Removed resets that tint to white.
 */
using UnityEngine;

public class LetterChipObject : ChipObject 
{
	public LetterChipObject() {}

	#region Fields
	[SerializeField]
	private GameObject animationFreezeDeletePrefab;
	[SerializeField]
	private GameObject animationLockedDeletePrefab;
	[SerializeField]
	private Sprite[] letterSprites = new Sprite[32];
	[SerializeField]
	private Sprite letterNoneSprite;

	/// <summary>
	/// One sprite per limit value, 4 to 6, indexed by value minus LETTER_LIMIT_MIN.
	/// </summary>
	[SerializeField]
	private Sprite[] letterLimitSprites = new Sprite[3];
	[SerializeField]
	private Sprite[] freezeDegreeSprites = new Sprite[4];
	[SerializeField]
	private Sprite[] lockedSprite = new Sprite[4];

	/// <summary>
	/// Both arrays are indexed by E_LayerID: the GameObject switches an overlay on or off, and the
	/// SpriteRenderer holds the sprite for its current degree.
	/// </summary>
	[SerializeField]
	private SpriteRenderer[] layerSpriteRenderers = new SpriteRenderer[(int)E_LayerID.Count];
	[SerializeField]
	private GameObject[] layerGameObjects = new GameObject[(int)E_LayerID.Count];

	private LetterChipBase letterChipBase;
	#endregion

	#region Getter & Setter
	/// <summary>
	/// The valid range is the serialized length of letterSprites. With 32 sprites, an id of 32 or
	/// -5 is stored as -1, which shows letterNoneSprite. Every set also redraws the sprite.
	/// </summary>
	public int LetterId {
		get {
			return letterChipBase.letterId;
		}
		set {
			if (value >= 0 && value < letterSprites.Length) {
				letterChipBase.letterId = value;
			} else {
				letterChipBase.letterId = -1;
			}
			SetNormalSprite ();
		}
	}

	/// <summary>
	/// A value from 4 to 6 shows the limit overlay with sprite index value-4, so 5 uses index 1.
	/// Any other value stores 0 and hides the overlay.
	/// </summary>
	public int LetterLimit {
		get {
			return letterChipBase.letterLimit;
		}
		set {
			if (value >= LetterChipBase.LETTER_LIMIT_MIN && value <= LetterChipBase.LETTER_LIMIT_MAX) {
				layerGameObjects [(int)E_LayerID.Limit].SetActive (true);
				letterChipBase.letterLimit = value;
				layerSpriteRenderers [(int)E_LayerID.Limit].sprite = letterLimitSprites [letterChipBase.letterLimit - LetterChipBase.LETTER_LIMIT_MIN];
			} else {
				layerGameObjects [(int)E_LayerID.Limit].SetActive (false);
				letterChipBase.letterLimit = 0;
				layerSpriteRenderers [(int)E_LayerID.Limit].sprite = null;
			}
		}
	}

	/// <summary>
	/// Degrees 1 to 4 map to sprite indexes 0 to 3, so 3 shows index 2. Any other value, including
	/// 5, clears the degree to 0 and hides the freeze layer.
	/// </summary>
	public int FreezeDegree {
		get {
			return letterChipBase.freezeDegree;
		}
		set {
			if (value >= LetterChipBase.FREEZ_DEGREE_MIN && value <= LetterChipBase.FREEZ_DEGREE_MAX) {
				layerGameObjects [(int)E_LayerID.Freeze].SetActive (true);
				letterChipBase.freezeDegree = value;
				layerSpriteRenderers [(int)E_LayerID.Freeze].sprite = freezeDegreeSprites [letterChipBase.freezeDegree - LetterChipBase.FREEZ_DEGREE_MIN];
			} else {
				layerGameObjects [(int)E_LayerID.Freeze].SetActive (false);
				letterChipBase.freezeDegree = 0;
				layerSpriteRenderers [(int)E_LayerID.Freeze].sprite = null;
			}
		}
	}

	/// <summary>
	/// Same scheme as FreezeDegree: 1 to 4 picks lockedSprite[value-1], and anything else stores 0
	/// and hides the lock layer.
	/// </summary>
	public int LockedDegree {
		get {
			return letterChipBase.lockedDegree;
		}
		set {
			if (value >= LetterChipBase.LOCKED_DEGREE_MIN && value <= LetterChipBase.LOCKED_DEGREE_MAX) {
				layerGameObjects [(int)E_LayerID.Locked].SetActive (true);
				letterChipBase.lockedDegree = value;
				layerSpriteRenderers [(int)E_LayerID.Locked].sprite = lockedSprite[letterChipBase.lockedDegree - LetterChipBase.LOCKED_DEGREE_MIN];
			} else {
				layerGameObjects [(int)E_LayerID.Locked].SetActive (false);
				letterChipBase.lockedDegree = 0;
				layerSpriteRenderers [(int)E_LayerID.Locked].sprite = null;
			}
		}
	}

	/// <summary>
	/// Other statuses keep whatever tint SetSituation or SetFind applied last.
	/// </summary>
	public override E_ChipStatus ChipStatus {
		get {
			return base.ChipStatus;
		}
		set {
			base.ChipStatus = value;
			if (ChipStatus == E_ChipStatus.Normal ||
				ChipStatus == E_ChipStatus.Removed) {
				spriteRenderer.color = Color.white;
			}
		}
	}
	#endregion

	/// <summary>
	/// A chip can be selected only when it is Normal and unlocked. A frozen chip can still be
	/// selected.
	/// </summary>
	public override bool CanSelected ()
	{
		if (ChipStatus == E_ChipStatus.Normal &&
			letterChipBase.lockedDegree == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both degrees must be 0. While frozen or locked, the chip instead goes through
	/// PlayFreezeDelete or PlayLockedDelete.
	/// </summary>
	public override bool CanDeleted ()
	{
		if (letterChipBase.lockedDegree == 0 &&
			letterChipBase.freezeDegree == 0) {
			return true;
		}
		return false;
	}

	public override bool CanDeletedWithBonus ()
	{
		if (letterChipBase.lockedDegree == 0 &&
			letterChipBase.freezeDegree == 0) {
			return true;
		}
		return false;	
	}

	/// <summary>
	/// A boost deletes the chip regardless of its degrees.
	/// </summary>
	public override bool CanDeletedWithBoost ()
	{
		return true;
	}

	public override bool CanParasited ()
	{
		if (letterChipBase.lockedDegree == 0 &&
		    letterChipBase.freezeDegree == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only while locked.
	/// </summary>
	public override bool CanTargetSide()
	{
		if (letterChipBase.lockedDegree > 0) {
			return true;
		}
		return false;
	}

	public override bool CanTargetBonus()
	{
		return true;
	}

	/// <summary>
	/// The base reference and the typed field point to the same object. The reset setters then run
	/// with -1 and 0, which hide every overlay and show the no-letter sprite before
	/// base.Initialize.
	/// </summary>
	public override void Initialize()
	{
		ChipBase = letterChipBase = new LetterChipBase ();
		LetterId = -1;
		LetterLimit = 0;
		FreezeDegree = 0;
		LockedDegree = 0;
		base.Initialize ();
	}


	/// <summary>
	/// The LetterId setter keeps letterId either -1 or in range, so the array index here is valid.
	/// </summary>
	public override void SetNormalSprite()
	{
		if(letterChipBase.letterId == -1) {
			spriteRenderer.sprite = letterNoneSprite;
		} else {
			spriteRenderer.sprite = letterSprites[letterChipBase.letterId];
		}
	}

	/// <summary>
	/// When the selection is in a word, 5 or more letters use ACTIVE2 and fewer use ACTIVE (so a
	/// count of 4 gives ACTIVE). When it is not in a word, SELECT is used whatever the count.
	/// </summary>
	public void SetSituation(int letterCount, bool isWordContains)
	{
		if (isWordContains == true) {
			if (letterCount >= 5) {
				spriteRenderer.color = Config.COLOR_LETTER_ACTIVE2;
			} else {
				spriteRenderer.color = Config.COLOR_LETTER_ACTIVE;
			}
		} else {
			spriteRenderer.color = Config.COLOR_LETTER_SELECT;
		}
	}

	public void SetFind()
	{
		spriteRenderer.color = Config.COLOR_LETTER_FIND;
	}

	public override void PlayDelete()
	{
		base.PlayDelete ();

		// The int overload of Random.Range excludes the upper bound, so this picks one of the
		// three delete sounds.
		AudioManager.Instance.PlaySound (Config.SOUND_DELETES[Random.Range (0, Config.SOUND_DELETES.Length)]);
		layerGameObjects [(int)E_LayerID.Limit].SetActive (false);
	}

	public void PlayFreezeDelete()
	{
		AudioManager.Instance.PlaySound (Config.SOUND_DEGREE_FREEZE);
		// Going through the overridden setter also resets the tint to white. The freeze degree
		// itself is left unchanged here.
		ChipStatus = E_ChipStatus.Normal;
		TrashMan.spawn (animationFreezeDeletePrefab, layerGameObjects [(int)E_LayerID.Freeze].transform.position, Quaternion.Euler (0f, 180f, 0f));
	}

	public void PlayLockedDelete()
	{
		AudioManager.Instance.PlaySound (Config.SOUND_DEGREE_LOCKED);
		ChipStatus = E_ChipStatus.Normal;
		// The effect spawns at the lock layer's position, rotated 180 degrees about Y.
		TrashMan.spawn (animationLockedDeletePrefab, layerGameObjects [(int)E_LayerID.Locked].transform.position, Quaternion.Euler (0f, 180f, 0f));
	}

	/// <summary>
	/// Count sizes the layer arrays and is never a layer itself.
	/// </summary>
	private enum E_LayerID {
		Limit,
		Freeze,
		Locked,
		Count
	}
}
