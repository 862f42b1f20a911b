/*
 * Runs each public call of Livewire against a fresh temporary copy of livewire.xml and asserts the
 * parameter values, branch states, clock readings, callbacks and console output that follow. open
 * gives the initialized object, console captures what an action writes, command builds a raw
 * control command and assertStates checks several branches at once. The class itself is the
 * IBaseSubscriber handed to register_notification: Notify counts callbacks and keeps the last
 * command, so a test can check which branch and return code came back. Clock values follow the
 * engine's 40 ms frames, and calls on an unknown component are expected to give -1 or an empty
 * string.
 */
using System;
using System.Diagnostics;
using System.IO;
using LiveWireLib;
using Xunit;

namespace LivewireCSharpShell.Tests {
	// What the library does, through new Livewire(), each test on its own copy of the sample configuration.
	// One class, so that the tests run one after the other and their console captures don't meet.
	public class LivewireTests: IBaseSubscriber {
		/// <summary>
		/// xUnit builds a new instance for each test, so the count and the last command start fresh
		/// in every test.
		/// </summary>
		private int m_iCallbacks = 0;
		private LW_CONTROL_COMMAND m_lwCallback;

		public void Notify(ref LW_CONTROL_COMMAND lwCommand) {
			m_iCallbacks++;
			m_lwCallback = lwCommand;
		}

		private static Livewire open() {
			// GetTempFileName already creates an empty file, so the copy must overwrite it; the
			// relative livewire.xml is resolved against the working directory.
			string sConfigurationFilename = Path.GetTempFileName();
			File.Copy("livewire.xml", sConfigurationFilename, true);
			Livewire livewire = new Livewire();
			Assert.True(livewire.initialize(sConfigurationFilename));
			return livewire;
		}

		/// <summary>
		/// Swaps Console.Out for a StringWriter while the action runs and restores it in finally,
		/// so a failing action does not leave later output captured.
		/// </summary>
		private static string console(Action action) {
			TextWriter consoleOut = Console.Out;
			StringWriter stringWriter = new StringWriter();
			Console.SetOut(stringWriter);
			try {
				action();
			} finally {
				Console.SetOut(consoleOut);
			}
			return stringWriter.ToString();
		}

		/// <summary>
		/// Only control code, branch and execution time are set; lReturnParameter stays 0, so such
		/// a command calls back no subscriber.
		/// </summary>
		private static LW_CONTROL_COMMAND command(VIT_CONTROL_CODE vitControlCode, string sBranch, int iExecutionTime) {
			LW_CONTROL_COMMAND lwCommand = new LW_CONTROL_COMMAND();
			lwCommand.lControlCode = (int)vitControlCode;
			lwCommand.bstrBranch = sBranch;
			lwCommand.lExecutionTime = iExecutionTime;
			return lwCommand;
		}

		private static void assertStates(Livewire livewire, VIT_BRANCH_STATE vitState, params string[] lsBranch) {
			foreach (string sBranch in lsBranch) {
				Assert.Equal(vitState, livewire.get_branchState(sBranch));
			}
		}

		[Fact]
		public void Initialize_opens_the_configuration_and_uninitialize_saves_the_state_to_the_file_it_names() {
			Livewire livewire = open();
			Assert.True(livewire.isInitialized());
			livewire.set_parameter("Player", "Position", 25);
			string sSaved = Path.GetTempFileName();
			// uninitialize writes the state to the file it is given, not to the copy it was opened
			// from; reloading that file shows the 25.
			livewire.uninitialize(sSaved);
			Assert.False(livewire.isInitialized());

			Assert.True(livewire.initialize(sSaved));
			Assert.Equal(25, livewire.get_parameterValue("Player", "Position"));
			// A missing file makes initialize return false rather than throw.
			Assert.False(new Livewire().initialize("missing.xml"));
		}

