/*
 * A block chip view that can't be selected and that words ignore, but bonuses and boosters hit and
 * remove it. Initialize gives it a new BlockChipBase.
 */
using UnityEngine;

public class BlockChipObject : ChipObject
{
	public BlockChipObject() {}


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
		return true;
	}

	public override bool CanDeletedWithBoost ()
	{
		return true;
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
		return true;
	}

	public override void Initialize ()
	{
		ChipBase = new BlockChipBase();
		base.Initialize ();
	}
}
