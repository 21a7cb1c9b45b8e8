/*
 * Spawns copies of prefab effect objects as children of the single manager at a given local
 * position; the constants index effectObjects, and the templates are deactivated in Awake so only
 * spawned copies show.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour
{
	public const int SKULLEFFECT = 0;
	public const int STARSEFFECT = 1;
	public const int BONUSLIFEEFFECT = 2;
	
	static EffectManager instance;
	
	public GameObject [] effectObjects;

	void Awake ()
	{
		if (instance != null) {
			Debug.Log("Can only be one instance of EffectManager!");
			Destroy(gameObject);
			return;
		}
		instance = this;
		
		foreach (GameObject go in effectObjects) {
			go.SetActive(false);
		}
	}

	public static void PlayEffect (int effectID, Vector3 position)
	{
		if (effectID >= instance.effectObjects.Length) {
			return;
		}
		GameObject go = NGUITools.AddChild(instance.gameObject, instance.effectObjects[effectID]);
		go.transform.localPosition = position;
		go.SetActive(true);
	}
}
