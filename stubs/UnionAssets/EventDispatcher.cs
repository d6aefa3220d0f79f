// Stand-in for the iOS store / Game Center plugin (not the plugin): the event object and the
// dispatcher its managers and pop-ups derive from. Listeners take a CEvent or nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE {

	public class CEvent {
		public object data { get; private set; }
		public EventDispatcher dispatcher { get; private set; }

		public CEvent(object data, EventDispatcher dispatcher) {
			this.data = data;
			this.dispatcher = dispatcher;
		}
	}

	public class EventDispatcher : MonoBehaviour {
		private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string name, Action<CEvent> handler) { add(name, handler); }
		public void addEventListener(string name, Action handler) { add(name, handler); }
		public void removeEventListener(string name, Action<CEvent> handler) { remove(name, handler); }
		public void removeEventListener(string name, Action handler) { remove(name, handler); }

		// Calls the listeners registered when the dispatch starts; one removed meanwhile is skipped.
		public void dispatch(string name, object data = null) {
			List<Delegate> list;
			if (!listeners.TryGetValue(name, out list)) return;
			CEvent e = new CEvent(data, this);
			foreach (Delegate handler in list.ToArray()) {
				if (!list.Contains(handler)) continue;
				Action<CEvent> with_event = handler as Action<CEvent>;
				if (with_event != null) with_event(e);
				else ((Action)handler)();
			}
		}

		private void add(string name, Delegate handler) {
			List<Delegate> list;
			if (!listeners.TryGetValue(name, out list)) listeners[name] = list = new List<Delegate>();
			list.Add(handler);
		}

		private void remove(string name, Delegate handler) {
			List<Delegate> list;
			if (listeners.TryGetValue(name, out list)) list.Remove(handler);
		}
	}
}
