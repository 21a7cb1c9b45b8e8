/*
 * Turns arrow keys, drag gestures and a timed random demo into single-direction slide requests on
 * one board, found once under the UI Root object and shared by every controller through a static
 * field. After a player slide, waitForTouchUp blocks further input until the drag ends or
 * elapsedTime passes 1.5 seconds.
 */
using UnityEngine;

public class CardsGameController : MonoBehaviour
{
	private static CardsGameBoard cardsGameBoard;
	private bool waitForTouchUp;
	private float elapsedTime;
	
	
	private void Start () {
		if (cardsGameBoard == null) {
			cardsGameBoard = GameObject.Find("UI Root").GetComponentInChildren<CardsGameBoard>();
		}
		if (cardsGameBoard == null) {
			Debug.LogError("Unable to find cardsGameBoard");
		}
		elapsedTime = 0;
	}
	
	/// <summary>
	/// Up/down wins over left/right in the same frame; a keyboard slide starts elapsedTime at 1, so
	/// input unlocks after about half a second.
	/// </summary>
	private void readKeyboardInput () {
		float up = 0, right = 0;
		
		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			up = 1;
		} else if (Input.GetKeyDown(KeyCode.DownArrow)) {
			up = -1;
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			right = -1;
		} else if (Input.GetKeyDown(KeyCode.RightArrow)) {
			right = 1;
		}
		
		Vector2 dir = Vector2.zero;
		if (Mathf.Abs(up) > .5f) {
			dir.y = Mathf.Sign(up);
		} else if (Mathf.Abs(right) > .5f) {
			dir.x = Mathf.Sign(right);
		} else {
			return;
		}
		cardsGameBoard.SlideAllCards(dir);
		elapsedTime = 1f;
		waitForTouchUp = true;
	}
	
	private void Update () {
		if (cardsGameBoard.demoMode) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime < 1.5f) {
				return;
			}
			Vector2 dir = CardsGameBoard.Directions[Random.Range(0, CardsGameBoard.Directions.Length)];
			cardsGameBoard.SlideAllCards(dir);
			// A valid demo slide waits one second for the next move, an invalid one only 0.1
			// seconds, so another direction is tried almost at once.
			if (cardsGameBoard.validSlide) {
				elapsedTime = 0.5f;
			} else {
				elapsedTime = 1.4f;
			}
			return;
		}
		
		if (waitForTouchUp) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime > 1.5f) {
				waitForTouchUp = false;
			}
		} else {
			readKeyboardInput();
		}
	}
	
	private void OnDrag (Vector2 delta) {
		if (delta.sqrMagnitude > 80 && !waitForTouchUp) {
			Vector2 dir = Vector2.zero;
			float absX = Mathf.Abs(delta.x);
			float absY = Mathf.Abs(delta.y);
			// A drag must be mostly along one axis: delta (12, 3) has sqrMagnitude 153 and slides
			// right, while (10, 8) is ambiguous and ignored.
			if (absX > 2f * absY) {
				dir.x = Mathf.Sign(delta.x);
			} else if (absY > 2f * absX) {
				dir.y = Mathf.Sign(delta.y);
			} else {
				return;
			}
			cardsGameBoard.SlideAllCards(dir);
			waitForTouchUp = true;
			elapsedTime = 0;
		}
	}
	
	private void OnDragEnd () {
		waitForTouchUp = false;
	}
}
