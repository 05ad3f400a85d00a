/*
 * Either plays a camera animation after Delay and then starts the game, or starts it at once.
 * StartGame re-enables the follow camera and starts the drag light ticking. Both delayed calls are
 * made by method name, so renaming those methods breaks them.
 */
using UnityEngine;

public class IntroCam : MonoBehaviour 
{
		public float Delay = 2;
		public bool isEnabled = false;

		public AutoCam DisabledCam;
		public Camera AnimatedCamera;
		
		Vector3 localPosition;
		Quaternion localRotation;

		private bool gameStarted;
		
		void Start () 
		{
				if (isEnabled)
				{
						Invoke("StartAnimation", Delay);
				}
				else
				{
						StartGame();
				}
		}

		void StartAnimation()
		{
				DisabledCam.enabled = false;
				AnimatedCamera.animation.Play();
				Invoke("StartGame", AnimatedCamera.animation.clip.length);
		}
		
		void Update () 
		{
				if (!AnimatedCamera)
				{
						return;
				}
		}

		void StartGame()
		{
				gameStarted = true;
				DisabledCam.enabled = true;
				SceneManager.instance.DragLightSign.ActivateTicking();
		}
}
