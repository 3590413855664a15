/*
 * Turns the shared joystick values into player input each frame. "move" steers the player relative
 * to the camera. A network move request is sent only when motion changes enough. "attack" aims the
 * cannon, either at a screen point projected onto the ground or along the stick direction. A z
 * value above 0.9 fires.
 */
using UnityEngine;

namespace Utils.Joystick
{
    public class MobileController : IController
    {
        public void OnUpdate(LevelObjects.Player player)
        {
            float moveHor    = Utils.Joystick.Joystick.GetValue("move").x;
            float moveVer    = Utils.Joystick.Joystick.GetValue("move").y;
            float cannonHor  = Utils.Joystick.Joystick.GetValue("attack").x;
            float cannonVer  = Utils.Joystick.Joystick.GetValue("attack").y;
            float attackJust = Utils.Joystick.Joystick.GetValue("attack").z;
            float pointBack  = Utils.Joystick.Joystick.GetValue("attack").w;

            Vector3 targetVelocity = Vector3.zero;
            Vector3 targetMove     = Vector3.zero;

            // A dead zone of 0.2 on either axis filters small stick deflection.
            if (Mathf.Abs(moveVer) > 0.2f || Mathf.Abs(moveHor) > 0.2f)
            {
                Vector3 cameraForward = Camera.main.transform.forward;
                cameraForward.y = 0;
                cameraForward.Normalize();

                // The vertical stick value goes into x and the horizontal into z; x then scales
                // the flat camera forward and z the camera right, so pushing up moves away from
                // the camera. Normalizing makes the direction independent of how far the stick is
                // pushed.
                targetVelocity = new Vector3(moveVer, 0, moveHor);
                targetVelocity.Normalize();

                targetMove          = cameraForward * targetVelocity.x * 3f + Camera.main.transform.right * targetVelocity.z * 3f;
                targetMove.y        = 0f;
                targetMove.Normalize();

                player.m_vTargetPos          = player.transform.position + targetMove;
                player.m_vNewTargetRotation = targetMove;
                player.m_bMove              = true;
            }
            else
            {
                player.m_bMove = false;
            }

            targetVelocity = Vector3.zero;
            if (player.m_bMove)
            {
                targetVelocity                 = targetMove * player.MoveSpeed;
                player.m_vMoveSpeed = targetMove * player.MoveSpeed;
            }
            else
            {
                player.m_vMoveSpeed = Vector3.zero;
            }

            // Below a speed of 1 the player counts as stopped, even while the stick is held.
            if (player.m_vSpeed.magnitude < 1f)
            {
                player.m_bMove = false;
            }

            // A request is considered only when the moving flag changes, the velocity turns by
            // more than 1 degree, or its magnitude changes by more than 0.5.
            if (player.m_bNetMove != player.m_bMove || (Vector3.Angle(player.m_vOldRequestTarget, player.m_vSpeed) > 1f
                                                           || Mathf.Abs(player.m_fOldRequestVel - player.m_vSpeed.magnitude)
                                                           > 0.5f)
            )
            {
                // Skips the request when the player was already stopped and both the last sent and
                // current velocities are under 0.1, so idle frames do not resend stops.
                bool sendNet = player.m_bNetMove || player.m_vOldRequestTarget.magnitude >= 0.1f
                               || player.m_vSpeed.magnitude >= 0.1f;
                if (sendNet)
                {
                    player.m_bNetMove           = player.m_bMove;
                    player.m_fOldRequestVel     = player.m_vSpeed.magnitude;
                    player.m_vOldRequestTarget = player.m_vSpeed;

                    Vector3 speed = player.m_vSpeed;
                    // Copies the ground-plane z into y, so the request's x and y carry the
                    // horizontal velocity.
                    speed.y = speed.z;
                    player.Item.RequestMove(player.transform.position + targetMove,
                        speed, player.m_bNetMove);
                }
            }

            Vector3 cameraForwardFlat = Camera.main.transform.forward;
            cameraForwardFlat.y = 0;
            cameraForwardFlat.Normalize();
            // A negative w marks x and y as screen coordinates; the ray is intersected with the
            // ground plane y = 0 and the cannon turns toward the hit point on the flat.
            if (pointBack < 0f)
            {
                Vector3 point       = new Vector3(cannonHor, cannonVer, 0);
                Plane   bottomPlane = new Plane(Vector3.up, 0f);
                Ray     ray         = Camera.main.ScreenPointToRay(point);
                float   dist        = 0;
                if (bottomPlane.Raycast(ray, out dist))
                {
                    Vector3 newVector = ray.GetPoint(dist) - player.m_view.m_cannon.position;
                    newVector.y                  = 0;
                    player.m_view.m_cannon.rotation = Quaternion.LookRotation(newVector.normalized);
                }
            }
            else
            {
                // Stick aim points 5 units out along the camera-relative direction; a deflection
                // of 0.1 or less keeps the previous rotation, so releasing the stick does not snap
                // the cannon.
                Vector3 point = player.transform.position + cameraForwardFlat * cannonVer * 5f + Camera.main.transform.right * cannonHor * 5f;

                if (new Vector3(cannonHor, 0, cannonVer).magnitude > 0.1f)
                {
                    player.m_view.m_cannon.rotation = Quaternion.LookRotation((point - player.transform.position).normalized);
                }
                else
                {
                    player.m_view.m_cannon.rotation = player.m_qOldCannonRotation;
                }

                player.m_qOldCannonRotation = player.m_view.m_cannon.rotation;
            }

            // Fires on any frame where z exceeds 0.9.
            if (attackJust > 0.9f)
            {
                player.Attack();
            }
        }
    }
}