		[Fact]
		public void Render_components_keep_their_windows_and_other_components_are_left_alone() {
			Livewire livewire = open();
			livewire.set_previewWindow("Video Render", (IntPtr)11);
			livewire.set_windowHandleForAudioRender("Audio Render", (IntPtr)12);
			// These two calls name the wrong kind of component, so nothing is stored and both
			// parameters read back as -1.
			livewire.set_previewWindow("Audio Render", (IntPtr)13);
			livewire.set_windowHandleForAudioRender("Player", (IntPtr)14);
			Assert.Equal(11, livewire.get_parameterValue("Video Render", "VideoWindow"));
			Assert.Equal(12, livewire.get_parameterValue("Audio Render", "WindowHandle"));
			Assert.Equal(-1, livewire.get_parameterValue("Audio Render", "VideoWindow"));
			Assert.Equal(-1, livewire.get_parameterValue("Player", "WindowHandle"));
		}

		[Fact]
		public void Path_is_set_and_read_and_an_unknown_component_has_none() {
			Livewire livewire = open();
			Assert.True(livewire.set_path("File Writer", "out.mpg"));
			Assert.Equal("out.mpg", livewire.get_path("File Writer"));
			// set_path reports an unknown component with false.
			Assert.False(livewire.set_path("Nothing", "out.mpg"));
			Assert.Equal("", livewire.get_path("Nothing"));
		}

		[Fact]
		public void Timing_follows_the_engine_clock_and_an_unknown_component_gives_minus_one() {
			Livewire livewire = open();
			Assert.Equal(90000, livewire.get_length("Player"));
			Assert.Equal(0, livewire.get_position("Player"));
			// At 40 ms a frame, 2200 ms is frame 55, and the hhmmssff time code of 2 s and 5
			// frames reads 205.
			LW_CONTROL_COMMAND lwCommand = command(VIT_CONTROL_CODE.VC_PLAY, "Record", 2200);
			livewire.postAndExecute_command(ref lwCommand);
			Assert.Equal(2200, livewire.get_milliseconds("Player"));
			Assert.Equal(55, livewire.get_frameNumber("Player"));
			Assert.Equal(205, livewire.get_timeCode("Player"));

			Assert.Equal(-1, livewire.get_length("Nothing"));
			Assert.Equal(-1, livewire.get_position("Nothing"));
			Assert.Equal(-1, livewire.get_milliseconds("Nothing"));
			Assert.Equal(-1, livewire.get_frameNumber("Nothing"));
			Assert.Equal(-1, livewire.get_timeCode("Nothing"));
		}

		[Fact]
		public void Start_plays_branches_and_an_empty_branch_array_posts_nothing() {
			Livewire livewire = open();
			livewire.start("Record");
			livewire.start(new string[] { "Preview", "Audio" }, 1, 0, 0, 0);
			assertStates(livewire, VIT_BRANCH_STATE.VBS_RUNNING, "Record", "Preview", "Audio");
			// This STOP is only queued; had the empty start executed the queue, Record would now
			// read stopped.
			livewire.post_command(command(VIT_CONTROL_CODE.VC_STOP, "Record", 0));
			livewire.start(new string[0], 1, 0, 0, 0);
			assertStates(livewire, VIT_BRANCH_STATE.VBS_RUNNING, "Record");
		}

		[Fact]
		public void Timed_start_records_its_segments_and_calls_back_through_Notify_at_the_end() {
			Livewire livewire = open();
			int iToken = livewire.register_notification(this);
			// Passing the token and 7 brings one callback on the Notify branch with hrReturnCode 7
			// once the clock reaches 6000 ms, and Record and Notify both end stopped.
			livewire.start("Record", 3, 2, iToken, 7);
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record", "Notify");
			Assert.Equal(6000, livewire.get_milliseconds("Player"));
			Assert.Equal(1, m_iCallbacks);
			Assert.Equal("Notify", m_lwCallback.bstrBranch);
			Assert.Equal(7, m_lwCallback.hrReturnCode);

			// This start carries no token, so the count stays at 1 while the clock moves on to
			// 7000 ms.
			livewire.start("Record", 0, 1);
			Assert.Equal(7000, livewire.get_milliseconds("Player"));
			Assert.Equal(1, m_iCallbacks);
		}

