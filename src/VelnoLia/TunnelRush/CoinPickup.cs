/*
 * A coin pickup whose Apply override only plays its assigned sound effect through SoundManager.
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
        }
    }
}
