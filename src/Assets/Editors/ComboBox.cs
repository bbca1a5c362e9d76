/*
 * An immediate-mode drop-down. While closed it draws one button labelled with the current name,
 * and clicking it opens the list. While open it draws one button per name, and a click closes it,
 * returns the picked index and fires changeDelegate if the index changed.
 */
using UnityEngine;

public class ComboBox {
	private bool isOpen = false;

	public delegate void ChangeDelegate (int index);

	public event ChangeDelegate changeDelegate;

	public int List (int currIndex, string[] names)
	{
		if (!isOpen)
		{
			if (GUILayout.Button(names[currIndex]))
				isOpen = true;

			return currIndex;
		}

		// -1 means no button was clicked this GUI pass, so the list stays open and the old index
		// is returned.
		int newIndex = -1;

		for (int i = 0; i < names.Length; i++)
			if (GUILayout.Button(names[i]))
				newIndex = i;

		if (newIndex < 0)
			return currIndex;

		isOpen = false;

		if (newIndex != currIndex && changeDelegate != null)
			changeDelegate(newIndex);

		return newIndex;
	}
}
