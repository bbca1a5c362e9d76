/*
 * A bonus chip view whose sprite follows its bonus type: setting BonusType writes into its own
 * BonusChipBase and swaps the sprite. It can be selected only while Normal, and it can be removed
 * by a word, bonus or booster and infected, but words made beside it don't hit it. Deleting it
 * also plays the sound for its bonus type.
 */
using UnityEngine;

public class BonusChipObject : ChipObject
{
	public BonusChipObject() {}

	#region Fields
	[SerializeField]
	private Sprite[] bonusSprites = new Sprite[(int)E_BonusType.Count];

	private BonusChipBase bonusChipBase;
	#endregion

	#region Getter & Setter
	public E_BonusType BonusType {
		get {
			return bonusChipBase.bonusType;
		}
		set {
			bonusChipBase.bonusType = value;
			SetNormalSprite ();
		}
	}
	#endregion

	public override bool CanSelected ()
	{
		if (ChipStatus == E_ChipStatus.Normal) {
			return true;
		}
		return false;
	}

	public override bool CanDeleted ()
	{
		return true;
	}

	public override bool CanDeletedWithBonus ()
	{
		return true;
	}

	public override bool CanDeletedWithBoost ()
	{
		return true;
	}

	public override bool CanParasited ()
	{
		return true;
	}

	public override bool CanTargetSide ()
	{
		return false;
	}

	public override bool CanTargetBonus ()
	{
		return true;
	}

	public override void Initialize ()
	{
		// One object is stored in both fields, so BonusType changes also show through ChipBase.
		// Each Initialize replaces that object with a new BonusChipBase, so BonusType must be set
		// after Initialize.
		ChipBase = bonusChipBase = new BonusChipBase ();
		base.Initialize ();
	}

	public override void SetNormalSprite ()
	{
		spriteRenderer.sprite = bonusSprites [(int)bonusChipBase.bonusType];
	}

	public override void PlayDelete ()
	{
		base.PlayDelete ();

		// Any other bonus type is deleted silently.
		switch (bonusChipBase.bonusType) {
		case E_BonusType.Bomb:
			AudioManager.Instance.PlaySound (Config.SOUND_BONUS_BOMB);
			break;
		case E_BonusType.Row:
			AudioManager.Instance.PlaySound (Config.SOUND_BONUS_ROW);
			break;
		case E_BonusType.Firework:
			AudioManager.Instance.PlaySound (Config.SOUND_BONUS_FIREWORK);
			break;
		}
	}
}
