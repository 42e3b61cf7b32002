/*
 * Adds a caption button that starts visible and enabled. Each instance gets its own hit-test code.
 * Its Click event is raised only when OnClick is called.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Lizard.Windows {
	public sealed class CustomCaptionButton : CaptionButton {
		/// <summary>
		/// Codes start at 32768 and increase by one per instance, so no two buttons created in a
		/// process share one.
		/// </summary>
		private static int GlobalHitTestCounter = 32768;

		public CustomCaptionButton() {
			Visible=true;
			Enabled=true;
			HitTestCode=GlobalHitTestCounter++;
		}

		public void OnClick() {
			// The handler receives this button as sender and null as the event arguments.
			if (m_OnClickRequested!=null) m_OnClickRequested(this,null);
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler Click {
			[MethodImpl(MethodImplOptions.Synchronized)] add { m_OnClickRequested += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { m_OnClickRequested -= value; }
		}
		private EventHandler m_OnClickRequested;
	}
}
