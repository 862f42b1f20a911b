/*
 * Wraps one LiveWire assembly container in a COM-visible class that loads it from a configuration
 * file, drives named branches with control commands, reads and writes component parameters, draws
 * on OSD components, and walks assemblies and profiles. Most branch operations build a batch of
 * LW_CONTROL_COMMAND values, send all but the last with PostCommand, and send the last with
 * PostAndExecuteCommand. The members share the container field, the initialized flag, the duration
 * last given to start (which stop reads), and a manual-reset event that Notify signals and
 * update_osd_sync waits on. initialize must succeed before the branch and parameter calls are
 * used, and uninitialize drops the container until the next initialize recreates it. Many calls
 * swallow exceptions and return -1, an empty string or null instead.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using LiveWireLib;
using System.Threading;

namespace LivewireCSharpShell {
	/// <summary>
	/// With ClassInterfaceType.None no class interface is generated, so COM clients reach this
	/// object only through ILivewire and IEventLogNotifyRemote.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("1BBD0DD3-76C3-4421-B636-71CFDEF10978")]
	public class Livewire: ILivewire, IEventLogNotifyRemote {
	
	

	    /// <summary>
	    /// Set to null by a successful uninitialize and recreated only by initialize. Only the
	    /// length, position and time getters check it for null, so other calls in that gap
	    /// dereference null.
	    /// </summary>
	    private volatile AssemblyContainerV4 m_assemblyContainer = null;
		/// <summary>
		/// Created together with the assembly container and never cleared, so createEventLog and
		/// destroyEventLog keep working after uninitialize.
		/// </summary>
		private EventLogContainer m_eventLogContainer;
		/// <summary>
		/// True only between a successful Initialize and a successful UnInitialize. It stops
		/// initialize from running Initialize twice, and stop(Array) does nothing while it is
		/// false.
		/// </summary>
		private bool m_isInitialized = false;
		/// <summary>
		/// Duration in seconds, clamped to zero or more, from the last start call that had a
		/// non-empty branch list. stop(string) uses it to decide whether to also stop the "Notify"
		/// branch.
		/// </summary>
		private int m_iDuration;

		/// <summary>
		/// Native OLE call that opens a modal property frame; only show_debugPropertyPage uses it.
		/// </summary>
		[DllImport("olepro32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		static extern int OleCreatePropertyFrame(
			IntPtr hwndOwner,
			int x,
			int y,
			string lpszCaption,
			int cObjects,
			[MarshalAs(UnmanagedType.Interface)] [In] ref object ppUnk,
			int cPages,
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct)] Guid[] lpPageClsID,
			int lcid,
			int dwReserved,
			IntPtr pvReserved);
		
		/// <summary>
		/// Starts unsignaled. Notify sets it when an OSD-completed event arrives, and
		/// update_osd_sync resets it and waits on it.
		/// </summary>
		private ManualResetEvent m_OSDManualEvent = new ManualResetEvent(false);

		/// <summary>
		/// Only creates the containers; nothing is loaded until initialize runs.
		/// </summary>
		public Livewire()
		{
			m_assemblyContainer = new AssemblyContainerV4Class();
			m_eventLogContainer = new EventLogContainer();
		}

		/// <summary>
		/// The storage file name is written on every call, but Initialize and advise run only on
		/// the first successful call. A repeated call changes the stored name without reloading.
		/// Returns false when Initialize throws.
		/// </summary>
		public bool initialize(string sConfigurationFilename) {
			// The container is null after uninitialize, so both containers are rebuilt here.
			if (null == m_assemblyContainer) {
				m_assemblyContainer = new AssemblyContainerV4Class();
				m_eventLogContainer = new EventLogContainer();
			}
			m_assemblyContainer.put_StorageFileName(sConfigurationFilename);
			if (!m_isInitialized) {
				try {
					m_assemblyContainer.Initialize(null);
					m_isInitialized = true;
					// Registers this object so that Notify receives event log entries from the
					// container.
					advise(this);
				} catch (Exception) {
					return false;
				}
			}			
			return true;
		}

		/// <summary>
		/// unadvise runs outside the try, so its exceptions reach the caller. Failures of
		/// UnInitialize are swallowed and leave both the container and the flag as they were.
		/// </summary>
		public void uninitialize(string sConfigurationFilename) {
			// A null name keeps the storage file name already set.
			if(null!=sConfigurationFilename){
				m_assemblyContainer.put_StorageFileName(sConfigurationFilename);
			}
			unadvise(this);
			try{
				m_assemblyContainer.UnInitialize(null);
				// Dropping the reference and then forcing a collection and finalizer pass lets the
				// runtime wrappers around the COM objects be released now rather than at some
				// later collection.
				m_assemblyContainer=null;
				m_isInitialized=false;
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}catch(Exception){}
		}


		public bool isInitialized()
		{
			return m_isInitialized;
		}


		/// <summary>
		/// Only a failed cast to IVideoRender is ignored. A missing component or any other error
		/// propagates, and the handle is narrowed to int.
		/// </summary>
		public void set_previewWindow(string sComponentName, IntPtr hwndPreviewWindow) {
			try {
				((IVideoRender)m_assemblyContainer.get_SubComponentByName(sComponentName)).VideoWindow = (int) hwndPreviewWindow;
			} catch (InvalidCastException) {
			}
		}

		/// <summary>
		/// Same pattern as set_previewWindow, but through IAudioRender and its put_WindowHandle.
		/// </summary>
		public void set_windowHandleForAudioRender(string sComponentName, IntPtr hwndWindow) {
			try {
				((IAudioRender)m_assemblyContainer.get_SubComponentByName(sComponentName)).put_WindowHandle((int) hwndWindow);
			} catch (InvalidCastException) {
			}
		}

		/// <summary>
		/// Returns false only on InvalidCastException; other exceptions reach the caller.
		/// </summary>
		public bool set_path(string sComponentName, string sFilename) {
			try {
				m_assemblyContainer.put_ComponentParameterText(sComponentName, "Path", sFilename);
			}
			catch (InvalidCastException) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// An empty string is returned only on a cast failure; other errors propagate.
		/// </summary>
		public string get_path(string sComponentName) {
			try {
				return m_assemblyContainer.get_ComponentParameterText(sComponentName, "Path");
			} catch (InvalidCastException) {
			}
			return "";
		}


		/// <summary>
		/// Casts the container to IEventLog; the cast throws if the container lacks that interface.
		/// </summary>
		public void advise(IEventLogNotifyRemote obj) {
			((IEventLog) m_assemblyContainer).AdviseRemote(obj);
		}

		public void unadvise(IEventLogNotifyRemote obj) {
			((IEventLog) m_assemblyContainer).UnAdviseRemote(obj);
		}


		/// <summary>
		/// Returns 0 when there is no container and -1 when the read throws, so callers can tell
		/// "not initialized" from "read failed".
		/// </summary>
		public long get_length(string sComponentName) {

			if (null!=m_assemblyContainer ) {
			    long ret;
	
			    try{
		        	ret=m_assemblyContainer.get_ComponentParameter(sComponentName, "Length");
			    }catch(Exception){
			        ret=-1;
			    }

			    
				return ret;
			}
			return 0;
		}

		/// <summary>
		/// Same contract as get_length, but for the "Position" parameter.
		/// </summary>
		public long get_position(string sComponentName) {
      if(null!=m_assemblyContainer)
      {
          long ret=-1;
	
			    try{
		        	ret=m_assemblyContainer.get_ComponentParameter(sComponentName, "Position");
			    }catch(Exception){
			        ret=-1;
			    }

			   

				return ret;
			}
			return 0;
		}

		/// <summary>
		/// Any failure, including the cast to IAuxTime, gives -1; a missing container gives 0.
		/// </summary>
		public long get_timeCode(string sComponentName) {
			try {
				if (null!=m_assemblyContainer) {
					return ((IAuxTime)m_assemblyContainer.get_SubComponentByName(sComponentName)).TimeCode;
				}
			}
			catch (Exception) {
				return -1;
			}
			return 0;
		}


		public long get_milliseconds(string sComponentName) {
			try {
				if (null!=m_assemblyContainer) {
					return ((IAuxTime)m_assemblyContainer.get_SubComponentByName(sComponentName)).Milliseconds;
				}
			}
			catch (Exception) {
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Same 0 / -1 contract as get_length, but for the IAuxTime frame number of a subcomponent.
		/// </summary>
		public long get_frameNumber(string sComponentName) {

			if (null!=m_assemblyContainer) {
			    long ret;
	
			    try{
		        	ret=((IAuxTime)m_assemblyContainer.get_SubComponentByName(sComponentName)).FrameNumber;
			    }catch(Exception){
			        ret=-1;
			    }

			    
				return ret;
			}
			return 0;
		}


		/// <summary>
		/// One segment with no duration takes the untimed path: a plain PLAY with no callback.
		/// </summary>
		public void start(string sBranch) {
			start(sBranch, 1, 0, 0, 0);
		}

		public void start(string sBranch, int iSegments, int iDuration) {
			start(sBranch, iSegments, iDuration, 0, 0);
		}

		public void start(string sBranch, int iSegments, int iDuration, int iCallbackToken, int iCallbackParameter) {
			string[] lsBranch = new string[]{sBranch};
			start(lsBranch,iSegments,iDuration,iCallbackToken,iCallbackParameter);
		}

		/// <summary>
		/// With a duration, "Notify" is played, each branch gets a periodic PLAY, each branch gets
		/// a STOP after one period, and a final STOP on "Notify" at the total time carries the
		/// callback. Without a duration, each branch simply gets PLAY. Example: 3 segments of 10 s
		/// gives period 10000 ms, termination 30000 ms and the notify STOP at 30000 ms.
		/// </summary>
		public void start(System.Array lsBranch, int iSegments, int iDuration, int iCallbackToken, int iCallbackParameter) {
			
			// An empty list posts nothing and leaves m_iDuration unchanged.
			if(lsBranch.Length==0){
				return;
			}
			
			if (iSegments <= 0) {
				iSegments = 1;
			}

			// Negative durations become 0, which selects the untimed path below.
			if (iDuration <= 0) {
				iDuration = 0;
			}
			// Stored in seconds, before the millisecond conversion below.
			m_iDuration = iDuration;

			LW_CONTROL_COMMAND lwCommand = new LW_CONTROL_COMMAND();
			if (iDuration > 0) {
				// The arithmetic is unchecked, so iSegments times the duration in milliseconds
				// must stay below int.MaxValue, about 24.8 days.
				iDuration *= 1000;//Is in milliseconds

				//Notification command
				lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PLAY;
				// "Notify" is played first so that the closing STOP on it can return the callback
				// token and parameter.
				lwCommand.bstrBranch = "Notify";
				m_assemblyContainer.PostCommand(ref lwCommand);

				//Wait and play command
				for(int iCounter=0; iCounter<lsBranch.Length;iCounter++){
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PLAY;
					lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
					lwCommand.lPeriodTime = iDuration;
					// The termination time spans all segments.
					lwCommand.lTerminationTime = iSegments * iDuration;
					m_assemblyContainer.PostCommand(ref lwCommand);
				}

                for (int iCounter = 0; iCounter < lsBranch.Length; iCounter++)
                {
                    //Stop command
                    lwCommand = new LW_CONTROL_COMMAND();
                    lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
                    // Each branch's STOP executes after one period, the same value as lPeriodTime.
                    lwCommand.lExecutionTime = iDuration;
                    lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
                    lwCommand.lPeriodTime = iDuration;
                    lwCommand.lTerminationTime = iSegments * iDuration;
                    m_assemblyContainer.PostCommand(ref lwCommand);
                }




				//End period
				lwCommand = new LW_CONTROL_COMMAND();
				lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
				// Fires once all segments have elapsed.
				lwCommand.lExecutionTime = iSegments * iDuration;
				lwCommand.lReturnParameter = iCallbackToken;         // return parameter to callback function
				lwCommand.hrReturnCode = iCallbackParameter; // Can also return an hresult code

				lwCommand.bstrBranch = "Notify";
				m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
			}
			else {

                // The last branch is left out of the loop so it can be sent with
                // PostAndExecuteCommand; a one-element list skips the loop.
                for (int iCounter = 0; iCounter < lsBranch.Length-1; iCounter++)
                {
          
                    //Play command
                    lwCommand = new LW_CONTROL_COMMAND();
		            lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PLAY;
		            lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
		            m_assemblyContainer.PostCommand(ref lwCommand);
                } 

                lwCommand = new LW_CONTROL_COMMAND();
                lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PLAY;
                lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length - 1);
                m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
				
            }
		}

		/// <summary>
		/// With count 1 and interval 0 (clamped to 1), the grab spans a single frame.
		/// </summary>
		public void grab(string sBranch, string sImageEncoderName) {
			grab(sBranch, sImageEncoderName, 1, 0, 0, 0);
		}

		public void grab(string sBranch, string sImageEncoderName, int iNumber, int iInterval) {
			grab(sBranch, sImageEncoderName, iNumber, iInterval, 0, 0);
		}

		/// <summary>
		/// A null encoder name gives an empty encoder array, so no "Image Distance" is written.
		/// </summary>
		public void grab(string sBranch, string sImageEncoderName, int iNumber, int iInterval,int iCallbackToken, int iCallbackParameter) {
		
			string[] lsBranch=new string[]{sBranch};
			ArrayList lsImageEncoderName=new ArrayList();
			if(sImageEncoderName!=null){
				lsImageEncoderName.Add(sImageEncoderName);
			}
			grab(lsBranch,lsImageEncoderName.ToArray(),iNumber,iInterval,iCallbackToken,iCallbackParameter);
		}

		/// <summary>
		/// Converts count and interval into a frame span, then into milliseconds through IAuxTime
		/// on the container. All branches are played, then each is stopped after that time, and the
		/// last STOP carries the callback and is executed.
		/// </summary>
		public void grab(System.Array lsBranch, System.Array lsImageEncoderName, int iNumber, int iInterval,int iCallbackToken, int iCallbackParameter) {
		
				if (lsBranch.Length == 0) {
					return;
				}

				// Values below 1 become 1, so the smallest grab spans 1 frame (1*1 - 0).
				if (iInterval < 1) {
					iInterval = 1;
				}
				if (iNumber < 1) {
					iNumber = 1;
				}

				// Frames from the first to the last grabbed image: iNumber*iInterval -
				// (iInterval-1). Example: 5 images 3 frames apart gives 15 - 2 = 13, covering
				// frames 1, 4, 7, 10 and 13.
				iNumber = iNumber * iInterval;
				iNumber = iNumber - (iInterval - 1);
				
				// Every encoder in the list gets the same interval as its "Image Distance".
				for(int iCounter=0; iCounter<lsImageEncoderName.Length;iCounter++){
					// for the number of images inside the image encoder grab the images
					m_assemblyContainer.put_ComponentParameter((string)lsImageEncoderName.GetValue(iCounter), "Image Distance", iInterval);
				}

				//convert the number of frames to miliseconds
				int iMilliSeconds= ((IAuxTime) m_assemblyContainer).FramesToMilliseconds(iNumber);

				// first play all branches
				LW_CONTROL_COMMAND lwCommand;
				// All PLAY commands are only posted; execution starts with the closing STOP.
				for (int iCounter = 0; iCounter < lsBranch.Length; iCounter++) {
						lwCommand = new LW_CONTROL_COMMAND();
						lwCommand.lControlCode = (int) VIT_CONTROL_CODE.VC_PLAY;
						lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
						m_assemblyContainer.PostCommand(ref lwCommand);
				}
  
  

                // then stop each branch after the grabbing time
                for (int iCounter = 0; iCounter < lsBranch.Length - 1; iCounter++) {
                    lwCommand = new LW_CONTROL_COMMAND();
                    lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
                    lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
                    lwCommand.lExecutionTime = iMilliSeconds;
                    m_assemblyContainer.PostCommand(ref lwCommand);
                }

                // Only the last branch's STOP returns the callback token and parameter.
                lwCommand = new LW_CONTROL_COMMAND();
                lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
                lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length - 1);
                lwCommand.lExecutionTime = iMilliSeconds;
                lwCommand.lReturnParameter = iCallbackToken;
                lwCommand.hrReturnCode = iCallbackParameter;
                m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
				
				
			

		}

		/// <summary>
		/// Like the timed path of start, except the timed path is chosen by iSegments &gt; 1
		/// instead of by duration, the per-branch STOPs run at a fixed 100 ms, and m_iDuration is
		/// not touched. With several segments and a duration of 0, the period and termination times
		/// are both 0.
		/// </summary>
		public void grab2(System.Array lsBranch, int iSegments, int iDuration, int iCallbackToken, int iCallbackParameter) {


				if (lsBranch.Length == 0) {
					return;
				}

				if (iSegments <= 0) {
					iSegments = 1;
				}

				if (iDuration <= 0) {
					iDuration = 0;
				}

				LW_CONTROL_COMMAND lwCommand;
				// A single segment falls through to the untimed path regardless of duration.
				if (iSegments > 1) {
					iDuration *= 1000;//Is in milliseconds

					//Notification command
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.lControlCode = (int) VIT_CONTROL_CODE.VC_PLAY;
					lwCommand.bstrBranch = "Notify";
					m_assemblyContainer.PostCommand(ref lwCommand);

					//Wait and play command
					for (int iCounter = 0; iCounter < lsBranch.Length; iCounter++) {
						lwCommand = new LW_CONTROL_COMMAND();
						lwCommand.lControlCode = (int) VIT_CONTROL_CODE.VC_PLAY;
						lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
						lwCommand.lPeriodTime = iDuration;
						lwCommand.lTerminationTime = iSegments * iDuration;
						m_assemblyContainer.PostCommand(ref lwCommand);
					}

					for (int iCounter = 0; iCounter < lsBranch.Length; iCounter++) {
						//Stop command
						lwCommand = new LW_CONTROL_COMMAND();
						lwCommand.lControlCode = (int) VIT_CONTROL_CODE.VC_STOP;
						// Fixed 100 ms instead of the period used by start.
						lwCommand.lExecutionTime = 100;
						lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
						lwCommand.lPeriodTime = iDuration;
						lwCommand.lTerminationTime = iSegments * iDuration;
						m_assemblyContainer.PostCommand(ref lwCommand);
					}

					//End period
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.lControlCode = (int) VIT_CONTROL_CODE.VC_STOP;
					lwCommand.lExecutionTime = iSegments * iDuration;
					lwCommand.lReturnParameter = iCallbackToken;         // return parameter to callback function
					lwCommand.hrReturnCode = iCallbackParameter; // Can also return an hresult code

					lwCommand.bstrBranch = "Notify";
					m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
				}

				else {

				// Untimed path: play all branches, stop each at 100 ms, and execute the last STOP
				// together with the callback.
				for (int iCounter = 0; iCounter < lsBranch.Length; iCounter++) {
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.lControlCode = (int) VIT_CONTROL_CODE.VC_PLAY;
					lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
					m_assemblyContainer.PostCommand(ref lwCommand);
				}

				for (int iCounter = 0; iCounter < lsBranch.Length - 1; iCounter++) {
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.lControlCode = (int) VIT_CONTROL_CODE.VC_STOP;
					lwCommand.lExecutionTime = 100;
					lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
					m_assemblyContainer.PostCommand(ref lwCommand);
				}

				lwCommand = new LW_CONTROL_COMMAND();
				lwCommand.lControlCode = (int) VIT_CONTROL_CODE.VC_STOP;
				lwCommand.lExecutionTime = 100;
				lwCommand.lReturnParameter = iCallbackToken; 
				lwCommand.hrReturnCode = iCallbackParameter; 
				lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length - 1); 
				m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
				}
		}




		/// <summary>
		/// If the last start used a duration, "Notify" is stopped as well, since start played it.
		/// stop does not reset m_iDuration, and grab and grab2 do not change it.
		/// </summary>
		public void stop(string sBranch) {
			string[] lsBranch;
			if (m_iDuration > 0) {
				lsBranch=new string[]{sBranch,"Notify"};
			}
			else {
				lsBranch=new string[]{sBranch};
			}
			stop(lsBranch);
		}

		/// <summary>
		/// For each branch except the last, FAST_FORWARD is posted, and then STOP is posted if the
		/// branch is not reported stopped. For the last branch, a branch that is not stopped gets
		/// FAST_FORWARD posted and STOP executed, while an already stopped branch gets only
		/// FAST_FORWARD, and that command is executed.
		/// </summary>
		public void stop(System.Array lsBranch) {
			if (m_isInitialized && lsBranch.Length>0) {
				LW_CONTROL_COMMAND lwCommand;
				
				for(int iCounter=0; iCounter<lsBranch.Length-1;iCounter++){
                    lwCommand = new LW_CONTROL_COMMAND();
                    lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_FAST_FORWARD;
                    lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
                    m_assemblyContainer.PostCommand(ref lwCommand);
                    // The state is read after FAST_FORWARD has been posted.
                    if (this.get_branchState((string)lsBranch.GetValue(iCounter)) != VIT_BRANCH_STATE.VBS_STOPPED)
                    {
                        lwCommand = new LW_CONTROL_COMMAND();
                        lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
                        lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
                        m_assemblyContainer.PostCommand(ref lwCommand);
                    }
				}
                lwCommand = new LW_CONTROL_COMMAND();
                lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_FAST_FORWARD;
                lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length - 1);

                // If the branch is already stopped, lwCommand is still the FAST_FORWARD built
                // above, and that command is what gets executed.
                if (this.get_branchState((string)lsBranch.GetValue(lsBranch.Length - 1)) != VIT_BRANCH_STATE.VBS_STOPPED)
                {
                    m_assemblyContainer.PostCommand(ref lwCommand);

                    lwCommand = new LW_CONTROL_COMMAND();
                    lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
                    lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length - 1);
                }
				m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
			}
		}

		/// <summary>
		/// Calls the container's Pause directly instead of posting a command, unlike the array
		/// overload.
		/// </summary>
		public void pause(string sBranch){
			m_assemblyContainer.Pause(0, sBranch);
		}

		/// <summary>
		/// An empty array does nothing; otherwise every branch gets VC_PAUSE, and the last one is
		/// executed.
		/// </summary>
		public void pause(System.Array lsBranch){
			if (lsBranch.Length > 0){
				LW_CONTROL_COMMAND lwCommand;
				
				for (int iCounter = 0; iCounter < lsBranch.Length - 1; iCounter++){
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PAUSE;
					lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
					m_assemblyContainer.PostCommand(ref lwCommand);
				}
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PAUSE;
					lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length-1);
					m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
            }
			
		}

		/// <summary>
		/// Calls Resume directly, mirroring pause(string).
		/// </summary>
		public void resume(string sBranch){
			m_assemblyContainer.Resume(0, sBranch);
		}

		/// <summary>
		/// An empty array does nothing; otherwise every branch gets VC_RESUME, and the last one is
		/// executed.
		/// </summary>
		public void resume(System.Array lsBranch){
			if (lsBranch.Length > 0){
				LW_CONTROL_COMMAND lwCommand;
				
				for (int iCounter = 0; iCounter < lsBranch.Length - 1; iCounter++){
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_RESUME;
					lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
					m_assemblyContainer.PostCommand(ref lwCommand);
                }
                lwCommand = new LW_CONTROL_COMMAND();
                lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_RESUME;
                lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length - 1);
                m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
            }			
		}



		public void split(string sBranch) {
            string[] lsBranch = new string[] { sBranch };
            split(lsBranch);
		}

		/// <summary>
		/// Each branch gets STOP followed by PLAY, in that order. Only the last branch's PLAY is
		/// executed.
		/// </summary>
		public void split(System.Array lsBranch) {
			if(lsBranch.Length>0){
				LW_CONTROL_COMMAND lwCommand;
				for(int iCounter=0; iCounter<lsBranch.Length-1;iCounter++){
					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
					lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
					m_assemblyContainer.PostCommand(ref lwCommand);

					lwCommand = new LW_CONTROL_COMMAND();
					lwCommand.bstrBranch = (string)lsBranch.GetValue(iCounter);
					lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PLAY;
					m_assemblyContainer.PostCommand(ref lwCommand);
				}

				lwCommand = new LW_CONTROL_COMMAND();
				lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length-1);
				lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
				m_assemblyContainer.PostCommand(ref lwCommand);

				lwCommand = new LW_CONTROL_COMMAND();
				lwCommand.bstrBranch = (string)lsBranch.GetValue(lsBranch.Length-1);
				lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PLAY;
				m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
			}
		}

		/// <summary>
		/// Casts the container to IBranchStat and the returned number to VIT_BRANCH_STATE; both are
		/// unchecked beyond the interface cast.
		/// </summary>
		public VIT_BRANCH_STATE get_branchState(string sBranchName) {
			return (VIT_BRANCH_STATE) ((IBranchStat) m_assemblyContainer).get_BranchState(sBranchName);
		}

		/// <summary>
		/// Exceptions are swallowed, so the caller gets no sign that posting failed.
		/// </summary>
		public void post_command(LW_CONTROL_COMMAND lwCommand) {
			try{
			    m_assemblyContainer.PostCommand(ref lwCommand);
			}catch(Exception){}
		}

		/// <summary>
		/// The command is passed by ref, so anything PostAndExecuteCommand writes into it reaches
		/// the caller; failures are swallowed.
		/// </summary>
		public void postAndExecute_command( ref LW_CONTROL_COMMAND lwCommand) {
			try{
			    m_assemblyContainer.PostAndExecuteCommand(ref lwCommand);
			}catch(Exception){}
		}


		/// <summary>
		/// The returned token is the value unregister_notification expects.
		/// </summary>
		public int register_notification(IBaseSubscriber iCallback) {		
			return ((IEventSubscriber) m_assemblyContainer).Subscribe(iCallback);
		}

		public void unregister_notification(int iCallbackToken) {
			((IEventSubscriber) m_assemblyContainer).Unsubscribe(iCallbackToken);
		}

		/// <summary>
		/// Any failure to show the page is swallowed.
		/// </summary>
		public void settings(IntPtr hwndParentWnd) {
		  try{
		  m_assemblyContainer.ShowPropertyPage(0,0,0);
		  }catch(Exception){}
		}

		/// <summary>
		/// Returns -1 when there is no event log container; destroyEventLog ignores negative
		/// indexes, so this result can be passed back safely.
		/// </summary>
		public int createEventLog(IntPtr hwndParentWnd) {
			if (m_eventLogContainer != null) {
				return m_eventLogContainer.CreateEventLog(m_assemblyContainer, (int)hwndParentWnd);
			}
			return -1;
		}

		public void destroyEventLog(int lEventLogIndex) {
			if (m_eventLogContainer != null) {
				if (lEventLogIndex >= 0) {
					m_eventLogContainer.DestroyEventLog(lEventLogIndex);
				}
			}
		}

		/// <summary>
		/// Receives entries registered through advise. Only AE communication events whose hrHresult
		/// equals VRE_OSD_COMPLETED signal the OSD event; everything else is ignored.
		/// </summary>
		public void Notify(ref VIT_EVENT_LOG_ENTRY vitEvent){
			if(vitEvent.lType==(int)VIT_EVENT_LOG_ENTRY_TYPE.VELE_AECOMM_EVENT){
				if((VIT_REMOTE_EVENT)vitEvent.hrHresult==VIT_REMOTE_EVENT.VRE_OSD_COMPLETED){
					m_OSDManualEvent.Set();
				}
			}
		}

	    /// <summary>
	    /// Each assembly accessor returns an empty string when the container throws.
	    /// </summary>
	    public String get_firstAssembly() {
			String ret="";
			try{	ret=m_assemblyContainer.FirstAssembly;}catch(Exception){}
			return ret;
		}
		public String get_nextAssembly() {
			String ret="";
			try{	ret=m_assemblyContainer.NextAssembly;}catch(Exception){}
			return ret;
		}

		public String get_currentAssembly() {
		    String ret="";
			try{ret=m_assemblyContainer.Assembly;}catch(Exception){}
			return ret;
		}

		public void set_currentAssembly(String sCurrentAssembly) {
			try{m_assemblyContainer.put_Assembly(sCurrentAssembly);}catch(Exception){}
		}


		/* profiles*/
		public String get_firstProfile(String sSegment) {
		  // Unlike the other profile accessors, this one lets exceptions propagate.
		  return m_assemblyContainer.get_FirstProfile(sSegment);
		}

		public String get_nextProfile() {
			String ret="";
			try{ret=m_assemblyContainer.NextProfile;}catch(Exception ){}
			return ret;
		}

		public String get_currentProfile(String sSegment) {
			String ret="";
		
			try{ret=m_assemblyContainer.get_Profile(sSegment);}catch(Exception){}
		
			return ret;
		}

		public void set_currentProfile(String sSegment, String sCurrentProfile) {
			try{m_assemblyContainer.put_Profile(sSegment,sCurrentProfile);}catch(Exception){}
		}
		/* end profiles*/
