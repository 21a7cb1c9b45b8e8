/*
 * Blinks a UI widget by toggling its alpha between zero and its starting value every flashSpeed
 * seconds while isFlashing is set. Clearing isFlashing, or calling resetFlash, restores the
 * starting alpha; flashIsActive records that a blink may have left it at zero.
 */
using UnityEngine;

public class FlashWidget : MonoBehaviour
{
	public bool isFlashing;
	public float flashSpeed;
	public UIWidget targetWidget;
	
	float elapsedTime;
	bool flashIsActive;
	float oldAlpha;
	
	void Start ()
	{
		if (targetWidget == null) {
			targetWidget = GetComponent<UIWidget>();
		}
		if (targetWidget == null) {
			this.enabled = false;
			return;
		}
		oldAlpha = targetWidget.alpha;
	}

	public void resetFlash ()
	{
		isFlashing = false;
		if (flashIsActive && targetWidget != null) {
			targetWidget.alpha = oldAlpha;
		}
		flashIsActive = false;
		elapsedTime = 0;
	}

	void Update ()
	{
		if (isFlashing) {
			flashIsActive = true;
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= flashSpeed) {
				if (targetWidget.alpha == oldAlpha) {
					targetWidget.alpha = 0;
				} else {
					targetWidget.alpha = oldAlpha;
				}
				elapsedTime = 0;
			}
		} else if (flashIsActive) {
			flashIsActive = false;
			elapsedTime = 0;
			targetWidget.alpha = oldAlpha;
		}
	}
}
