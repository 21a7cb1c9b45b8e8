/*
 * Queues short text messages and releases at most one per second, each as a new label copied from
 * labelPrefab. Each label pops from a tenth of its size to full size, starts moving toward
 * offScreenLocation after half a second over two seconds, fades out over two seconds after one
 * second, and is destroyed when the move finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageManager : MonoBehaviour
{
	const float DelayBetweenMessages = 1f;
	
	static MessageManager instance;
	
	public UIPanel messagePanel;
	public UILabel labelPrefab;
	
    public Transform offScreenLocation;
	
	List<MyMessage> messageList;
	float elapsedTime;
	
	void Awake ()
	{
		messageList = new List<MyMessage>();
		if (instance == null) instance = this;
	}

	void Start ()
	{
	}

	void Update ()
	{
		if (elapsedTime > 0) {
			elapsedTime -= Time.deltaTime;
		} else if (messageList.Count > 0) {
			string text = messageList[0].text;
			Color color = messageList[0].color;
			messageList.RemoveAt(0);
			GameObject go = NGUITools.AddChild(this.gameObject, labelPrefab.gameObject);
			UILabel newLabel = go.GetComponent<UILabel>();
			newLabel.text = text;
			newLabel.color = color;
			elapsedTime = DelayBetweenMessages;
			
			TweenTransform xform = TweenTransform.Begin(newLabel.gameObject, 2f, offScreenLocation);
			xform.delay = 0.5f;
			xform.ignoreTimeScale = false;
			xform.AddOnFinished(messageTransformComplete);
			TweenAlpha talpha = TweenAlpha.Begin(newLabel.gameObject, 2, 0f);
			talpha.delay = 1;
			talpha.ignoreTimeScale = false;
			newLabel.transform.localScale = Vector3.one * 0.1f;
			TweenScale tSize = TweenScale.Begin(newLabel.gameObject, 0.125f, Vector3.one);
			tSize.ignoreTimeScale = false;
		}
	}

	void messageTransformComplete ()
	{
		// UITweener.current is the tween whose finish callback is running, so this destroys that
		// message's label.
		Destroy(UITweener.current.gameObject);
	}

	public static void AddMessage (string text, Color color, bool dontQueue = false)
	{
		// With dontQueue, the message is dropped while anything is still waiting, so repeated
		// notices do not pile up.
		if (dontQueue && instance.messageList.Count > 0) {
			return;
		}
		instance.messageList.Add(new MyMessage(text, color));
	}

	public static void AddMessage (string text, bool dontQueue = false)
	{
		if (dontQueue && instance.messageList.Count > 0) {
			return;
		}
		instance.messageList.Add(new MyMessage(text));
	}

	class MyMessage
	{
		public string text;
		public Color color;

		public MyMessage(string inText)
		{
			text = inText;
			// Messages without a color default to yellow.
			color = Color.yellow;
		}

		public MyMessage(string inText, Color inColor)
		{
			text = inText;
			color = inColor;
		}
	}
}