		[Fact]
		public void Grab_sets_the_image_distance_and_stops_after_the_frames_of_its_images() {
			Livewire livewire = open();
			// Three images two apart are expected to end at frame 5 with Image Distance 2; the
			// next grab, with 0 images and a distance of -1, moves one frame on and stores a
			// distance of 1.
			livewire.grab("Record", "Image Encoder", 3, 2);
			Assert.Equal(5, livewire.get_frameNumber("Player"));
			Assert.Equal(2, livewire.get_parameterValue("Image Encoder", "Image Distance"));
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record");

			livewire.grab("Record", "Image Encoder", 0, -1);
			Assert.Equal(6, livewire.get_frameNumber("Player"));
			Assert.Equal(1, livewire.get_parameterValue("Image Encoder", "Image Distance"));

			int iToken = livewire.register_notification(this);
			// The array form with a token moves two frames on, to frame 8, and its callback names
			// Preview.
			livewire.grab(new string[] { "Record", "Preview" }, new string[0], 2, 1, iToken, 4);
			Assert.Equal(8, livewire.get_frameNumber("Player"));
			Assert.Equal("Preview", m_lwCallback.bstrBranch);
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record", "Preview");
		}

		[Fact]
		public void Grab2_stops_at_100_ms_or_after_its_segments() {
			Livewire livewire = open();
			// The first grab2 ends at 100 ms; the second, carrying a token, ends 6000 ms later at
			// 6100 and calls back on the Notify branch.
			livewire.grab2(new string[] { "Record", "Preview" }, 1, 5, 0, 0);
			Assert.Equal(100, livewire.get_milliseconds("Player"));
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record", "Preview");

			int iToken = livewire.register_notification(this);
			livewire.grab2(new string[] { "Record" }, 2, 3, iToken, 0);
			Assert.Equal(6100, livewire.get_milliseconds("Player"));
			Assert.Equal("Notify", m_lwCallback.bstrBranch);
		}

		[Fact]
		public void Stop_stops_branches_whether_running_or_not() {
			Livewire livewire = open();
			livewire.start(new string[] { "Record", "Preview", "Audio" }, 1, 0, 0, 0);
			livewire.stop("Record");
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record");
			livewire.stop(new string[] { "Record", "Preview", "Audio" });
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record", "Preview", "Audio");
			// Stopping a branch that is already stopped leaves it stopped rather than failing.
			livewire.stop("Record");
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record");
		}

		[Fact]
		public void Stop_of_one_branch_stops_Notify_too_only_after_a_timed_start() {
			Livewire livewire = open();
			livewire.start("Record");
			livewire.post_command(command(VIT_CONTROL_CODE.VC_PLAY, "Notify", 0));
			// After a plain start, stopping Record leaves the separately played Notify branch
			// running.
			livewire.stop("Record");
			assertStates(livewire, VIT_BRANCH_STATE.VBS_RUNNING, "Notify");

			livewire.start("Record", 1, 1);
			livewire.post_command(command(VIT_CONTROL_CODE.VC_PLAY, "Notify", 0));
			LW_CONTROL_COMMAND lwCommand = command(VIT_CONTROL_CODE.VC_PLAY, "Record", 0);
			// This call runs the queued PLAY for Notify along with its own, so both branches are
			// running when the stop below takes them down together.
			livewire.postAndExecute_command(ref lwCommand);
			livewire.stop("Record");
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record", "Notify");
		}

		[Fact]
		public void Pause_and_resume_act_on_branches_and_an_empty_array_changes_nothing() {
			Livewire livewire = open();
			livewire.start(new string[] { "Record", "Preview", "Audio" }, 1, 0, 0, 0);
			livewire.pause("Record");
			livewire.pause(new string[] { "Preview", "Audio" });
			assertStates(livewire, VIT_BRANCH_STATE.VBS_PAUSED, "Record", "Preview", "Audio");
			livewire.resume("Record");
			livewire.resume(new string[] { "Preview", "Audio" });
			// An empty array pauses nothing, so the resumed branches stay running; the empty
			// resume below likewise leaves Record paused.
			livewire.pause(new string[0]);
			assertStates(livewire, VIT_BRANCH_STATE.VBS_RUNNING, "Record", "Preview", "Audio");
			livewire.pause("Record");
			livewire.resume(new string[0]);
			assertStates(livewire, VIT_BRANCH_STATE.VBS_PAUSED, "Record");
		}

