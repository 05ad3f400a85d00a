/*
 * Base for touch-reacting components: TouchManager calls OnTouch on each TouchHandler of the
 * object a touch began on, stopping at the first that returns true. The default forwards to
 * TouchListener, which Start gives an empty subscriber.
 */
using UnityEngine;

// A generic class that implements touch-handling, utilizes
// TouchManager's messaging features.
public class TouchHandler : MonoBehaviour {

	protected virtual void Start() {
		TouchListener += new OnTouchDelegate(delegateListener);
	}
	
	protected virtual void OnDestroy () {
		TouchListener -= new OnTouchDelegate(delegateListener);
	}
	
	public delegate void OnTouchDelegate(string whichManager, TouchObject touch);
	public event OnTouchDelegate TouchListener;
	
	public virtual bool OnTouch(string whichManager, TouchObject touch) {
		TouchListener.Invoke(whichManager, touch);
		return false;
	}
	
	private void delegateListener(string whichManager, TouchObject touch) {
	}
}
