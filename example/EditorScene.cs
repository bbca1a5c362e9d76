// The Editor scene: camera, the board (grid, chip container, chip prefabs), EditorInterface and EditorController.
using UnityEngine;

public static class EditorScene
{
	public static void Build()
	{
		Kit.Camera();
		GameScenes.ChipPrefabs();
		GameObject gridObject = Kit.Go("Grid");
		gridObject.transform.position = GameScenes.GRID_POSITION;
		Grid grid = gridObject.AddComponent<Grid>();
		GameObject editor = Kit.Go("Editor");
		EditorController editorController = editor.AddComponent<EditorController>();
		Kit.Set(editorController, "grid", grid);
		Kit.Set(editorController, "chipContainer", Kit.Go("Chips", gridObject));
		EditorInterface editorInterface = editor.AddComponent<EditorInterface>();
		Kit.Set(editorInterface, "guiSkin", new GUISkin());
	}
}
