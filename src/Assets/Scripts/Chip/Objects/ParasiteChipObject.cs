/*
 * A parasite chip that can't be selected or parasited, but can be deleted by any means and
 * targeted by side and bonus effects. Its create and delete animations from the base class also
 * play parasite sounds.
 */
using UnityEngine;

public class ParasiteChipObject : ChipObject 
{
	public ParasiteChipObject() {}


	public override bool CanSelected ()
	{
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

	public override bool CanParasited()
	{
		return false;
	}

	public override bool CanTargetSide()
	{
		return true;
	}

	public override bool CanTargetBonus()
	{
		return true;
	}

	public override void Initialize ()
	{
		// Assigned before base.Initialize so the base setup sees a ParasiteChipBase.
		ChipBase = new ParasiteChipBase();
		base.Initialize ();
	}

	public override void PlayCreate()
	{
		base.PlayCreate ();

		AudioManager.Instance.PlaySound (Config.SOUND_PARASITE_CREATE);
	}

	public override void PlayDelete()
	{
		base.PlayDelete ();

		AudioManager.Instance.PlaySound (Config.SOUND_PARASITE_DELETE);
	}

}