private void validateIntValues(ref int iValue){
			// negative values are not supported
			if(iValue < 0)
			{
				// The clamp writes back through ref into the caller's local copy. Example: iX = -5
				// is sent as 0.
				iValue = 0;	
			}
		}


    /// <summary>
    /// Clamps position, alpha and size, but not style or colors. The exact name picks the parameter
    /// set: "OSD Master" uses "Object X/Y" and "Add Text Object", while "OSD" uses "X/Y" and "Draw
    /// Text". A null name throws at Equals; any other name only writes to the console.
    /// </summary>
    public void load_osdText(string sComponentName, string sText, int iX, int iY, string sFont, int iSize, int iStyle, int iColor, int iAlpha, int iBgdColor){
			validateIntValues(ref iX);
			validateIntValues(ref iY);
			validateIntValues(ref iAlpha);
			validateIntValues(ref iSize);
			
			if (sComponentName.Equals("OSD Master"))
			{
				// One try covers all settings, so the first failing write skips the rest.
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Text Style", iStyle);
					m_assemblyContainer.put_ComponentParameterText(sComponentName, "Font", sFont);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Size", iSize);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Object X", iX);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Object Y", iY);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Alpha", iAlpha);
					m_assemblyContainer.put_ComponentParameterText(sComponentName, "Text", sText);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text BgColor", iBgdColor);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Color", iColor);
				}
				catch(Exception){}
				// Kept in its own try so the draw trigger is still sent after a failed setting.
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Add Text Object",1);
				}
				catch(Exception){}
			}
			else if (sComponentName.Equals("OSD"))
			{
      	try
        {
         	m_assemblyContainer.put_ComponentParameter(sComponentName, "Text Style", iStyle);
	     	 	m_assemblyContainer.put_ComponentParameterText(sComponentName, "Font", sFont);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Size", iSize);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "X", iX);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Y", iY);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Alpha", iAlpha);
					m_assemblyContainer.put_ComponentParameterText(sComponentName, "Text", sText);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text BgColor", iBgdColor);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Color", iColor);
				}
				catch(Exception){}
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Draw Text",1);
				}
				catch(Exception){}
			}
			else Console.Write("OSD component unknown!!!");
			}

		/// <summary>
		/// Same as the overload above, plus a clamped "Text Background Alpha" written to both
		/// component kinds.
		/// </summary>
		public void load_osdText(string sComponentName, string sText, int iX, int iY, string sFont, int iSize, int iStyle, int iColor, int iAlpha, int iBgdColor, int iBgdAlpha) {
			validateIntValues(ref iX);
			validateIntValues(ref iY);
			validateIntValues(ref iBgdAlpha);
			validateIntValues(ref iAlpha);
			validateIntValues(ref iSize);
			
			if (sComponentName.Equals("OSD Master"))
			{
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Text Style" , iStyle);
					m_assemblyContainer.put_ComponentParameterText(sComponentName, "Font" , sFont);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Size" , iSize);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Object X" , iX);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Object Y" , iY);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Alpha" , iAlpha);
					m_assemblyContainer.put_ComponentParameterText(sComponentName, "Text" , sText);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text BgColor" , iBgdColor);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Background Alpha" , iBgdAlpha);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Color" , iColor);
				}catch(Exception){}
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Add Text Object",1);
				}catch(Exception){}
			}
			else if (sComponentName.Equals("OSD")){
					try{
						m_assemblyContainer.put_ComponentParameter(sComponentName, "Text Style" , iStyle);
						m_assemblyContainer.put_ComponentParameterText(sComponentName, "Font" , sFont);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Size" , iSize);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "X" , iX);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "Y" , iY);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Alpha" , iAlpha);
						m_assemblyContainer.put_ComponentParameterText(sComponentName, "Text" , sText);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "Text BgColor" , iBgdColor);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Background Alpha" , iBgdAlpha);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "Text Color" , iColor);
					}catch(Exception){}
					try{
						m_assemblyContainer.put_ComponentParameter(sComponentName, "Draw Text",1);
					}catch(Exception){}
			}else Console.Write("OSD component unknown!!!");

		}


		/// <summary>
		/// Same two-way dispatch for an image: "Object X/Y", "Image Alpha", "Image File Name" and
		/// "Add Image Object" for the master, versus "X/Y", "BMP Alpha", "File Name" and "Draw
		/// Image" for "OSD".
		/// </summary>
		public void load_osdImage(string sComponentName, string sImagePath, int iX, int iY, int iAlpha){
			validateIntValues(ref iX);
			validateIntValues(ref iY);
			validateIntValues(ref iAlpha);
			
			if (sComponentName.Equals("OSD Master"))
			{
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Object X" , iX);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Object Y" , iY);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Image Alpha" , iAlpha);
					m_assemblyContainer.put_ComponentParameterText(sComponentName, "Image File Name" , sImagePath);
				}catch(Exception){}
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Add Image Object" , 1);
				}catch(Exception){}
			}
			else if (sComponentName.Equals("OSD")){
					try{
						m_assemblyContainer.put_ComponentParameter(sComponentName, "X" , iX);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "Y" , iY);
						m_assemblyContainer.put_ComponentParameter(sComponentName , "BMP Alpha" , iAlpha);
						m_assemblyContainer.put_ComponentParameterText(sComponentName, "File Name" , sImagePath);
					}catch(Exception){}
					try{
						m_assemblyContainer.put_ComponentParameter(sComponentName, "Draw Image" , 1);
					}catch(Exception){}
			}else Console.Write("OSD component unknown!!!");
			
		}

		/// <summary>
		/// Coordinates are not clamped here, so negative offsets are passed through. The master
		/// moves its output with "Move OSD", while "OSD" rewrites X/Y and uses "Refresh OSD".
		/// </summary>
		public void panscan_osd(string sComponentName, int iX, int iY){
			if (sComponentName.Equals("OSD Master"))
			{
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Output X", iX);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Output Y", iY);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Move OSD",1);
				}catch(Exception)
				{
					Console.Write("exception panscan_osd");
				}
			}
			else if (sComponentName.Equals("OSD"))
			{
				try
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "X" , iX);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Y" , iY);
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Refresh OSD" , 1);
				}catch(Exception)
				{
					Console.Write("exception panscan_osd");
				}
			}
			else Console.Write("OSD component unknown!!!");
		}

		public void update_osd(string sComponentName){
			try{
				m_assemblyContainer.put_ComponentParameter(sComponentName, "Update OSD" , 1);
			}catch(Exception){}
		}

		/// <summary>
		/// For a known component, the position is written and then "Update OSD" is sent twice: once
		/// inside the try and again through the other overload. An unknown name returns before
		/// either. A failed write still leads to the second update.
		/// </summary>
		public void update_osd(string sComponentName, int iX, int iY){
			try{
				if (sComponentName.Equals("OSD Master"))
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName, "Object X" , iX);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Object Y" , iY);
				}
				else if (sComponentName.Equals("OSD"))
				{
					m_assemblyContainer.put_ComponentParameter(sComponentName , "X" , iX);
					m_assemblyContainer.put_ComponentParameter(sComponentName , "Y" , iY);
				}
				else 
				{
					Console.Write("OSD component unknown!!!");
					return;
				}
				m_assemblyContainer.put_ComponentParameter(sComponentName, "Update OSD" , 1);
			}catch(Exception){}

			update_osd(sComponentName);
			
		}

		/// <summary>
		/// The event is reset first so that an earlier completion cannot end the wait. The call
		/// returns after at most 1000 ms whether or not Notify signaled, because the WaitOne result
		/// is discarded.
		/// </summary>
		public void update_osd_sync(string sComponentName, int iX, int iY){
			m_OSDManualEvent.Reset();
			update_osd(sComponentName,iX,iY);
			m_OSDManualEvent.WaitOne(1000,false);
		}

		/// <summary>
		/// Failures are swallowed.
		/// </summary>
		public void flush_osd(string sComponentName){
			try{
				m_assemblyContainer.put_ComponentParameter(sComponentName, "Reset OSD" , 1);
			}catch(Exception){}
		}

		/// <summary>
		/// True whenever the lookup does not throw, even if it returns null.
		/// </summary>
		public bool is_component(string sComponentName){
			try{
				m_assemblyContainer.get_SubComponentByName(sComponentName);
			}catch(Exception){return false;}
			return true;
		}

		/// <summary>
		/// -1 is both the failure result and a possible real value.
		/// </summary>
		public int get_parameterValue(string sComponentName, string sParameterName){
			int ret=-1;
			try{
				ret = m_assemblyContainer.get_ComponentParameter(sComponentName, sParameterName);
			}catch(Exception){}
			return ret;
		}

		/// <summary>
		/// Failures are swallowed, so a missing component or parameter goes unnoticed.
		/// </summary>
		public void set_parameter(string sComponentName, string sParameterName, int iValue){
			try{
				m_assemblyContainer.put_ComponentParameter(sComponentName, sParameterName, iValue);
			}catch(Exception){}
		}

		/// <summary>
		/// Returns an empty string when the read throws.
		/// </summary>
		public string get_parameterText(string sComponentName, string sParameterName){
			string ret="";
			try{
				ret = m_assemblyContainer.get_ComponentParameterText(sComponentName, sParameterName);
			}catch(Exception){}
			return ret;
		}
	
		public void set_parameter(string sComponentName, string sParameterName, string sValue){
			try{
				m_assemblyContainer.put_ComponentParameterText(sComponentName, sParameterName, sValue);
			}catch(Exception){}
		}
		
		/// <summary>
		/// Returns null when the component is missing, does not implement IBaseParameterRemote, or
		/// the parameter lookup throws.
		/// </summary>
		public LiveWireLib.IxParameterRemoteV4 get_xParameter( string sComponentName, string sParameterName ){
		    try{
				return ((LiveWireLib.IBaseParameterRemote)m_assemblyContainer.get_SubComponentByName(sComponentName)).get_ParameterByName(sParameterName);
		    }catch(Exception){
				return null;
			}
		}

		/// <summary>
		/// A null name keeps the current storage file. StoreState exceptions propagate.
		/// </summary>
		public void storeState(string sConfigurationFileName){
			if(null!=sConfigurationFileName){
				m_assemblyContainer.put_StorageFileName(sConfigurationFileName);
			}
			m_assemblyContainer.StoreState(null);
		}

		/// <summary>
		/// Returns null when the lookup or the cast to IOsdControlRemote fails.
		/// </summary>
		public IOsdControlRemote get_OsdControlInterface(string sComponentName){
			
			LiveWireLib.IOsdControlRemote pIOsdControl=null;
		    try{
			    pIOsdControl=(LiveWireLib.IOsdControlRemote)m_assemblyContainer.get_SubComponentByName(sComponentName);
		    }catch(Exception){}
		   	return pIOsdControl;
		}

        /// <summary>
        /// Returns null when the lookup or the cast to IDataKeyControl fails.
        /// </summary>
        public IDataKeyControl get_DataKeyControlInterface(string sComponentName)
        {

            LiveWireLib.IDataKeyControl pIDataKeyControl = null;
            try
            {
                pIDataKeyControl = (LiveWireLib.IDataKeyControl)m_assemblyContainer.get_SubComponentByName(sComponentName);
			    }catch(Exception){}
		   	return pIDataKeyControl;
		}

		/// <summary>
		/// Returns null after uninitialize and before the next initialize.
		/// </summary>
		public IAssemblyContainerV4 get_IAssemblyContainer(){
			return m_assemblyContainer;
		}

		/// <summary>
		/// Round-trips the container through its IUnknown to get a plain COM object for the frame.
		/// The frame has no owner window (the handle argument is not passed on), and its return
		/// code is ignored.
		/// </summary>
		public void show_debugPropertyPage(IntPtr hwndParentWnd) {
			Guid iLWDebugGUID=new Guid(0xFD11720C,0x8167,0x493C,0xb0,0xa3,0xce,0xcf,0x5a,0xdc,0x5a,0x93 );

			Guid[] lGuids={iLWDebugGUID};
			object ppUnk=Marshal.GetObjectForIUnknown( Marshal.GetIUnknownForObject( m_assemblyContainer) );
			OleCreatePropertyFrame(System.IntPtr.Zero, 0, 0, "Debug", 1, ref ppUnk, 1, lGuids, 0, 0, System.IntPtr.Zero);    
		}
	}
}
