// Stand-in for Unity's UI, 2D, animation and audio components (Text, Image, Canvas, the board's
// grid layout, Sprite, SpriteRenderer, Animator, CircleCollider2D, AudioSource): they hold their
// state for the scripts and the host's text view; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder for art.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    /// <summary>Keeps the last trigger and the game time it played; the host may give it the events its clips would fire.</summary>
    public class Animator : Behaviour
    {
        public string state = "";
        public float played;
        public List<string> clipEvents = new List<string>();
        public float clipLength = 0.5f;

        /// <summary>After the trigger or bool named, the message is sent to the object once the clip has played.</summary>
        public void AddEvent(string trigger, string message) { clipEvents.Add(trigger + ":" + message); }

        public void SetTrigger(string name) { Play(name); }

        public void SetBool(string name, bool value) { if (value) Play(name); }

        void Play(string name)
        {
            state = name;
            played = Time.time;
            foreach (string e in clipEvents)
                if (e.StartsWith(name + ":")) Player.Later(gameObject, e.Substring(name.Length + 1), clipLength);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual float WorldRadius { get { return 0; } }
    }

    /// <summary>Trigger messages go out when two circles (radius times world scale) start to overlap.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>How many times a sound was started (for tests; nothing is heard).</summary>
        public int playCount;
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { playCount++; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Lines its children up in rows of constraintCount cells, first child top left.</summary>
    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public int constraintCount = 1;

        internal void Arrange()
        {
            int count = transform.childCount;
            int rows = (count + constraintCount - 1) / constraintCount;
            for (int i = 0; i < count; i++)
            {
                float x = (i % constraintCount - (constraintCount - 1) / 2f) * cellSize.x;
                float y = ((rows - 1) / 2f - i / constraintCount) * cellSize.y;
                transform.GetChild(i).localPosition = new Vector3(x, y, 0);
            }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }
}
