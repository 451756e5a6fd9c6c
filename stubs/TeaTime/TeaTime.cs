// Replacement for the TeaTime sequencing library, written from how the scripts call it: a queue of
// timed steps that runs on StartCoroutine of the behaviour that owns it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace matnesis.TeaTime {
	// What a step's callback gets: its sequence, and in a Loop the part of the duration gone, 0 to 1.
	public class TeaHandler {
		public TeaTime self;
		public float t;
	}

	public class TeaTime {
		readonly MonoBehaviour owner;
		readonly List<Func<TeaHandler, IEnumerator>> steps = new List<Func<TeaHandler, IEnumerator>>();
		bool repeat, immutable, playing;
		int run;

		public TeaTime(MonoBehaviour owner) { this.owner = owner; }

		public TeaTime Add(float delay) => Then(h => Wait(delay));
		public TeaTime Add(Action action) => Then(h => Do(() => action()));
		public TeaTime Add(float delay, Action action) => Add(delay).Add(action);
		public TeaTime Add(Action<TeaHandler> action) => Then(h => Do(() => action(h)));
		public TeaTime Wait(Func<bool> condition) => Then(h => Until(condition));
		// Calls back every frame for duration seconds, the last time with t at 1.
		public TeaTime Loop(float duration, Action<TeaHandler> action) => Then(h => Each(duration, h, action));

		// Runs the steps again from the first once they are done.
		public TeaTime Repeat() { repeat = true; return this; }
		// Keeps the steps once they are done, so Play runs them again; else they are dropped.
		public TeaTime Immutable() { immutable = true; return this; }
		// Steps run from the first one, so Forward has nothing more to set.
		public TeaTime Forward() => this;

		public TeaTime Play() {
			if (!playing) {
				playing = true;
				owner.StartCoroutine(Run(++run));
			}
			return this;
		}

		// Ends the run at once, even from inside its own step; the next Play starts from the first step.
		public TeaTime Stop() {
			run++;
			playing = false;
			return this;
		}

		TeaTime Then(Func<TeaHandler, IEnumerator> step) {
			steps.Add(step);
			return this;
		}

		IEnumerator Run(int id) {
			var handler = new TeaHandler { self = this };
			do {
				for (int i = 0; i < steps.Count; i++) {
					IEnumerator step = steps[i](handler);
					while (step.MoveNext()) {
						if (id != run) { yield break; }
						yield return null;
						if (id != run) { yield break; }
					}
					if (id != run) { yield break; }
				}
				// A repeating queue takes at least a frame a pass.
				if (repeat) { yield return null; }
			} while (repeat && id == run);
			if (id == run) {
				playing = false;
				if (!immutable) { steps.Clear(); }
			}
		}

		static IEnumerator Wait(float delay) {
			for (float gone = Time.deltaTime; gone <= delay + 1e-4f; gone += Time.deltaTime) { yield return null; }
		}

		static IEnumerator Do(Action action) {
			action();
			yield break;
		}

		static IEnumerator Until(Func<bool> condition) {
			while (!condition()) { yield return null; }
		}

		static IEnumerator Each(float duration, TeaHandler handler, Action<TeaHandler> action) {
			for (float gone = Time.deltaTime; ; gone += Time.deltaTime) {
				handler.t = Mathf.Clamp01(gone / duration);
				action(handler);
				if (handler.t >= 1) { yield break; }
				yield return null;
			}
		}
	}

	public static class TeaTimeExtensions {
		static readonly ConditionalWeakTable<MonoBehaviour, Dictionary<string, TeaTime>> named = new ConditionalWeakTable<MonoBehaviour, Dictionary<string, TeaTime>>();

		// A new sequence, played from the next frame.
		public static TeaTime tt(this MonoBehaviour owner) => new TeaTime(owner).Play();

		// The owner's sequence of that name, made on first use and played again when it is done.
		public static TeaTime tt(this MonoBehaviour owner, string name) {
			Dictionary<string, TeaTime> mine = named.GetOrCreateValue(owner);
			if (!mine.TryGetValue(name, out TeaTime sequence)) { mine[name] = sequence = new TeaTime(owner); }
			return sequence.Play();
		}
	}
}
