// Stand-in for the Vectrosity plug-in: a VectorLine keeps its points, colour and width and how long it is drawn; it draws nothing.
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		public string name;
		public Vector3[] points3;
		public Color color;
		public Material material;
		public float lineWidth;

		float mDrawUntil = -1f;

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width)
		{
			this.name = name;
			points3 = points;
			this.color = color;
			this.material = material;
			lineWidth = width;
		}

		// Fills the points with a closed circle around origin, in the plane facing upVector: the last point meets the first.
		public void MakeCircle(Vector3 origin, Vector3 upVector, float radius)
		{
			int segments = points3.Length - 1;
			if (segments < 1) return;
			Vector3 up = upVector.normalized;
			Vector3 a = Vector3.Cross(up, Mathf.Abs(up.y) < 0.99f ? Vector3.up : Vector3.forward).normalized;
			Vector3 b = Vector3.Cross(up, a);
			for (int i = 0; i <= segments; ++i)
			{
				float angle = 2f * Mathf.PI * i / segments;
				points3[i] = origin + (a * Mathf.Cos(angle) + b * Mathf.Sin(angle)) * radius;
			}
		}

		// Drawn every frame in 3D space; for time seconds when time is positive, else until the line is dropped.
		public void Draw3DAuto(float time)
		{
			mDrawUntil = time > 0f ? Time.time + time : float.MaxValue;
		}

	}
}
