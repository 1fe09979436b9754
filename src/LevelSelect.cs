using UnityEngine;

/// <summary>
/// The level list: each level's name and description, and a button that loads each level that has
/// a scene.
/// </summary>
[System.SerializableAttribute()]
public class LevelSelect : MonoBehaviour {
	private GameManager GM;
	
	public virtual void Awake () {
		foreach(GameManager gm in FindObjectsOfType(typeof(GameManager))) {
			if(gm.legit) GM = gm;
		}
		if(!GM)
			Debug.Log("No GameManager found! (LevelSelect)");
	}
	
	public virtual void OnGUI () {
		GUI.skin = GM.UISkin;
		
		GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height));
		foreach(level_data level in GM.level_info)
		{
			GUILayout.BeginHorizontal();
			// Levels labelled "none" have no scene to load.
			if(level.scene == "none")
				GUILayout.Label(level.name);
			else if(GUILayout.Button(level.name))
			{
				GM.clickSound.Play();
				Application.LoadLevel(level.scene);
			}
			GUILayout.Label(level.description);
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}
}
