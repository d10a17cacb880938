using UnityEngine;
using UnityEditor;

public class CreateEmptyGrid : EditorWindow {

	//VAriabili
	public int numberOfCell;
	public SpriteRenderer matrixSpriteRender;
	public UnityEngine.Object prefabToInstantiate;

	private GameObject tempGameObject;
	private float tempXPosition;
	private float tempYPosition;
	private float xStartPosition;
	private float yStartPosition;

	[MenuItem("Window/CreateEmptyMatrix")]
	public static void ShowWindow() {
		EditorWindow.GetWindow(typeof(CreateEmptyGrid));
	}

	//GUI

	void OnGUI() {
		matrixSpriteRender = EditorGUILayout.ObjectField ("Link render matrixSprite", matrixSpriteRender, typeof(SpriteRenderer), true) as SpriteRenderer;
		prefabToInstantiate = EditorGUILayout.ObjectField ("Link render matrixSprite", prefabToInstantiate, typeof(UnityEngine.Object), true);
		numberOfCell = EditorGUILayout.IntField ("Insert lenght of matrix", numberOfCell);
			
		// The button appears only once both objects are linked and the length is positive.
		if (matrixSpriteRender != null && prefabToInstantiate != null && numberOfCell > 0) {
			if (GUILayout.Button ("Genera_Celle_Vuote")) {
				GenerateMatrixCell ();
			}
		}
	}
		
	void GenerateMatrixCell() {
		// Bounds extents are half the world-space size, so this gives the board's lower-left
		// corner.
		xStartPosition = matrixSpriteRender.transform.position.x - matrixSpriteRender.bounds.extents.x;
		yStartPosition = matrixSpriteRender.transform.position.y - matrixSpriteRender.bounds.extents.y;

		for (int row = 0; row < numberOfCell; row += 1) {
			for (int column = 0; column < numberOfCell; column += 1) {

				tempGameObject = PrefabUtility.InstantiatePrefab (prefabToInstantiate) as GameObject;
				// The name is row*numberOfCell+column. With 3 cells per side, row 1, column 2 is
				// named "5".
				tempGameObject.name = (row * numberOfCell + column).ToString();
				// Each copy is centred in its slot by offsetting half its own size. The column moves
				// along x, and the row moves up along y. For example, a board centred at 0 and 4
				// units wide starts at -2, so 1-unit cells sit at -1.5, -0.5 and so on.
				tempGameObject.transform.position = new Vector3 (
					xStartPosition + (tempGameObject.GetComponent<SpriteRenderer>().bounds.size.x)/2 + column*tempGameObject.GetComponent<SpriteRenderer>().bounds.size.x, 
					yStartPosition + (tempGameObject.GetComponent<SpriteRenderer>().bounds.size.y)/2 + row*tempGameObject.GetComponent<SpriteRenderer>().bounds.size.y
				);
				// Assigning parent keeps the world position already set.
				tempGameObject.transform.parent = matrixSpriteRender.GetComponent<Transform> ();
			}
		}
	}
}
