/*
 * Tab strip drawn as a GUILayout selection grid that keeps its own selected index and raises
 * changeDelegate when a user click changes it. SetSelectedItemIndex raises the event on every
 * call, even when the value is unchanged, so code can trigger the handlers without any click.
 */
using UnityEngine;

public class TabBar {
	private int selectedItemIndex = 0; 

	public delegate void ChangeDelegate (int index);

	public event ChangeDelegate changeDelegate;
	
	public int List (string[] textList, int xCount)
	{
		return List(selectedItemIndex, textList, xCount);
	}

	/// <summary>
	/// Stores the caller's index before drawing, so an outside value overrides the one kept here.
	/// </summary>
	public int List (int currIndex, string[] textList, int xCount)
	{
		selectedItemIndex = currIndex;
		
		int newIndex = GUILayout.SelectionGrid(selectedItemIndex, textList, xCount);
		if (newIndex != selectedItemIndex)
			SetSelectedItemIndex(newIndex);
		
		return selectedItemIndex;
	}

	public int GetSelectedItemIndex ()
	{
		return selectedItemIndex;
	}

	public void SetSelectedItemIndex (int index)
	{
		selectedItemIndex = index;

		if (changeDelegate != null)
			changeDelegate(selectedItemIndex);
	}
}
