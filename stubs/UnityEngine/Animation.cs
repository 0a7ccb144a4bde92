// Stand-in for Unity's API: Animation and Animator. Nothing moves: an Animation plays for its clip's length
// on the game clock; an Animator keeps what it was told (state, triggers, integers), which the stand-in
// members lastPlayed, lastPlayedState, lastTrigger, triggers and integers let the player's screen show.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        // Scenes give their own clip; a blank one (0.5 s) stands in until then.
        [SerializeField]
        private AnimationClip m_Clip = new AnimationClip();

        private bool m_Playing;
        private float m_StartTime;
        private string m_LastPlayed;

        // The default clip. Play(name) plays it under that name (a scene gives each Animation the one clip
        // its script plays), so clip.length is how long any Play lasts.
        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool isPlaying
        {
            get { return m_Playing && m_Clip != null && Time.time - m_StartTime < m_Clip.length; }
        }

        // Stand-in: the name of the last animation played (null before any).
        public string lastPlayed
        {
            get { return m_LastPlayed; }
        }

        public bool Play()
        {
            return m_Clip != null && Play(m_Clip.name);
        }

        public bool Play(string animation)
        {
            if (m_Clip == null)
            {
                return false;
            }
            m_Playing = true;
            m_StartTime = Time.time;
            m_LastPlayed = animation;
            return true;
        }

        // Back to the start of the animation.
        public void Rewind()
        {
            m_StartTime = Time.time;
        }

        public void Rewind(string name)
        {
            if (m_LastPlayed == name)
            {
                Rewind();
            }
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public class Animator : Behaviour
    {
        private string m_State;
        private string m_LastTrigger;
        private readonly List<string> m_Triggers = new List<string>();
        private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();

        // Stand-in: the state last given to Play (null before any).
        public string lastPlayedState
        {
            get { return m_State; }
        }

        // Stand-in: the trigger set last (null before any).
        public string lastTrigger
        {
            get { return m_LastTrigger; }
        }

        // Stand-in: the triggers set and not reset (with no state machine here, nothing consumes them).
        public IReadOnlyList<string> triggers
        {
            get { return m_Triggers; }
        }

        // Stand-in: the integer parameters set.
        public IReadOnlyDictionary<string, int> integers
        {
            get { return m_Integers; }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_State = stateName;
        }

        public void SetTrigger(string name)
        {
            if (!m_Triggers.Contains(name))
            {
                m_Triggers.Add(name);
            }
            m_LastTrigger = name;
        }

        public void ResetTrigger(string name)
        {
            m_Triggers.Remove(name);
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }
    }
}
