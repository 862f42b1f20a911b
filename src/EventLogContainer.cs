/*
 * Keeps the event logs attached to an engine's IEventLog source under integer ids, counted up from
 * 0 and never reused. Creating one advises it on the source before storing it; destroying one
 * unadvises it and removes it, and an unknown id is ignored. Each notification is written to the
 * console, labelled with the window handle given at creation.
 */
using System;
using System.Collections.Generic;
using LiveWireLib;

namespace LivewireCSharpShell {
	// Event logs advised on an assembly container; with no window system here, the console is their window
	class EventLogContainer: IEventLogContainer {
		private Dictionary<int, EventLog> m_eventLogs = new Dictionary<int, EventLog>();
		private int m_iNextEventLogId = 0;

		public int CreateEventLog(object pUnk, int lWindowHandle) {
			EventLog eventLog = new EventLog((IEventLog)pUnk, lWindowHandle);
			eventLog.m_eventLogSource.AdviseRemote(eventLog);
			m_eventLogs[m_iNextEventLogId] = eventLog;
			return m_iNextEventLogId++;
		}

		public void DestroyEventLog(int lEventLogId) {
			EventLog eventLog;
			if (m_eventLogs.TryGetValue(lEventLogId, out eventLog)) {
				eventLog.m_eventLogSource.UnAdviseRemote(eventLog);
				m_eventLogs.Remove(lEventLogId);
			}
		}

		private class EventLog: IEventLogNotifyRemote {
			public IEventLog m_eventLogSource;
			private int m_iWindowHandle;

			public EventLog(IEventLog eventLogSource, int iWindowHandle) {
				m_eventLogSource = eventLogSource;
				m_iWindowHandle = iWindowHandle;
			}

			public void Notify(ref VIT_EVENT_LOG_ENTRY vitEvent) {
				Console.WriteLine("Event log " + m_iWindowHandle + ": " + (VIT_EVENT_LOG_ENTRY_TYPE)vitEvent.lType + ", result " + vitEvent.hrHresult);
			}
		}
	}
}
