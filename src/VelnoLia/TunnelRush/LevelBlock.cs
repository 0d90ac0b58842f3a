/*
 * A level section whose length along world z is measured from its child meshes and serialized, so
 * it is available at run time without measuring again.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class LevelBlock : MonoBehaviour {
		[SerializeField, HideInInspector]
		private float length = 50;
		
		public bool IsFinalBlock { get; set; }
		public float BlockLength
		{
			get { return length; }
		}

		/// <summary>
		/// Each mesh's bound corners are moved to world space and the smallest and largest z kept.
		/// Meshes spanning z from 10 to 60 and 40 to 75 give a length of 65. With no child meshes
		/// the result is negative infinity.
		/// </summary>
		public void CalcBounds() {
			var meshes = GetComponentsInChildren<MeshFilter>();
			float min = float.MaxValue;
			float max = float.MinValue;
			for(int i = 0; i < meshes.Length; i++) {
				var meshFilter = meshes[i];
				var b = meshFilter.sharedMesh.bounds;

				var pMin = meshFilter.transform.TransformPoint(b.min);
				var pMax = meshFilter.transform.TransformPoint(b.max);

				min = Mathf.Min(min, Mathf.Min(pMin.z, pMax.z));
				max = Mathf.Max(max, Mathf.Max(pMin.z, pMax.z));
			}
			length = max - min;
		}
	}
}
