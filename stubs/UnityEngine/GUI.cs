// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. What each frame draws is
// kept as text lines in Engine.drawn; buttons answer taps and held touches on a 1920 x 1080 screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class GUI {
        static readonly GUISkin defaultSkin = new GUISkin();
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static GUISkin currentSkin;
        static Vector2 offset;
        public static bool enabled;
        public static Color color;
        public static Matrix4x4 matrix;

        public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }

        internal static void Reset() {
            enabled = true;
            color = Color.white;
            matrix = new Matrix4x4();
            currentSkin = null;
            offset = new Vector2(0, 0);
            groups.Clear();
        }

        /// <summary>
        /// Only offsets, where Unity's group also clips.
        /// </summary>
        public static void BeginGroup(Rect position) {
            groups.Push(offset);
            offset = new Vector2(offset.x + position.x, offset.y + position.y);
        }

        public static void EndGroup() { offset = groups.Pop(); }

        static Rect Draw(string kind, string content, Rect position) {
            var r = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
            Engine.drawn.Add(string.Format("{0} \"{1}\" {2}{3}", kind, content, r, matrix.angle != 0 ? " rotated " + matrix.angle : ""));
            return r;
        }

        /// <summary>
        /// Style is ignored in all draw calls here, unlike Unity.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style = null) { Draw("Label", text, position); }
        public static void Label(Rect position, Texture2D image, GUIStyle style = null) { Draw("Label", image?.name, position); }
        public static void Box(Rect position, Texture2D image, GUIStyle style = null) { Draw("Box", image?.name, position); }
        public static void DrawTexture(Rect position, Texture2D image) { Draw("Texture", image?.name, position); }

        public static bool Button(Rect position, string text, GUIStyle style = null) { return Pressed(Draw("Button", text, position), Engine.taps); }
        public static bool Button(Rect position, Texture2D image, GUIStyle style) { return Pressed(Draw("Button", image?.name, position), Engine.taps); }
        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Pressed(Draw("RepeatButton", text, position), Engine.holds.Concat(Engine.taps)); }

        static bool Pressed(Rect r, IEnumerable<Vector2> points) { return enabled && points.Any(r.Contains); }
    }

    public static class GUIUtility {
        /// <summary>
        /// The pivot is ignored and only the angle is summed, where Unity rotates around the pivot.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { GUI.matrix.angle += angle; }
    }

    public class GUIStyle {
        public int fontSize;
    }

    public class GUISkin : Object {
        public GUIStyle label = new GUIStyle();
    }

    public class Texture2D : Object {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class GUITexture : Behaviour {
        public Texture2D texture;
        public Rect pixelInset;
    }
}
