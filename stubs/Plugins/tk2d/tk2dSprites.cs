// Stands in for 2D Toolkit's sprites (tk2dBaseSprite and its kinds, sprite definitions, collections, animator):
// they keep the sprite name/id, color, scale, clip rect and dimensions; nothing is drawn.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] string _spriteName = "";
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = _spriteName ?? "" }; } }

	public void SetSprite(string spriteName)
	{
		_spriteName = spriteName;
	}

	// Without the collection's table the name of a sprite set by id is its id.
	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
		_spriteName = newSpriteId.ToString();
	}

	public void Build()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50, 50);

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect _clipRect = new Rect(0, 0, 1, 1);

	public Rect ClipRect { get { return _clipRect; } set { _clipRect = value; } }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] int _frame;

	public void SetFrame(int currFrame)
	{
		_frame = currFrame;
	}
}
