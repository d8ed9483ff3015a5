// Stands in for Unity's touch input and the Android back key, fed by the host (touches, taps, back presses).
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static int backFrame = -1;

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && backFrame == Host.frame; }
        public static float GetAxis(string axisName) { return 0f; }
    }

    public static partial class Host
    {
        /// The fingers on the screen from the next frame on, until set again.
        public static void SetTouches(params Touch[] touches) { Input.current = touches; }

        /// The Android back key, pressed during the next frame.
        public static void Back() { Input.backFrame = frame + 1; }

        /// A tap on the object, as a finger makes it: down on the next frame, up on the one after, at the point
        /// where the camera showing its layer sees its collider. Scripts see the touches (CsTouchInput raycasts
        /// them); NGUI's OnPress and OnClick go to the object itself when its collider is on, as UICamera sends
        /// them to the widget on top.
        public static void Click(GameObject target)
        {
            Post(() =>
            {
                Camera cam = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && (c.cullingMask & 1 << target.layer) != 0 && (cam == null || c.depth > cam.depth)) cam = c;
                Collider box = target.GetComponent<Collider>();
                if (cam == null || !target.activeInHierarchy) { Debug.Log("Host: no camera shows " + target.name + " to tap"); return; }
                Vector2 p = cam.WorldToScreenPoint(box != null ? box.bounds.center : target.transform.position);
                bool ngui = box != null && box.enabled;
                SetTouches(new Touch { phase = TouchPhase.Began, position = p });
                if (ngui) target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                Post(() =>
                {
                    SetTouches(new Touch { phase = TouchPhase.Ended, position = p });
                    if (ngui)
                    {
                        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    }
                    Post(() => SetTouches());
                });
            });
        }
    }
}
