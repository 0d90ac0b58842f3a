/*
 * A jump pad whose Apply passes its curve, top height and distance to GameManager.Player.Jump.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    public class Jump : Interactable
    {
        public AnimationCurve jumpCurve;
        public float topHeight = 130;
        public float dist = 160;

        protected override void Apply()
        {
            GameManager.Player.Jump(jumpCurve, topHeight, dist);
        }
    }
}
