// Stand-in for the LiveWire SDK's components: each is a component of the configuration, read and
// written through the assembly container that holds it; its Type adds a render, OSD or data key interface.
using System.Xml.Linq;

namespace LiveWireLib {
	public class Component: IBaseComponentV4, IAuxTime, IBaseParameterRemote {
		protected AssemblyContainerV4Class m_assemblyContainer;
		protected string m_sName;

		public Component(AssemblyContainerV4Class assemblyContainer, string sName) {
			m_assemblyContainer = assemblyContainer;
			m_sName = sName;
		}

		public int TimeCode {
			get { return m_assemblyContainer.TimeCode; }
		}

		public int Milliseconds {
			get { return m_assemblyContainer.Milliseconds; }
		}

		public int FrameNumber {
			get { return m_assemblyContainer.FrameNumber; }
		}

		public int FramesToMilliseconds(int lFrames) {
			return m_assemblyContainer.FramesToMilliseconds(lFrames);
		}

		public IxParameterRemoteV4 get_ParameterByName(string sName) {
			return new Parameter(m_assemblyContainer.parameter(m_sName, sName, true));
		}
	}

	public class VideoRender: Component, IVideoRender {
		public VideoRender(AssemblyContainerV4Class assemblyContainer, string sName): base(assemblyContainer, sName) {
		}

		public int VideoWindow {
			set { m_assemblyContainer.put_ComponentParameter(m_sName, "VideoWindow", value); }
		}
	}

	public class AudioRender: Component, IAudioRender {
		public AudioRender(AssemblyContainerV4Class assemblyContainer, string sName): base(assemblyContainer, sName) {
		}

		public void put_WindowHandle(int lWindowHandle) {
			m_assemblyContainer.put_ComponentParameter(m_sName, "WindowHandle", lWindowHandle);
		}
	}

	public class Osd: Component, IOsdControlRemote {
		public Osd(AssemblyContainerV4Class assemblyContainer, string sName): base(assemblyContainer, sName) {
		}
	}

	public class DataKey: Component, IDataKeyControl {
		public DataKey(AssemblyContainerV4Class assemblyContainer, string sName): base(assemblyContainer, sName) {
		}
	}

	// A component's parameter, as the engine hands it out
	public class Parameter: IxParameterRemoteV4 {
		private XElement m_xParameter;

		public Parameter(XElement xParameter) {
			m_xParameter = xParameter;
		}
	}
}
