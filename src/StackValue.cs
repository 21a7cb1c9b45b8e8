/*
 * Shows a stack total in a label, hiding it at 0, and resizes the label between two sizes whenever
 * cardAtlasChanged is raised; the handler is subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class StackValue : MonoBehaviour
{
	public UILabel valueLabel;
	
	int _stackValue;

	readonly Vector2 normalSize = new Vector2(104, 24);
	readonly Vector2 largeSize = new Vector2(104, 48);
	
	void Awake ()
	{
		stackValue = 0;
		CardsGameBoard.cardAtlasChanged += atlasChanged;
	}
	
	void Start ()
	{
	}

	void OnDestroy ()
	{
		CardsGameBoard.cardAtlasChanged -= atlasChanged;
	}

	void atlasChanged (bool largeCards)
	{
		Vector2 size = largeCards ? largeSize : normalSize;
		valueLabel.width = (int)size.x;
		valueLabel.height = (int)size.y;
	}
	
	void Update ()
	{
	}

	public int stackValue {
		get {
			return _stackValue;
		}
		set {
			_stackValue = value;
			valueLabel.text = _stackValue.ToString("N0");
			if (value == 0) {
				valueLabel.enabled = false;
			} else {
				valueLabel.enabled = true;
			}
		}
	}
}
