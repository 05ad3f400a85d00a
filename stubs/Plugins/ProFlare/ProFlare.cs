// Stand-in for ProFlare's lens flare component: a plain MonoBehaviour keeping its tint; nothing is drawn.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
	// A field, since the game assigns its .r/.g/.b.
	public Color GlobalTintColor = Color.white;
}
