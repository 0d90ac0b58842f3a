/*
 * Base for pickups: OnCollected runs the subclass's Apply, then destroys this component, leaving
 * its GameObject in place.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public abstract class Interactable : MonoBehaviour {

		public void OnCollected() {
			Apply();
			Destroy(this);
		}

		protected abstract void Apply();
	}
}
