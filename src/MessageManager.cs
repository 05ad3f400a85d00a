using UnityEngine;
using System.Collections.Generic;

public class Message
{
	public string Text { get { return mesh.text; } }
	
	private GameObject gameobject;
	public GameObject gameObject { 
		get { return gameobject;}
		set {
			gameobject = value;
			mesh = gameobject.GetComponent<tk2dTextMesh>();
		}
	}

	public tk2dTextMesh mesh;
	// How much time we last displayed this message.
	public float Timeout;
	// How long it will take to fade it out.
	public float FadeTime;
	
	// this message's velocity.
	public Vector3 Velocity;
	
	// Returns false when this message should be vanquished.
	public bool Update(float deltaTime) {
		// check for color alpha fade
		if(Timeout > 0f)
			Timeout -= deltaTime;
		else
		{
			// fade it!
			Color c = mesh.color;
			// Assuming we are fading out ...
			if(c.a > 0f) {
				// FadeTime sets how long the fade lasts. For example, with FadeTime 1 and 60 fps,
				// alpha falls by about 0.0167 each frame and reaches 0 after one second.
				c.a -= deltaTime / FadeTime;
				mesh.color = c;
				if(mesh.color.a <= 0f)
					return false;	// kill this message.
			}
			else
				return false;	// kill this message.
		}
		// Messages keep moving during both the timeout and the fade.
		gameobject.transform.position += Velocity * deltaTime;
		return true;
	}
}

//
// Holds many messages, and updates them accordingly.
//
public class MessageManager : MonoBehaviour
{
	public static MessageManager instance;
	
	// Message timeout
	public float MessageTimeout = 3.0f;
	// Debug message timeout
	public float DMessageTimeout = 5f;
	// How long to take to fade a message
	[Range(0.1f, 3.0f)]
	public float FadeTime = 1.0f;
	// How fast it'll move
	public Vector3 MessageVelocity = new Vector3(0f, 0.5f, 0f);

	// List of messages to be displayed.
	private List<Message> messages;
	
	// Sample text message to clone
	private GameObject Sample;
	
	// Use this for initialization
	void Start () {
		instance = this;
		messages = new List<Message>();
		
		// The first child is used as the template. It is deactivated so only its clones show.
		Sample = transform.GetChild(0).gameObject;
		Sample.SetActive(false);
	}
	
	void OnDestroy() {
		instance = null;
	}
	
	// Update is called once per frame
	void Update () {		
		// The loop runs backwards so that RemoveAt does not skip the next message.
		for(int i = messages.Count - 1; i >= 0; i--) {
			// kill the messages that time out
			if(!messages[i].Update(Time.deltaTime)) {
				Destroy(messages[i].gameObject);
				messages.RemoveAt(i);
			}
		}
	}
	
	private void ShiftMessages(float x, float y, float z) {
		// move all the text down.
		foreach(Message m in messages) {
			m.gameObject.transform.localPosition += new Vector3(x, y, z);
		}
	}
	
	// Create a new message
	private void CreateMessage(string text, float timeout) {
		Message m = new Message();
		m.gameObject = (GameObject)Instantiate(Sample);
		m.gameObject.SetActive(true);
		m.mesh.text = text;
		m.Timeout = timeout;
		m.Velocity = MessageVelocity;
		m.FadeTime = FadeTime;
		// Process the position of the text we are dealling with.
		m.gameObject.transform.parent = transform;
		// Every new message starts at the manager's origin.
		m.gameObject.transform.localPosition = Vector3.zero;
		if(messages.Count > 0) {
			// If the newest existing message is less than 0.5 units away, all older messages are
			// pushed up to open a 0.5 gap. Because the new message is not in the list yet, it does
			// not move.
			float distance = Mathf.Abs(messages[messages.Count - 1].gameObject.transform.position.y - m.gameObject.transform.position.y);
			if(distance < 0.5f)
				ShiftMessages(0f, 0.5f - distance, 0f);
		}
		
		messages.Add(m);
	}
	
	public void ShowCustomMessage(string message, float timeout = 3f) {
		CreateMessage(message, timeout);
	}
	
}
