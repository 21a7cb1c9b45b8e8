/*
 * Plays a scale animation through the scaleFactor list and back to 1, splitting wobbleDuration
 * evenly over scaleFactor.Length + 1 stages. Setting startWobble while idle (stage -1) begins it;
 * each stage lerps from the previous factor to the next, and wobbleComplete runs once the last
 * stage ends.
 */
using UnityEngine;
using System;

public class JellyWobble : MonoBehaviour
{
	public static JellyWobble currentWobble;
	
	public bool jellySquash;
	public bool startWobble;
	public float[] scaleFactor;
	public float wobbleDuration;
	
	public Action wobbleComplete;
	
    Vector3 initialScale;
    float elapsedTime;
    int stage;
    float stageDuration;
    float initialScaleFactor;
    private float targetScaleFactor;

	void Start ()
	{
		resetWobble();
	}
	
	void Update ()
	{
		elapsedTime += Time.deltaTime;
		if (stage < 0 && startWobble) {
			startWobble = false;
			resetWobble();
			if (scaleFactor != null && scaleFactor.Length > 0 && stageDuration > 0) {
				stage = 0;
				initialScaleFactor = 1.0f;
				targetScaleFactor = scaleFactor[0];
			}
		} else if (stage >= 0) {
			processWobble();
		}
	}

    void processWobble ()
    {
		currentWobble = this;
        float currentScale = Mathf.Lerp(initialScaleFactor, targetScaleFactor,  elapsedTime / stageDuration);
        if (jellySquash) {
            // Squash mode divides x by the factor and multiplies y, so height grows as width
            // shrinks.
            transform.localScale = new Vector3(
					initialScale.x / currentScale, initialScale.y * currentScale, initialScale.z);
        } else {
            transform.localScale = initialScale * currentScale;
        }
        if (elapsedTime >= stageDuration) {
            elapsedTime = 0;
            stage++;
            initialScaleFactor = targetScaleFactor;
            if (stage < scaleFactor.Length) {
                targetScaleFactor = scaleFactor[stage];
            } else if (stage == scaleFactor.Length) {
                targetScaleFactor = 1f;
            } else {
                stage = -1;
				if (wobbleComplete != null) {
					wobbleComplete();
				}
            }
        }
    }

    void resetWobble ()
    {
        initialScale = transform.localScale;
        elapsedTime = 0;
        stage = -1;
		if (scaleFactor != null && scaleFactor.Length > 0) {
			// E.g. factors {1.2, 0.9} over 0.6 seconds give three 0.2-second stages: 1 to 1.2, 1.2
			// to 0.9, 0.9 to 1.
			stageDuration = wobbleDuration / (scaleFactor.Length + 1);
		}
    }
}
