// Stand-in for the Unity engine: the Animator. Not Unity's code; written from the game's calls.
// There are no clips: the Animator records the state it was last sent to (a trigger's name or a
// CrossFade state) and how far it has played. Every state lasts a fixed 1 s. A scene gives its
// states the animation events that Unity's clips carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public float length;
		public float normalizedTime;

		public bool IsName(string name) { return this.name == name; }
	}

	struct StateEvent
	{
		public string state;
		public float time;
		public string method;
	}

	public class Animator : Behaviour
	{
		const float StateLength = 1f;
		float speedValue = 1f;
		[NonSerialized] string state = "";
		[NonSerialized] float played;   // seconds of the state played (scaled time × speed) up to 'since'
		[NonSerialized] float since;    // Time.time when 'played' was brought up to date
		[NonSerialized] List<string> triggers = new List<string>();

		// The animation events of the states: once a state has played past the time (seconds), the
		// method is called by name on this object, once each time the state is entered.
		List<StateEvent> events = new List<StateEvent>();
		[NonSerialized] List<int> fired = new List<int>();

		// The triggers received, in order (for tests).
		public IReadOnlyList<string> Triggers { get { return triggers; } }

		// Stand-in only: what a scene gives a state, as a clip carries its events.
		public void AddEvent(string stateName, float time, string method)
		{
			events.Add(new StateEvent { state = stateName, time = time, method = method });
		}

		// Called by the host each frame, after Update.
		internal void FireEvents()
		{
			for (int i = 0; i < events.Count; i++)
			{
				if (events[i].state == state && Played() >= events[i].time && !fired.Contains(i))
				{
					fired.Add(i);
					gameObject.SendMessage(events[i].method);
				}
			}
		}

		// Playing advances with scaled time × speed while the Animator is active and enabled
		// (as seen when the speed changes or the state is read).
		float Played()
		{
			return played + (isActiveAndEnabled ? (Time.time - since) * speedValue : 0f);
		}

		public float speed
		{
			get { return speedValue; }
			set { played = Played(); since = Time.time; speedValue = value; }
		}

		void Enter(string stateName, float normalizedTime)
		{
			state = stateName;
			fired.Clear();
			played = normalizedTime * StateLength;
			since = Time.time;
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			Enter(name, 0f);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			Enter(stateName, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { name = state, length = StateLength, normalizedTime = Played() / StateLength };
		}
	}
}
