/*
 * Turns virtual thumbsticks, keyboard and mouse input into this controller's move, shoot, aim and
 * weapon-change values each frame. Thumbstick movement is read first, and nonzero keyboard axes
 * replace it. While locked, only unlocking happens, and that waits until every fire input is
 * released.
 */
using System;
using UnityEngine;

class TouchController : Controller {
    public override void Update() {
        base.Update();

        VirtualThumbsticks.Update();

        move = Vector2.Scale(VirtualThumbsticks.LeftThumbstick, new Vector2(1, 1));

        if (!Locked) {

            // The right stick fires only when pushed past 0.95 of full deflection.
            shoot = VirtualThumbsticks.RightThumbstick.magnitude > 0.95f;

            shoot |= Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetMouseButton(0);

            UpdateTargetVector();

            Vector2 keyboard = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

            if (keyboard != Vector2.zero) {
                move = keyboard;
            }

            if (Input.GetKey(KeyCode.LeftBracket) || Input.GetAxis("Mouse ScrollWheel") > 0f) {
                changeWeapon = -1;
            }
            // This check runs after the left bracket, so holding both bracket keys selects 1.
            if (Input.GetKey(KeyCode.RightBracket) || Input.GetAxis("Mouse ScrollWheel") < 0f) {
                changeWeapon = 1;
            }

            
            {
                // This keeps diagonal keyboard input at unit length, for example (1,1) of length
                // about 1.41.
                if (move.sqrMagnitude > 1f) {
                    move.Normalize();
                }
            }
        } else {

            if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl) && !Input.GetMouseButton(0)) {
                this.Locked = false;
            }
        }
    }

    public static Vector3 MouseInWorld() {

        return Level.Get.levelCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Level.Get.levelCamera.transform.position.z));
    }

    public override void UpdateTargetVector() {
        Vector3 mouseInWorld = MouseInWorld();

        // The negation makes the aim point from the mouse toward a spot 0.22 game units above the
        // player.
        targetVector = (mouseInWorld.toVector2() -
            DrawableObject.GameToUnity(Level.Get.Player.Position.toVector3() + new Vector3(0, 0.22f, 0)).toVector2()) * -1;
            
        targetVector.Normalize();
    }

    public static bool anyPlayerPressesX() {
        return false;
    }
}
