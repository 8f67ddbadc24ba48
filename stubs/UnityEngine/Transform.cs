// Stand-in for the Unity engine's Transform: local values, world values composed through the
// parents, re-parenting that keeps the world position and rotation, and foreach over the direct
// children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> _children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
				Runtime.Refresh(gameObject);
			}
		}

		/// <summary>
		/// Moves this transform under another one, keeping its local values.
		/// </summary>
		internal void SetParent(Transform value)
		{
			if(_parent != null)
			{
				_parent._children.Remove(this);
			}
			_parent = value;
			if(_parent != null)
			{
				_parent._children.Add(this);
			}
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition); }
			set
			{
				if(_parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 offset = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
				Vector3 scale = _parent.lossyScale;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>
		/// The direct children, in the order they were parented.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return _children.GetEnumerator();
		}

		/// <summary>
		/// Turns the transform by Euler angles in degrees around its own axes.
		/// </summary>
		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}
	}
}
