// Stand-in for PigeonCoopToolkit Better Trails (TrailRenderer_Base, PCTrailRendererData, SmokePlume): plain
// components keeping the fields the game sets; no trail is drawn.
using System;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	[Serializable]
	public class PCTrailRendererData
	{
		public float SimpleSizeOverLifeStart = 1;
		public float SimpleSizeOverLifeEnd;
	}

	public class TrailRenderer_Base : MonoBehaviour
	{
		public PCTrailRendererData TrailData = new PCTrailRendererData();
		public bool Emit = true;
	}

	public class SmokePlume : TrailRenderer_Base
	{
		public Vector3 ConstantForce;
	}
}
