// Stand-in for the Unity engine (not Unity): Transform — hierarchy and local/world placement.
using System.Collections.Generic;

namespace UnityEngine
{
	/// World placement composes translate * rotate * scale up the parent chain.
	public class Transform : Component
	{
		internal Transform parentField;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// Setting keeps the world position, rotation and scale; null makes this a root.
		public Transform parent
		{
			get => parentField;
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				parentField?.children.Remove(this);
				parentField = value is null || value.destroyed ? null : value;
				parentField?.children.Add(this);
				position = p;
				rotation = r;
				localScale = parentField is null ? s : Div(s, parentField.lossyScale);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		/// Direct child by name, inactive ones included.
		public Transform FindChild(string name)
		{
			foreach (Transform c in children) if (c.name == name) return c;
			return null;
		}

		public Vector3 position
		{
			get => parentField is null ? localPosition : parentField.TransformPoint(localPosition);
			set => localPosition = parentField is null ? value : parentField.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentField is null ? localRotation : parentField.rotation * localRotation;
			set => localRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value;
		}

		/// <summary>
		/// Internal in this stub, whereas Unity exposes lossyScale publicly to scripts.
		/// </summary>
		internal Vector3 lossyScale => parentField is null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

		/// <summary>
		/// Internal here, while Unity's TransformPoint is public.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentField is null ? q : parentField.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentField is null ? p : parentField.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(localRotation) * (q - localPosition), localScale);
		}

		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
	}
}