		[Fact]
		public void Split_stops_and_plays_branches_again_and_an_empty_array_changes_nothing() {
			Livewire livewire = open();
			livewire.start("Record");
			livewire.split("Record");
			// Preview and Audio were never started, yet split leaves them running too.
			livewire.split(new string[] { "Preview", "Audio" });
			livewire.split(new string[0]);
			assertStates(livewire, VIT_BRANCH_STATE.VBS_RUNNING, "Record", "Preview", "Audio");
		}

		[Fact]
		public void A_branch_never_started_is_stopped() {
			// A branch that no command has touched reads as stopped.
			assertStates(open(), VIT_BRANCH_STATE.VBS_STOPPED, "Never");
		}

		[Fact]
		public void Posted_commands_wait_for_the_next_execute() {
			Livewire livewire = open();
			// post_command only queues, so Record stays stopped until the next postAndExecute runs
			// it together with Preview.
			livewire.post_command(command(VIT_CONTROL_CODE.VC_PLAY, "Record", 0));
			assertStates(livewire, VIT_BRANCH_STATE.VBS_STOPPED, "Record");
			LW_CONTROL_COMMAND lwCommand = command(VIT_CONTROL_CODE.VC_PLAY, "Preview", 0);
			livewire.postAndExecute_command(ref lwCommand);
			assertStates(livewire, VIT_BRANCH_STATE.VBS_RUNNING, "Record", "Preview");
		}

		[Fact]
		public void A_registered_subscriber_is_called_back_until_it_is_unregistered() {
			Livewire livewire = open();
			LW_CONTROL_COMMAND lwCommand = command(VIT_CONTROL_CODE.VC_PLAY, "Record", 0);
			// The token rides in lReturnParameter; after unregister, the same command runs again
			// without a callback.
			lwCommand.lReturnParameter = livewire.register_notification(this);
			livewire.postAndExecute_command(ref lwCommand);
			Assert.Equal(1, m_iCallbacks);
			livewire.unregister_notification(lwCommand.lReturnParameter);
			livewire.postAndExecute_command(ref lwCommand);
			Assert.Equal(1, m_iCallbacks);
		}

		[Fact]
		public void Osd_text_and_images_go_to_each_osd_components_parameters_with_negatives_as_0() {
			Livewire livewire = open();
			// Negative X, text size and alpha are stored as 0 while Y 20 is kept; the text and an
			// Add Text Object flag of 1 are written too.
			livewire.load_osdText("OSD Master", "Hello", -1, 20, "Arial", -2, 1, 255, -3, 0);
			Assert.Equal(0, livewire.get_parameterValue("OSD Master", "Object X"));
			Assert.Equal(20, livewire.get_parameterValue("OSD Master", "Object Y"));
			Assert.Equal(0, livewire.get_parameterValue("OSD Master", "Text Size"));
			Assert.Equal(0, livewire.get_parameterValue("OSD Master", "Text Alpha"));
			Assert.Equal("Hello", livewire.get_parameterText("OSD Master", "Text"));
			Assert.Equal(1, livewire.get_parameterValue("OSD Master", "Add Text Object"));

			// The OSD component uses other names, X, Y and Draw Text, and its extra background
			// alpha argument is clamped to 0 as well.
			livewire.load_osdText("OSD", "World", 5, -6, "Arial", 24, 0, 255, 128, 0, -7);
			Assert.Equal(5, livewire.get_parameterValue("OSD", "X"));
			Assert.Equal(0, livewire.get_parameterValue("OSD", "Y"));
			Assert.Equal(0, livewire.get_parameterValue("OSD", "Text Background Alpha"));
			Assert.Equal(1, livewire.get_parameterValue("OSD", "Draw Text"));

			// Images go the same way: OSD Master gets Image Alpha, Image File Name and Add Image
			// Object, while OSD gets X, BMP Alpha, File Name and Draw Image.
			livewire.load_osdImage("OSD Master", "logo.bmp", 3, 4, -8);
			Assert.Equal(0, livewire.get_parameterValue("OSD Master", "Image Alpha"));
			Assert.Equal("logo.bmp", livewire.get_parameterText("OSD Master", "Image File Name"));
			Assert.Equal(1, livewire.get_parameterValue("OSD Master", "Add Image Object"));
			livewire.load_osdImage("OSD", "logo.bmp", -3, 4, 50);
			Assert.Equal(0, livewire.get_parameterValue("OSD", "X"));
			Assert.Equal(50, livewire.get_parameterValue("OSD", "BMP Alpha"));
			Assert.Equal("logo.bmp", livewire.get_parameterText("OSD", "File Name"));
			Assert.Equal(1, livewire.get_parameterValue("OSD", "Draw Image"));
		}

