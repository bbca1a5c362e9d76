/*
 * Caches transform and gameObject in fields, filled in Awake or on first access. Each cache has a
 * bool flag, so after the first fill the getter only tests a plain flag.
 */
using UnityEngine;

public abstract class BaseMonoBehaviour : MonoBehaviour
{
	private Transform _transform;
	private bool _isTransformCached;

	/// <summary>
	/// new hides the inherited property only for code that sees this type. References typed as
	/// MonoBehaviour or Component still use Unity's own property.
	/// </summary>
	public new Transform transform {
		get {
			if (!_isTransformCached) {
				_isTransformCached = true;
				_transform = base.transform;
			}
			return _transform;
		}
	}

	private GameObject _gameObject;
	private bool _isGameObjectCached;

	public new GameObject gameObject {
		get {
			if (!_isGameObjectCached) {
				_isGameObjectCached = true;
				_gameObject = base.gameObject;
			}
			return _gameObject;
		}
	}

	/// <summary>
	/// Subclasses that override this should call base.Awake. Without that call the getters still
	/// fill the caches lazily.
	/// </summary>
	protected virtual void Awake()
	{
		if (!_isTransformCached) {
			_isTransformCached = true;
			_transform = base.transform;
		}
		if (!_isGameObjectCached) {
			_isGameObjectCached = true;
			_gameObject = base.gameObject;
		}
	}
}
