// Stand-in for the LiveWire SDK (LiveWireLib), the type library of the capture board, which can't be had here:
// the commands, states, events and interfaces that LivewireCSharpShell calls.
namespace LiveWireLib {
	public struct LW_CONTROL_COMMAND {
		public int lControlCode;
		public string bstrBranch;
		public int lExecutionTime;
		public int lPeriodTime;
		public int lTerminationTime;
		public int lReturnParameter;
		public int hrReturnCode;
	}

	public enum VIT_CONTROL_CODE { VC_PLAY, VC_STOP, VC_PAUSE, VC_RESUME, VC_FAST_FORWARD }

	public enum VIT_BRANCH_STATE { VBS_STOPPED, VBS_RUNNING, VBS_PAUSED }

	public enum VIT_EVENT_LOG_ENTRY_TYPE { VELE_AECOMM_EVENT }

	public enum VIT_REMOTE_EVENT { VRE_OSD_COMPLETED }

	public struct VIT_EVENT_LOG_ENTRY {
		public int lType;
		public int hrHresult;
	}

	public interface IEventLogNotifyRemote {
		void Notify(ref VIT_EVENT_LOG_ENTRY vitEvent);
	}

	public interface IEventLog {
		void AdviseRemote(IEventLogNotifyRemote pNotify);
		void UnAdviseRemote(IEventLogNotifyRemote pNotify);
	}

	// What the engine calls back when a command carrying the subscriber's token runs
	public interface IBaseSubscriber {
		void Notify(ref LW_CONTROL_COMMAND lwCommand);
	}

	public interface IEventSubscriber {
		int Subscribe(IBaseSubscriber pSubscriber);
		void Unsubscribe(int lToken);
	}

	public interface IBranchStat {
		int get_BranchState(string bstrBranch);
	}

	public interface IAuxTime {
		int TimeCode { get; }
		int Milliseconds { get; }
		int FrameNumber { get; }
		int FramesToMilliseconds(int lFrames);
	}

	public interface IBaseComponentV4 {
	}

	public interface IVideoRender {
		int VideoWindow { set; }
	}

	public interface IAudioRender {
		void put_WindowHandle(int lWindowHandle);
	}

	public interface IBaseParameterRemote {
		IxParameterRemoteV4 get_ParameterByName(string bstrName);
	}

	public interface IxParameterRemoteV4 {
	}

	public interface IOsdControlRemote {
	}

	public interface IDataKeyControl {
	}

	public interface IAssemblyContainerV4 {
		void put_StorageFileName(string bstrFileName);
		void Initialize(object pStream);
		void UnInitialize(object pStream);
		void StoreState(object pStream);
		IBaseComponentV4 get_SubComponentByName(string bstrName);
		int get_ComponentParameter(string bstrComponent, string bstrParameter);
		void put_ComponentParameter(string bstrComponent, string bstrParameter, int lValue);
		string get_ComponentParameterText(string bstrComponent, string bstrParameter);
		void put_ComponentParameterText(string bstrComponent, string bstrParameter, string bstrValue);
		void PostCommand(ref LW_CONTROL_COMMAND lwCommand);
		void PostAndExecuteCommand(ref LW_CONTROL_COMMAND lwCommand);
		void Pause(int lExecutionTime, string bstrBranch);
		void Resume(int lExecutionTime, string bstrBranch);
		void ShowPropertyPage(int hwndParent, int iX, int iY);
		string FirstAssembly { get; }
		string NextAssembly { get; }
		string Assembly { get; }
		void put_Assembly(string bstrAssembly);
		string get_FirstProfile(string bstrSegment);
		string NextProfile { get; }
		string get_Profile(string bstrSegment);
		void put_Profile(string bstrSegment, string bstrProfile);
	}

	public interface AssemblyContainerV4: IAssemblyContainerV4 {
	}
}