		[Fact]
		public void Osd_panscan_update_and_flush_set_each_osd_components_parameters() {
			Livewire livewire = open();
			// Pan and scan writes Output X and Move OSD on OSD Master, but X, Y and Refresh OSD on
			// OSD.
			livewire.panscan_osd("OSD Master", 7, 8);
			Assert.Equal(7, livewire.get_parameterValue("OSD Master", "Output X"));
			Assert.Equal(1, livewire.get_parameterValue("OSD Master", "Move OSD"));
			livewire.panscan_osd("OSD", 9, 10);
			Assert.Equal(10, livewire.get_parameterValue("OSD", "Y"));
			Assert.Equal(1, livewire.get_parameterValue("OSD", "Refresh OSD"));

			livewire.update_osd("OSD");
			Assert.Equal(1, livewire.get_parameterValue("OSD", "Update OSD"));
			// Given a position, update_osd writes it too, here Object Y 12 on OSD Master.
			livewire.update_osd("OSD Master", 11, 12);
			Assert.Equal(12, livewire.get_parameterValue("OSD Master", "Object Y"));
			Assert.Equal(1, livewire.get_parameterValue("OSD Master", "Update OSD"));
			livewire.flush_osd("OSD");
			Assert.Equal(1, livewire.get_parameterValue("OSD", "Reset OSD"));
		}

		[Fact]
		public void Update_osd_sync_returns_on_the_osd_completed_event() {
			Livewire livewire = open();
			// The 900 ms bound checks that update_osd_sync returned on the OSD-completed event,
			// which the engine raises when Update OSD is written.
			Stopwatch stopwatch = Stopwatch.StartNew();
			livewire.update_osd_sync("OSD", 13, 14);
			Assert.True(stopwatch.ElapsedMilliseconds < 900);
			Assert.Equal(13, livewire.get_parameterValue("OSD", "X"));
		}

		[Fact]
		public void Another_osd_component_is_reported_unknown() {
			Livewire livewire = open();
			// Each of the five calls writes the message without a line break, so the capture is
			// the message five times in a row, and Player gets no X parameter.
			string sOut = console(() => {
				livewire.load_osdText("Player", "Hello", 0, 0, "Arial", 24, 0, 255, 255, 0);
				livewire.load_osdText("Player", "Hello", 0, 0, "Arial", 24, 0, 255, 255, 0, 255);
				livewire.load_osdImage("Player", "logo.bmp", 0, 0, 0);
				livewire.panscan_osd("Player", 0, 0);
				livewire.update_osd("Player", 0, 0);
			});
			Assert.Equal(string.Concat(System.Linq.Enumerable.Repeat("OSD component unknown!!!", 5)), sOut);
			Assert.Equal(-1, livewire.get_parameterValue("Player", "X"));
		}

