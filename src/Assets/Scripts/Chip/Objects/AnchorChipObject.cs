/*
 * An anchor chip view that refuses every interaction: it can't be selected, removed by a word,
 * bonus or booster, infected, or hit. Initialize gives it a fresh AnchorChipBase before the base
 * reset.
 */
using UnityEngine;

public class AnchorChipObject : ChipObject
{
	public AnchorChipObject() {}


	public override bool CanSelected ()
	{
		return false;
	}

	public override bool CanDeleted ()
	{
		return false;
	}

	public override bool CanDeletedWithBonus ()
	{
		return false;
	}

	public override bool CanDeletedWithBoost ()
	{
		return false;
	}

	public override bool CanParasited()
	{
		return false;
	}

	public override bool CanTargetSide()
	{
		return false;
	}

	public override bool CanTargetBonus()
	{
		return false;
	}

	public override void Initialize ()
	{
		ChipBase = new AnchorChipBase();
		base.Initialize ();
	}
}
