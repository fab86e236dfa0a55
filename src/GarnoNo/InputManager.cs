using GarnoNo.Popup;
using UnityEngine;

namespace GarnoNo
{
    // The game's reading of the pointer (the mouse stands for the touch).
    public static class InputManager
    {
        private static int sampledFrame = -1;
        private static Vector3 sampledPosition;
        private static bool sampledHeld;
        private static Vector3 dragDelta;

        // The screen was pressed this frame. A press while a popup is open lands on the popup,
        // not on the screen, so it does not count.
        public static bool ScreenTouchDown
        {
            get { return Input.GetMouseButtonDown(0) && !PopupManager.IsAnyPopupOpen; }
        }

        // Pointer movement this frame, in pixels, while the pointer is held; zero on the frame of
        // the press and when not held. The previous position is the one seen by the last frame's
        // read, so read it every frame (as an Update does).
        public static Vector3 DragDelta
        {
            get
            {
                Sample();
                return dragDelta;
            }
        }

        private static void Sample()
        {
            int frame = Time.frameCount;
            bool held = Input.GetMouseButton(0);
            Vector3 position = Input.mousePosition;
            // Already read this frame (the pointer is where that read saw it).
            if (frame == sampledFrame && held == sampledHeld && position == sampledPosition)
                return;

            bool continued = held && sampledHeld && sampledFrame == frame - 1 && !Input.GetMouseButtonDown(0);
            dragDelta = continued ? position - sampledPosition : Vector3.zero;

            sampledFrame = frame;
            sampledPosition = position;
            sampledHeld = held;
        }
    }
}
