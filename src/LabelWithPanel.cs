/*
 * Holds a label and its panel together for other code to reference.
 */
using UnityEngine;

public class LabelWithPanel : MonoBehaviour
{
	public UILabel label;
	public UIPanel panel;
}