		[Fact]
		public void Assemblies_are_walked_and_chosen_and_an_unknown_one_changes_nothing() {
			Livewire livewire = open();
			// The walk ends with an empty string, and choosing an unknown assembly keeps Playback
			// as the current one.
			Assert.Equal("Record", livewire.get_firstAssembly());
			Assert.Equal("Playback", livewire.get_nextAssembly());
			Assert.Equal("", livewire.get_nextAssembly());
			livewire.set_currentAssembly("Playback");
			livewire.set_currentAssembly("Nothing");
			Assert.Equal("Playback", livewire.get_currentAssembly());
		}

		[Fact]
		public void Profiles_are_walked_and_chosen_and_an_unknown_one_changes_nothing() {
			Livewire livewire = open();
			// Profiles are walked per segment the same way, and an unknown profile leaves Low
			// chosen.
			Assert.Equal("High", livewire.get_firstProfile("Encoder"));
			Assert.Equal("Low", livewire.get_nextProfile());
			Assert.Equal("", livewire.get_nextProfile());
			livewire.set_currentProfile("Encoder", "Low");
			livewire.set_currentProfile("Encoder", "Nothing");
			Assert.Equal("Low", livewire.get_currentProfile("Encoder"));
		}

		[Fact]
		public void Component_parameters_are_set_read_and_stored_and_an_unknown_component_has_none() {
			Livewire livewire = open();
			Assert.True(livewire.is_component("Player"));
			livewire.set_parameter("Player", "Position", 40);
			livewire.set_parameter("OSD", "Font", "Arial");
			Assert.Equal(40, livewire.get_parameterValue("Player", "Position"));
			Assert.Equal("Arial", livewire.get_parameterText("OSD", "Font"));
			Assert.NotNull(livewire.get_xParameter("Player", "Length"));
			string sStored = Path.GetTempFileName();
			// storeState writes the state to the file it is given; the quoted Arial is the text
			// value as it appears in the saved XML.
			livewire.storeState(sStored);
			Assert.Contains("\"Arial\"", File.ReadAllText(sStored));

			Assert.False(livewire.is_component("Nothing"));
			Assert.Equal(-1, livewire.get_parameterValue("Nothing", "Position"));
			Assert.Equal("", livewire.get_parameterText("Nothing", "Font"));
			Assert.Null(livewire.get_xParameter("Nothing", "Length"));
		}

		[Fact]
		public void Settings_show_each_component_with_its_parameters() {
			Livewire livewire = open();
			// Carriage returns are dropped, so the expected lines match whichever line ending the
			// platform writes.
			Assert.Contains("Player\n\tLength = 90000\n", console(() => livewire.settings(IntPtr.Zero)).Replace("\r", ""));
		}

		[Fact]
		public void Event_logs_write_what_they_are_notified_of_until_destroyed() {
			Livewire livewire = open();
			// Ids count up from 0. Destroying 1 detaches that log, and destroying the unknown 9
			// does nothing, so only the log for handle 5 writes the OSD-completed event that
			// update_osd raises.
			Assert.Equal(0, livewire.createEventLog((IntPtr)5));
			Assert.Equal(1, livewire.createEventLog((IntPtr)6));
			livewire.destroyEventLog(1);
			livewire.destroyEventLog(9);
			string sOut = console(() => livewire.update_osd("OSD"));
			Assert.Contains("Event log 5: VELE_AECOMM_EVENT", sOut);
			Assert.DoesNotContain("Event log 6", sOut);
		}

		[Fact]
		public void Engine_interfaces_are_handed_out_for_their_kind_of_component_only() {
			Livewire livewire = open();
			// OSD and data key interfaces are handed out only for components of that kind; any
			// other component gives null.
			Assert.NotNull(livewire.get_OsdControlInterface("OSD Master"));
			Assert.Null(livewire.get_OsdControlInterface("Data Key"));
			Assert.NotNull(livewire.get_DataKeyControlInterface("Data Key"));
			Assert.Null(livewire.get_DataKeyControlInterface("OSD"));
			Assert.NotNull(livewire.get_IAssemblyContainer());
		}
	}
}
