/*
 * Moves an object upward after an optional delay, fading its panel as it nears maxYPosition and,
 * when destroyIfOffscreen is set, destroying it past that height, first reporting scoreValue
 * through onAutoDestroy when positive.
 */
using UnityEngine;
using System;

public class FloatUp : MonoBehaviour
{
	public float maxYPosition;
	public float verticalSpeed;
	public float delay;
	public float alphaFadeStart;
	public bool destroyIfOffscreen;
	public bool adjustXToZero;
	[HideInInspector]
	public int scoreValue;
	[HideInInspector]
	public Action<int> onAutoDestroy;
	
	UIPanel panel;
	
	float xAdjust;
	
	void Start ()
	{
		panel = GetComponent<UIPanel>();

		xAdjust = 0;
		if (adjustXToZero && verticalSpeed != 0) {
			float xDist = 0 - transform.localPosition.x;
			// Sideways speed that reaches x = 0 just as y reaches maxYPosition; e.g. from (90, 0)
			// with maxY 300 and speed 150 the trip takes 2 seconds, giving -45 per second.
			xAdjust = (maxYPosition - transform.localPosition.y) / verticalSpeed;
			xAdjust = xDist / xAdjust;
		}
	}

	void Update ()
	{
		if (delay > 0) {
			delay -= Time.deltaTime;
			return;
		}
		transform.localPosition += new Vector3(xAdjust * Time.deltaTime, verticalSpeed * Time.deltaTime, 0);
		if (alphaFadeStart > 0 && panel != null) {
			float dist = maxYPosition - transform.localPosition.y;
			if (dist < alphaFadeStart) {
				// Alpha falls linearly over the last alphaFadeStart units, e.g. 0.5 when halfway
				// through that band.
				panel.alpha = dist / alphaFadeStart;
			}
		}
		if (transform.localPosition.y > maxYPosition && destroyIfOffscreen) {
			if (onAutoDestroy != null && scoreValue > 0) {
				onAutoDestroy(scoreValue);
			}
			Destroy(this.gameObject);
		}
	}
}
