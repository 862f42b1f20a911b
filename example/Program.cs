/*
 * Drives one Livewire object through its whole surface in a fixed order and prints what each step
 * reads back, so the console shows the effect of every call. initialize must come first, since
 * every later call reads or writes the loaded configuration. uninitialize comes last, because it
 * writes the state out and leaves the object uninitialized. Program is both the entry point and
 * the subscriber whose Notify prints timed-start callbacks; it is registered just before the timed
 * start and unregistered right after it. The event log is created before the OSD calls, so the
 * OSD-completed events they raise are written to the console, and it is destroyed once they are
 * done.
 */
using System;
using LiveWireLib;
using LivewireCSharpShell;

namespace Example {
	// Calls each part of the library once on the configuration of the first argument; saves the state to the second
	class Program: IBaseSubscriber {
		/// <summary>
		/// Prints the token carried in lReturnParameter and the value that comes back in
		/// hrReturnCode; for the timed start below, that is the registered token and 7.
		/// </summary>
		public void Notify(ref LW_CONTROL_COMMAND lwCommand) {
			Console.WriteLine("callback: token " + lwCommand.lReturnParameter + ", parameter " + lwCommand.hrReturnCode);
		}

		/// <summary>
		/// args[0] names the configuration file to load and args[1] the file the state is saved to.
		/// With no argument the first indexing throws at once; with only one, the run gets as far
		/// as uninitialize before args[1] throws.
		/// </summary>
		static void Main(string[] args) {
			Livewire livewire = new Livewire();
			Console.WriteLine("initialize: " + livewire.initialize(args[0]) + ", initialized: " + livewire.isInitialized());
			// The handles are arbitrary numbers: they are only stored as component parameters and
			// read back two statements later.
			livewire.set_previewWindow("Video Render", (IntPtr)101);
			livewire.set_windowHandleForAudioRender("Audio Render", (IntPtr)102);
			Console.WriteLine("windows: " + livewire.get_parameterValue("Video Render", "VideoWindow") + ", " + livewire.get_parameterValue("Audio Render", "WindowHandle"));

			Console.WriteLine("assemblies: " + livewire.get_firstAssembly() + ", " + livewire.get_nextAssembly() + "; current " + livewire.get_currentAssembly());
			livewire.set_currentAssembly("Playback");
			Console.WriteLine("profiles: " + livewire.get_firstProfile("Encoder") + ", " + livewire.get_nextProfile() + "; current " + livewire.get_currentProfile("Encoder"));
			livewire.set_currentProfile("Encoder", "Low");
			Console.WriteLine("now: " + livewire.get_currentAssembly() + ", " + livewire.get_currentProfile("Encoder"));

			livewire.set_path("File Writer", "record.mpg");
			// An unknown component gives an empty path, so the quotes around it make the empty
			// result visible.
			Console.WriteLine("path: " + livewire.get_path("File Writer") + "; of an unknown component: \"" + livewire.get_path("Nothing") + "\"");
			livewire.set_parameter("Player", "Position", 1200);
			livewire.set_parameter("OSD", "Font", "Arial");
			Console.WriteLine("parameters: is_component " + livewire.is_component("Player") + ", length " + livewire.get_length("Player") + ", position " + livewire.get_position("Player") + ", font " + livewire.get_parameterText("OSD", "Font") + ", xParameter " + (livewire.get_xParameter("Player", "Length") != null));
			Console.WriteLine("interfaces: osd " + (livewire.get_OsdControlInterface("OSD") != null) + ", data key " + (livewire.get_DataKeyControlInterface("Data Key") != null) + ", container " + (livewire.get_IAssemblyContainer() != null));

			livewire.start("Record");
			livewire.start(new string[] { "Preview", "Audio" }, 1, 0, 0, 0);
			Console.WriteLine("after start: " + livewire.get_branchState("Record") + ", " + livewire.get_branchState("Preview"));
			livewire.pause("Record");
			livewire.pause(new string[] { "Preview", "Audio" });
			Console.WriteLine("after pause: " + livewire.get_branchState("Record") + ", " + livewire.get_branchState("Preview"));
			livewire.resume("Record");
			livewire.resume(new string[] { "Preview", "Audio" });
			Console.WriteLine("after resume: " + livewire.get_branchState("Record") + ", " + livewire.get_branchState("Preview"));
			livewire.split("Record");
			livewire.split(new string[] { "Preview", "Audio" });
			Console.WriteLine("after split: " + livewire.get_branchState("Record") + ", " + livewire.get_branchState("Preview"));
			livewire.stop("Record");
			livewire.stop(new string[] { "Preview", "Audio" });
			Console.WriteLine("after stop: " + livewire.get_branchState("Record") + ", " + livewire.get_branchState("Preview"));

			// Raw commands bypass the branch helpers: a PLAY is queued for Monitor and only runs
			// when the STOP is posted and executed.
			LW_CONTROL_COMMAND lwCommand = new LW_CONTROL_COMMAND();
			lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_PLAY;
			lwCommand.bstrBranch = "Monitor";
			// post_command takes the struct by value, so reusing lwCommand for the STOP leaves the
			// queued PLAY unchanged.
			livewire.post_command(lwCommand);
			lwCommand.lControlCode = (int)VIT_CONTROL_CODE.VC_STOP;
			lwCommand.lExecutionTime = 80;
			// Queued commands run in order of execution time, the PLAY at 0 before the STOP at 80,
			// so Monitor is printed as stopped.
			livewire.postAndExecute_command(ref lwCommand);
			Console.WriteLine("raw commands: Monitor " + livewire.get_branchState("Monitor") + ", frame " + livewire.get_frameNumber("Player"));

			// The token returned here is passed to the timed start together with 7, and both come
			// back to Notify.
			int iToken = livewire.register_notification(new Program());
			livewire.start("Record", 2, 1, iToken, 7);
			Console.WriteLine("timed start: " + livewire.get_branchState("Record") + ", " + livewire.get_milliseconds("Player") + " ms");
			livewire.unregister_notification(iToken);

			// Three images with a distance of 2 leave Image Distance at 2 on Image Encoder, which
			// the print below reads back.
			livewire.grab("Record", "Image Encoder", 3, 2);
			livewire.grab2(new string[] { "Record" }, 1, 0, 0, 0);
			Console.WriteLine("after grab: frame " + livewire.get_frameNumber("Player") + ", time code " + livewire.get_timeCode("Player") + ", image distance " + livewire.get_parameterValue("Image Encoder", "Image Distance"));

			// The event log labels its console lines with this handle, 103.
			int iEventLog = livewire.createEventLog((IntPtr)103);
			// A negative position is stored as 0, so OSD Master's Object Y becomes 0 and the osd
			// line prints Hello at 10,0.
			livewire.load_osdText("OSD Master", "Hello", 10, -5, "Arial", 24, 0, 0xFFFFFF, 255, 0);
			// The OSD component takes an eleventh argument, stored as its Text Background Alpha,
			// here 128.
			livewire.load_osdText("OSD", "World", 20, 30, "Arial", 24, 0, 0xFFFFFF, 255, 0, 128);
			livewire.load_osdImage("OSD", "logo.bmp", 5, 5, 200);
			livewire.panscan_osd("OSD Master", 0, 0);
			livewire.update_osd("OSD Master");
			livewire.update_osd_sync("OSD", 40, 50);
			livewire.flush_osd("OSD");
			Console.WriteLine("osd: " + livewire.get_parameterText("OSD Master", "Text") + " at " + livewire.get_parameterValue("OSD Master", "Object X") + "," + livewire.get_parameterValue("OSD Master", "Object Y"));
			// Player is no OSD component, so this only writes "OSD component unknown!!!" without a
			// line break; the empty WriteLine after it ends that console line.
			livewire.load_osdImage("Player", "logo.bmp", 0, 0, 0);
			Console.WriteLine();
			livewire.destroyEventLog(iEventLog);

			// Writes each component's name, followed by its parameters as tab-indented name =
			// value lines.
			livewire.settings(IntPtr.Zero);
			// Saves the state to args[1] and leaves the object uninitialized, which the next print
			// confirms.
			livewire.uninitialize(args[1]);
			Console.WriteLine("uninitialize: initialized " + livewire.isInitialized() + ", state saved to " + args[1]);
		}
	}
}
