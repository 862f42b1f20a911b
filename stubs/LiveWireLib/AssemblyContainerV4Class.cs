// Stand-in for the LiveWire SDK's assembly container, the board's engine, which can't be had here.
// Its state is the configuration file's XML; posted commands run on an engine clock of 25 frames a second,
// and advised event logs and subscribers are called back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LiveWireLib {
	public class AssemblyContainerV4Class: AssemblyContainerV4, IEventLog, IEventSubscriber, IBranchStat, IAuxTime {
		private const int MILLISECONDS_PER_FRAME = 40;

		private string m_sStorageFileName;
		private XElement m_xConfiguration;
		private int m_iAssembly = 0;
		private List<string> m_lsProfile = new List<string>();
		private int m_iProfile = 0;
		private List<LW_CONTROL_COMMAND> m_lwQueue = new List<LW_CONTROL_COMMAND>();
		private Dictionary<string, VIT_BRANCH_STATE> m_branchStates = new Dictionary<string, VIT_BRANCH_STATE>();
		private List<IEventLogNotifyRemote> m_eventLogs = new List<IEventLogNotifyRemote>();
		private Dictionary<int, IBaseSubscriber> m_subscribers = new Dictionary<int, IBaseSubscriber>();
		private int m_iNextToken = 1;
		private int m_iMilliseconds = 0;

		public void put_StorageFileName(string sFileName) {
			m_sStorageFileName = sFileName;
		}

		public void Initialize(object pStream) {
			XElement xConfiguration = XDocument.Load(m_sStorageFileName).Root;
			if (xConfiguration.Name != "LiveWire") {
				throw new FormatException(m_sStorageFileName + " is no LiveWire configuration");
			}
			m_xConfiguration = xConfiguration;
		}

		public void UnInitialize(object pStream) {
			StoreState(pStream);
			m_xConfiguration = null;
		}

		public void StoreState(object pStream) {
			m_xConfiguration.Save(m_sStorageFileName);
		}

		// The child of xParent called sName, or null; with bRequired, a missing one throws
		private static XElement named(XElement xParent, string sElement, string sName, bool bRequired) {
			XElement xElement = xParent.Elements(sElement).FirstOrDefault(x => (string)x.Attribute("Name") == sName);
			if (xElement == null && bRequired) {
				throw new InvalidCastException(sElement + " unknown: " + sName);
			}
			return xElement;
		}

		private static List<string> names(XElement xParent, string sElement) {
			return xParent.Elements(sElement).Select(x => (string)x.Attribute("Name")).ToList();
		}

		internal XElement parameter(string sComponent, string sParameter, bool bRequired) {
			XElement xComponent = named(m_xConfiguration, "Component", sComponent, true);
			XElement xParameter = named(xComponent, "Parameter", sParameter, bRequired);
			if (xParameter == null) {
				xParameter = new XElement("Parameter", new XAttribute("Name", sParameter));
				xComponent.Add(xParameter);
			}
			return xParameter;
		}

		public IBaseComponentV4 get_SubComponentByName(string sName) {
			switch ((string)named(m_xConfiguration, "Component", sName, true).Attribute("Type")) {
				case "VideoRender": return new VideoRender(this, sName);
				case "AudioRender": return new AudioRender(this, sName);
				case "Osd": return new Osd(this, sName);
				case "DataKey": return new DataKey(this, sName);
			}
			return new Component(this, sName);
		}

		public int get_ComponentParameter(string sComponent, string sParameter) {
			return int.Parse((string)parameter(sComponent, sParameter, true).Attribute("Value"));
		}

		public void put_ComponentParameter(string sComponent, string sParameter, int iValue) {
			put_ComponentParameterText(sComponent, sParameter, iValue.ToString());
		}

		public string get_ComponentParameterText(string sComponent, string sParameter) {
			return (string)parameter(sComponent, sParameter, true).Attribute("Value");
		}

		public void put_ComponentParameterText(string sComponent, string sParameter, string sValue) {
			parameter(sComponent, sParameter, false).SetAttributeValue("Value", sValue);
			if (sParameter == "Update OSD") {
				VIT_EVENT_LOG_ENTRY vitEvent = new VIT_EVENT_LOG_ENTRY();
				vitEvent.lType = (int)VIT_EVENT_LOG_ENTRY_TYPE.VELE_AECOMM_EVENT;
				vitEvent.hrHresult = (int)VIT_REMOTE_EVENT.VRE_OSD_COMPLETED;
				foreach (IEventLogNotifyRemote eventLog in m_eventLogs.ToArray()) {
					eventLog.Notify(ref vitEvent);
				}
			}
		}

		public void PostCommand(ref LW_CONTROL_COMMAND lwCommand) {
			m_lwQueue.Add(lwCommand);
		}

		// Runs the queue in order of execution time, moving the clock on to each command's time
		public void PostAndExecuteCommand(ref LW_CONTROL_COMMAND lwCommand) {
			m_lwQueue.Add(lwCommand);
			List<LW_CONTROL_COMMAND> lwCommands = m_lwQueue.OrderBy(lw => lw.lExecutionTime).ToList();
			m_lwQueue.Clear();
			int iStart = m_iMilliseconds;
			foreach (LW_CONTROL_COMMAND lwQueued in lwCommands) {
				LW_CONTROL_COMMAND lwRunning = lwQueued;
				m_iMilliseconds = iStart + lwRunning.lExecutionTime;
				execute((VIT_CONTROL_CODE)lwRunning.lControlCode, lwRunning.bstrBranch);
				IBaseSubscriber subscriber;
				if (lwRunning.lReturnParameter != 0 && m_subscribers.TryGetValue(lwRunning.lReturnParameter, out subscriber)) {
					subscriber.Notify(ref lwRunning);
				}
			}
		}

		private void execute(VIT_CONTROL_CODE vitControlCode, string sBranch) {
			switch (vitControlCode) {
				case VIT_CONTROL_CODE.VC_PLAY:
				case VIT_CONTROL_CODE.VC_RESUME:
					m_branchStates[sBranch] = VIT_BRANCH_STATE.VBS_RUNNING;
					break;
				case VIT_CONTROL_CODE.VC_STOP:
					m_branchStates[sBranch] = VIT_BRANCH_STATE.VBS_STOPPED;
					break;
				case VIT_CONTROL_CODE.VC_PAUSE:
					m_branchStates[sBranch] = VIT_BRANCH_STATE.VBS_PAUSED;
					break;
			}
		}

		// Pause and Resume act at once, whatever the execution time
		public void Pause(int lExecutionTime, string sBranch) {
			execute(VIT_CONTROL_CODE.VC_PAUSE, sBranch);
		}

		public void Resume(int lExecutionTime, string sBranch) {
			execute(VIT_CONTROL_CODE.VC_RESUME, sBranch);
		}

		public int get_BranchState(string sBranch) {
			VIT_BRANCH_STATE vitState;
			m_branchStates.TryGetValue(sBranch, out vitState);
			return (int)vitState;
		}

		// The text form of the engine's settings page
		public void ShowPropertyPage(int hwndParent, int iX, int iY) {
			foreach (XElement xComponent in m_xConfiguration.Elements("Component")) {
				Console.WriteLine((string)xComponent.Attribute("Name"));
				foreach (XElement xParameter in xComponent.Elements("Parameter")) {
					Console.WriteLine("\t" + (string)xParameter.Attribute("Name") + " = " + (string)xParameter.Attribute("Value"));
				}
			}
		}

		public string FirstAssembly {
			get {
				m_iAssembly = 0;
				return NextAssembly;
			}
		}

		public string NextAssembly {
			get {
				List<string> lsAssembly = names(m_xConfiguration, "Assembly");
				return m_iAssembly < lsAssembly.Count ? lsAssembly[m_iAssembly++] : "";
			}
		}

		public string Assembly {
			get { return (string)m_xConfiguration.Attribute("Assembly"); }
		}

		public void put_Assembly(string sAssembly) {
			named(m_xConfiguration, "Assembly", sAssembly, true);
			m_xConfiguration.SetAttributeValue("Assembly", sAssembly);
		}

		public string get_FirstProfile(string sSegment) {
			m_lsProfile = names(named(m_xConfiguration, "Segment", sSegment, true), "Profile");
			m_iProfile = 0;
			return NextProfile;
		}

		public string NextProfile {
			get { return m_iProfile < m_lsProfile.Count ? m_lsProfile[m_iProfile++] : ""; }
		}

		public string get_Profile(string sSegment) {
			return (string)named(m_xConfiguration, "Segment", sSegment, true).Attribute("Profile");
		}

		public void put_Profile(string sSegment, string sProfile) {
			XElement xSegment = named(m_xConfiguration, "Segment", sSegment, true);
			named(xSegment, "Profile", sProfile, true);
			xSegment.SetAttributeValue("Profile", sProfile);
		}

		public void AdviseRemote(IEventLogNotifyRemote pNotify) {
			m_eventLogs.Add(pNotify);
		}

		public void UnAdviseRemote(IEventLogNotifyRemote pNotify) {
			m_eventLogs.Remove(pNotify);
		}

		public int Subscribe(IBaseSubscriber pSubscriber) {
			m_subscribers[m_iNextToken] = pSubscriber;
			return m_iNextToken++;
		}

		public void Unsubscribe(int lToken) {
			m_subscribers.Remove(lToken);
		}

		public int Milliseconds {
			get { return m_iMilliseconds; }
		}

		public int FrameNumber {
			get { return m_iMilliseconds / MILLISECONDS_PER_FRAME; }
		}

		// hhmmssff as decimal digits
		public int TimeCode {
			get {
				int iSeconds = m_iMilliseconds / 1000;
				int iFrames = m_iMilliseconds % 1000 / MILLISECONDS_PER_FRAME;
				return iSeconds / 3600 * 1000000 + iSeconds / 60 % 60 * 10000 + iSeconds % 60 * 100 + iFrames;
			}
		}

		public int FramesToMilliseconds(int lFrames) {
			return lFrames * MILLISECONDS_PER_FRAME;
		}
	}
}
