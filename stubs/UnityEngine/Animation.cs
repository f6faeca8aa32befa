// Stand-in for the Unity engine: the Animator. Not Unity's code; written from the game's calls.
// There are no clips: the Animator records the state it was last sent to (a trigger's name or a
// CrossFade state) and how far it has played. Every state lasts a fixed 1 s.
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

	public class Animator : Behaviour
	{
		const float StateLength = 1f;
		float speedValue = 1f;
		[NonSerialized] string state = "";
		[NonSerialized] float played;   // seconds of the state played (scaled time × speed) up to 'since'
		[NonSerialized] float since;    // Time.time when 'played' was brought up to date
		[NonSerialized] List<string> triggers = new List<string>();

		// The triggers received, in order (for tests).
		public IReadOnlyList<string> Triggers { get { return triggers; } }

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
