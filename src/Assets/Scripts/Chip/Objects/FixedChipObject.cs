/*
 * An immovable chip: every capability check returns false, so it can't be selected, deleted by any
 * means, parasited or targeted. Initialize attaches a FixedChipBase before the base setup runs.
 */
using UnityEngine;

public class FixedChipObject : ChipObject
{
	public FixedChipObject() {}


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
		ChipBase = new FixedChipBase();
		base.Initialize ();
	}
}
