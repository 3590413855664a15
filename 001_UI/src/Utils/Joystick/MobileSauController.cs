using UnityEngine;

namespace Utils.Joystick
{
    /// <summary>
    /// Control of a vehicle without a tower ("sau"): the cannon is fixed to the hull, so the move
    /// stick turns the whole hull (x) and drives it forward or back (y); the attack stick fires.
    /// </summary>
    public class MobileSauController : IController
    {
        private const float TURN_SPEED = 90.0f;

        public void OnUpdate(LevelObjects.Player player)
        {
            Vector4 move   = Utils.Joystick.Joystick.GetValue("move");
            Vector4 attack = Utils.Joystick.Joystick.GetValue("attack");

            if (Mathf.Abs(move.x) > 0.2f)
            {
                player.transform.rotation = Quaternion.Euler(0.0f, player.transform.rotation.eulerAngles.y + move.x * TURN_SPEED * Time.deltaTime, 0.0f);
            }

            Vector3 targetMove = Vector3.zero;
            if (Mathf.Abs(move.y) > 0.2f)
            {
                targetMove = player.transform.forward * Mathf.Sign(move.y);
                targetMove.y = 0.0f;
                targetMove.Normalize();

                player.m_vTargetPos = player.transform.position + targetMove;
                player.m_bMove      = true;
                player.m_vMoveSpeed = targetMove * player.MoveSpeed;
            }
            else
            {
                player.m_bMove      = false;
                player.m_vMoveSpeed = Vector3.zero;
            }

            // As for a tank with a tower: the server hears of a start, a stop, or a change of the
            // velocity by more than a degree or half a unit.
            if (player.m_bNetMove != player.m_bMove || Vector3.Angle(player.m_vOldRequestTarget, player.m_vSpeed) > 1f
                || Mathf.Abs(player.m_fOldRequestVel - player.m_vSpeed.magnitude) > 0.5f)
            {
                player.m_bNetMove          = player.m_bMove;
                player.m_fOldRequestVel    = player.m_vSpeed.magnitude;
                player.m_vOldRequestTarget = player.m_vSpeed;

                Vector3 speed = player.m_vSpeed;
                speed.y = speed.z;
                player.Item.RequestMove(player.transform.position + targetMove, speed, player.m_bNetMove);
            }

            if (attack.z > 0.9f)
            {
                player.Attack();
            }
        }
    }
}
