/*
 * Helpers that change one part of a value-type property: each reads the whole Vector3 or Color,
 * edits one field and writes it back, because a struct returned by a property is a copy and
 * editing it alone would not change the object.
 */
using UnityEngine;

public static class HBExtensions {
	public static void SetLocalPositionX(this Transform _transform, float _x)
	{
		Vector3 position = _transform.localPosition;
		position.x = _x;
		_transform.localPosition = position;
	}

	public static void SetLocalPositionY(this Transform _transform, float _y)
	{
		Vector3 position = _transform.localPosition;
		position.y = _y;
		_transform.localPosition = position;
	}

	public static void SetSpriteRendererColorAlpha(this SpriteRenderer _sprite, float _alpha)
	{
		Color color = _sprite.color;
		color.a = _alpha;
		_sprite.color = color;
	}

	public static void SetSpriteColorAlpha(this tk2dSprite _sprite, float _alpha)
	{
		Color color = _sprite.color;
		color.a = _alpha;
		_sprite.color = color;
	}
}
