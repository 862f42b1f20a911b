/*
 * Declares the COM-visible contracts for a Livewire media engine, which callers drive by component
 * and branch names. The engine is initialized from a configuration file and takes window handles
 * for preview and audio rendering. Callers start, grab, stop, pause, resume and split named
 * branches, draw on-screen text and images, and read and write component parameters.
 * IEventLogContainer is a separate dual interface that creates and destroys event log windows by
 * integer id.
 */
using System;
using System.Runtime.InteropServices;
using LiveWireLib;

namespace LivewireCSharpShell
{
	// Event log container
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid("EA145FD5-4F13-41F1-8F28-A9B0806C1753")]
	interface IEventLogContainer
	{
		/// <summary>
		/// The window handle is a 32-bit int here, while ILivewire.createEventLog takes an IntPtr.
		/// The returned int is the id that DestroyEventLog expects.
		/// </summary>
		int CreateEventLog([MarshalAs(UnmanagedType.Interface), In] object pUnk, [In] int lWindowHandle);
		void DestroyEventLog([In] int lEventLogId);
	}

	/// <summary>
	/// There is no InterfaceType attribute, so COM interop exposes this interface as dual by
	/// default.
	/// </summary>
	[Guid("80F225B0-060E-4890-83F7-13E1685214EC")]
	public interface ILivewire
	{
		/// <summary>
		/// Reports success as a bool.
		/// </summary>
		bool initialize(String sConfigurationFilename);
		bool isInitialized();
		void uninitialize(String sConfigurationFilename);

		// Window handle setting
		void set_previewWindow(String sComponentName, System.IntPtr hwndPreviewWindow);
		void set_windowHandleForAudioRender(String sComponentName, System.IntPtr hwndPreviewWindow);

		// Path
		bool set_path(String sComponentName, String sFilename);
		/// <summary>
		/// Reads back, per component, the value set_path writes.
		/// </summary>
		String get_path(String sComponentName); 
		/// <summary>
		/// advise and unadvise take the same IEventLogNotifyRemote object, so keep the reference to
		/// unadvise later.
		/// </summary>
		void advise(IEventLogNotifyRemote obj);
		void unadvise(IEventLogNotifyRemote obj);

		/// <summary>
		/// All five position getters return a 64-bit long for a named component. Units are not
		/// declared here.
		/// </summary>
		long get_length(String sComponentName);
		long get_position(String sComponentName);
		long get_timeCode(String sComponentName);
		long get_milliseconds(String sComponentName);
		long get_frameNumber(String sComponentName);

		// Start original
		void start(String sBranch);
		// Start without callback
		void start(String sBranch, int iSegments, int iDuration);
		// Start with callback
		void start(String sBranch, int iSegments, int iDuration, int iCallbackToken, int iCallbackParameter);
		// Start with array
		void start(System.Array lsBranch, int iSegments, int iDuration, int iCallbackToken, int iCallbackParameter);

		// Grab original
		void grab(String sBranch,String	sImageEncoder);
		// Grab (no callback)
		void grab(String sBranch, String sImageEncoder, int iNumber, int iInterval);
		// Grab (full)
		void grab(String sBranch, String sImageEncoder, int iNumber, int iInterval, int iCallbackToken, int iCallbackParameter);
		// Grab (array)
		void grab(System.Array lsBranch, System.Array lsImageEncoderName, int iNumber, int iInterval, int iCallbackToken, int iCallbackParameter);
		// Grab2
		void grab2(System.Array lsBranch, int iSegments, int iDuration, int iCallbackToken, int iCallbackParameter);
		
		// Stop single
		void stop(String sBranch);
		// Stop multiple
		void stop(System.Array lsBranch);

		// Pause single
		void pause(String sBranch);
		// Pause multiple
		void pause(System.Array lsBranch);
		
		// Resume single
		void resume(String sBranch);
		// Resume multiple
		void resume(System.Array lsBranch);
		
		// split single
		void split(String sBranch);
		// split multiple
		void split(System.Array lsBranch);
	
		// load_osdText
		void load_osdText(String sComponentName, String sText, int iX, int iY, String sFont, int iSize, int iStyle, int iColor, int iAlpha, int iBgdColor);
		// load_osdImage
		void load_osdImage(String sComponentName,String sImagePath, int iX, int iY,int iAlpha);	
		// panscan_osd
		void panscan_osd(String sComponentName, int iX, int iY);
		// update_osd
		void update_osd(String sComponentName);
		/// <summary>
		/// An overload of update_osd with coordinates. update_osd_sync has the same signature and
		/// differs only by name.
		/// </summary>
		void update_osd(String sComponentName,int iX,int iY);
		// update_osd_sync
		void update_osd_sync(String sComponentName,int iX,int iY);
		// flush_osd
		void flush_osd(String sComponentName);


		VIT_BRANCH_STATE get_branchState(String sBranchName);
		void post_command(LW_CONTROL_COMMAND lwCommand);
		/// <summary>
		/// Unlike post_command, the command is passed by ref, so the implementation can write back
		/// into the caller's variable.
		/// </summary>
		void postAndExecute_command(ref LW_CONTROL_COMMAND lwCommand);
		/// <summary>
		/// The returned int is what unregister_notification takes. It is named like the
		/// iCallbackToken arguments of start and grab.
		/// </summary>
		int register_notification(IBaseSubscriber iCallback);
		void unregister_notification(int iCallbackToken);
		String get_firstAssembly();
		/// <summary>
		/// Takes no argument, so the iteration position lives in the implementation. Call
		/// get_firstAssembly first.
		/// </summary>
		String get_nextAssembly();
		String get_currentAssembly();
		void set_currentAssembly(String sCurrentAssembly);
		String get_firstProfile(String sSegment);
		/// <summary>
		/// Continues the enumeration begun by get_firstProfile for a segment.
		/// </summary>
		String get_nextProfile();
		String get_currentProfile(String sSegment);
		void set_currentProfile(String sSegment, String sCurrentProfile);

		// Parameter functions
		bool is_component(String sComponentName);
		int get_parameterValue(String sComponentName, String sParameterName);
		String get_parameterText(String sComponentName, String sParameterName);
		/// <summary>
		/// Overloaded by value type. An int value pairs with get_parameterValue and a String with
		/// get_parameterText.
		/// </summary>
		void set_parameter(String sComponentName, String sParameterName, int lValue);
		void set_parameter(String sComponentName, String sParameterName, String sValue);
		IxParameterRemoteV4 get_xParameter(String sComponentName, String sParameterName);
		void storeState(String sConfigurationFileName);
		// Settings
		void settings(System.IntPtr hwndParentWnd);
		// Create event log
		Int32 createEventLog(System.IntPtr hwndParentWnd);
		// Destroy event log
		void destroyEventLog(Int32 lEventLogIndex);
		/// <summary>
		/// Returns a per-component OSD interface.
		/// </summary>
		IOsdControlRemote get_OsdControlInterface(String sComponentName);
		// Get the assembly container interface
		IAssemblyContainerV4 get_IAssemblyContainer();

		void show_debugPropertyPage(System.IntPtr hwndParentWnd);
	}
}
