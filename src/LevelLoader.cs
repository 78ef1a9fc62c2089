/*
 * Loads a scene in the background on Start and shows its progress on a slider every frame until
 * the load completes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour {

	public Slider progressSlider;
	public int level;

	void Start()
	{
		LoadLevel(level);
	}

	public void LoadLevel(int sceneIndex)
	{
		StartCoroutine(LoadAsync(sceneIndex));
		Debug.Log("loading level "+sceneIndex);
	}

	IEnumerator LoadAsync(int sceneIndex)
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

		while(!operation.isDone)
		{
			// Unity's async progress stops at 0.9 until the scene activates, so dividing by 0.9
			// maps that to a full bar: a raw 0.45 shows as 0.5.
			float progress = Mathf.Clamp01(operation.progress/0.9f);
			progressSlider.value = progress;

			Debug.Log("loading progress "+progress);

			yield return null;
		}
	}

}
