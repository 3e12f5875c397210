/*
 * Adds extension methods that move a GameObject or Transform to one of nine screen anchors,
 * optionally inset by a pixel offset, as seen through a given camera. Every overload forwards to
 * DoScreenPlacement. It turns the chosen anchor into a screen point, converts that point to world
 * space at the target's depth from the camera, and assigns the result as the target's position.
 */
using UnityEngine;

public enum ScreenPosition
{
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}

public static class ScreenPlacementExtension
    {
        /// <summary>
        /// Overloads without a camera use Camera.main, and overloads without an offset use
        /// Vector2.zero, placing the target exactly on the anchor.
        /// </summary>
        public static void ScreenPlacement(this GameObject target, ScreenPosition position)
        {
            DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
        }
        public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
        {
            DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
        }
        public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
        {
            DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
        }
        public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
        {
            DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
        }

        public static void ScreenPlacement(this Transform target, ScreenPosition position)
        {
            DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
        }
        public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
        {
            DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
        }
        public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
        {
            DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
        }
        public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
        {
            DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
        }

        private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
        {
            Vector3 screenPosition = Vector3.zero;

            // Sets the depth for ScreenToWorldPoint. E.g. a camera at z -10 and a target at z 0
            // give 10, which puts the result back at z 0 for a camera facing +z.
            float distanceInUnits = (-renderingCamera.transform.position.z) + (target.position.z);

            switch (position)
            {
                case ScreenPosition.UpperLeft:
                    // Upper anchors measure y down from the top edge, and right anchors measure x
                    // in from the right edge. E.g. on a 1920 by 1080 screen, UpperRight with
                    // offset (50, 20) targets pixel (1870, 1060).
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceInUnits));
                    break;

                case ScreenPosition.UpperMiddle:
                    // Centre anchors use integer halves of the screen size, e.g. width 1081 gives
                    // 540. The x offset shifts the point right of centre.
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceInUnits));
                    break;

                case ScreenPosition.UpperRight:
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceInUnits));
                    break;

                case ScreenPosition.Left:
                    // On the middle row, the y offset shifts the point down from the vertical
                    // centre.
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, distanceInUnits));
                    break;

                case ScreenPosition.Middle:
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, distanceInUnits));
                    break;

                case ScreenPosition.Right:
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, distanceInUnits));
                    break;

                case ScreenPosition.LowerLeft:
                    // Lower anchors measure y up from the bottom edge, so offset (0, 0) lands
                    // exactly on the bottom-left corner.
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, distanceInUnits));
                    break;

                case ScreenPosition.LowerMiddle:
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, pixelsFromEdge.y, distanceInUnits));
                    break;

                case ScreenPosition.LowerRight:
                    screenPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, distanceInUnits));
                    break;

            }

            // Only the position changes; rotation and scale stay as they were.
            target.transform.position = screenPosition;
        }
    }
