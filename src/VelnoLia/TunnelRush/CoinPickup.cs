/*
 * A coin pickup whose Apply override plays its assigned sound effect through SoundManager and removes
 * the coin from the tunnel.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    public class CoinPickup : Interactable
    {
        public AudioClip sfx;

        public float points = 1f;

        protected override void Apply()
        {
            SoundManager.PlaySfx(sfx);
            Destroy(gameObject);
        }
    }
}
