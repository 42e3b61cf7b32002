/*
 * Adds hover tooltips to the elements drawn by a Picture, which acts as an extender provider for a
 * "ToolTip" text per element. Hovering over an element that has text starts a shared timer; when
 * it ticks, the element's owning ToolTipPicture adds a sized tip rectangle beside the element and
 * restarts the timer. The next tick removes the tip. The timer, the text map, the tip rectangle,
 * the hovered element and the picture currently showing a tip are all static, so at most one tip
 * exists across every instance. Mouse movement off the element, or leaving the picture, removes or
 * cancels the tip.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Rectangle = Prodige.Drawing.Rectangle;

namespace MapLoader20.ToolTip
{
	/// <summary>
	/// Description résumée de ToolTipPicture.
	/// </summary>
	[ProvideProperty ("ToolTip", typeof(Element))]
	public class ToolTipPicture : Picture, IExtenderProvider
	{
		

		#region constantes
		/// <summary>
		/// One timer for all instances. It first fires after initialDelay, and again after
		/// autoPopDelay once the tip is shown; both values are in milliseconds.
		/// </summary>
		static Timer	tipTimer = CreateTimer ();
		const string	tipName = "__ToolTip";
		const int		autoPopDelay = 3500;
		const int		initialDelay = 200;

		static Color fore_color = Color.FromKnownColor (KnownColor.InfoText);
		static Color back_color = Color.FromKnownColor (KnownColor.Info);
		#endregion

		#region créateur et accesseurs
		public ToolTipPicture ()
		{
		}

		[
		Description ("The maximum width of the ToolTip box."),
		Category ("ToolTip"),
		DefaultValue (100),
		]
		public int	ToolTipMaximumWidth { get { return toolTipMaximumWidth; } set { this.toolTipMaximumWidth = value; } }
		#endregion

		#region IExtenderProvider
		/// <summary>
		/// Any object except this picture itself may receive the ToolTip property.
		/// </summary>
		bool	IExtenderProvider.CanExtend (object extendee) { return extendee != this; }

		public void	SetToolTip (Element element, string tipText)
		{
			Program.Log_Info (MethodInfo.GetCurrentMethod (), "element: " + element.ToString () + ", text: " + tipText);
			// Writes to the static map, so the text is seen by every ToolTipPicture. Setting a new
			// text replaces the old one.
			tool_map[element] = tipText;
		}

		[
		Description ("A string displayed temporarily when the mouse hovers over this UIElement."),
		Category ("ToolTip"),
		DefaultValue (""),
		]
		public string	GetToolTip (Element element) { return tool_map.ContainsKey (element) ? tool_map[element] : ""; }
		#endregion

		#region gestion des évènements
		public override void	OnMouseHover (InputEventArgs args)
		{
			base.OnMouseHover (args);

			foreach (Element element in args.AffectedElements)
			{
				// An empty string means the element has no tip. Only the first affected element
				// that has text is used.
				string tip_text = GetToolTip (element);

				if (tip_text != "")
				{
					// Removes any tip that is already shown before a new delay starts.
					if (tipPicture != null)
						tipPicture.HideTip ();

					currentHoverElement = element;
					tipTimer.Interval = initialDelay;
					tipTimer.Start ();
					return;
				}
			}
		}

		public override void	OnMouseMove (ElementMouseEventArgs args)
		{
			base.OnMouseMove (args);

			// Nothing to check unless a tip is pending or shown.
			if (currentHoverElement == null)
				return;

			bool	found = false;
			foreach (Element element in args.AffectedElements)
				if (element == currentHoverElement)
					found = true;

			// Leaving the hovered element hides the tip, or cancels the delay if the tip has not
			// appeared yet.
			if (found == false)
				HideTip ();
		}

		public override void	OnMouseLeave (InputEventArgs args)
		{
			base.OnMouseLeave (args);
			HideTip ();
		}
		#endregion

		#region cachettes
		int		toolTipMaximumWidth;

		static Dictionary<Element, string>	tool_map = new Dictionary<Element, string> ();

		static Timer		CreateTimer ()
		{
			Timer T = new Timer ();
			T.Interval = initialDelay;
			T.Tick += new EventHandler (tipTimerTick);
			return T;
		}

		static Prodige.Drawing.Styles.TextAppearance	GetTipAppearance ()
		{
			Prodige.Drawing.Styles.TextAppearance	TA = new Prodige.Drawing.Styles.TextAppearance ();

			TA.FaceName				= Program.FontName (Program.MLFonts.MLFONT_BOLD);
			TA.Size					= 9;
			TA.SizeUnit				= GraphicsUnit.Point;
			TA.HorizontalAlignment	= StringAlignment.Center;
			TA.Color				= fore_color;

			return TA;
		}

		static Rectangle	CreateTipBox ()
		{
			Program.Log_Info (MethodInfo.GetCurrentMethod (), "backcolor ({6}): {0},{1},{2} forecolor ({7}): {3},{4},{5}", back_color.R, back_color.G, back_color.B, fore_color.R, fore_color.G, fore_color.B, back_color.IsEmpty ? "not valid" : "valid", fore_color.IsEmpty ? "not valid" : "valid");

			// Fallback colors are used when the system Info colors come back empty.
			if (fore_color.IsEmpty)
				fore_color = Color.FromArgb (0, 0, 0);
			if (back_color.IsEmpty)
				back_color = Color.FromArgb (255, 255, 170);

			// The initial 120x50 size is a placeholder; ShowTip resizes the box to fit its text.
			Rectangle	Rect = new Rectangle (new FRectangle (0, 0, 120, 50));
			Rect.TextAppearance	= GetTipAppearance ();
			Rect.DrawAction		= ShapeDrawAction.Stroke;
			Rect.Fill			= new SolidFill (back_color);
			Rect.Rounded		= false;
			Rect.Style			= "ToolTip";
			// HideTip finds the box in Elements by this name.
			Rect.Name			= tipName;
			Rect.Enabled		= false;

			return Rect;
		}

		static Rectangle		tipBox = null;
		static Element			currentHoverElement = null;
		static ToolTipPicture	tipPicture = null;

		static void				tipTimerTick (object sender, EventArgs e)
		{
			// The same tick either ends the hover delay or ends a tip that is showing; stopping
			// first prevents repeats.
			tipTimer.Stop ();

			if (tipPicture != null)
				tipPicture.HideTip ();


			// After a shown tip is hidden, HideTip has cleared the hovered element, so the tick
			// ends here and the tip stays hidden.
			if (currentHoverElement == null)
				return;

			// The tip is shown by the picture that owns the hovered element, which is not always
			// the picture that received the hover.
			ToolTipPicture	ttp = currentHoverElement.PictureParent as ToolTipPicture;
			ttp.ShowTip ();
		}

		void	ShowTip ()
		{
			if (tipPicture != null)
				tipPicture.HideTip ();
			// This picture now owns the shared box until HideTip is called on it.
			tipPicture = this;

			string	text = GetToolTip (currentHoverElement);

			if (text.Length > 0)
			{
				// The box is created once and then reused by every picture.
				if (tipBox == null)
					tipBox = CreateTipBox ();
				if (tipBox == null)
					return;
				tipBox.Text = text;

				Control	control = currentHoverElement.GetTopPicture ().Control;

				if (control == null)
				{
					Program.Log_Error (MethodInfo.GetCurrentMethod (), "unable to get window of current element " + currentHoverElement.ToString (), null);
					return;
				}

				Graphics	graphics = Graphics.FromHwnd (control.Handle);
				if (graphics == null)
				{
					Program.Log_Error (MethodInfo.GetCurrentMethod (), "unable to get dc of current element " + currentHoverElement.ToString (), null);
					return;
				}
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				Prodige.Drawing.Styles.TextAppearance	ta = tipBox.TextAppearance;
				if (ta == null)
				{
					Program.Log_Error (MethodInfo.GetCurrentMethod (), "tipbox should have textappearance ", null);
					tipBox.TextAppearance = ta = GetTipAppearance ();
				}
				SizeF	size;
				using (Font font = ta.ToFont ())
					size = graphics.MeasureString (text, font);
				graphics.Dispose ();
				// round sizes
				size += new SizeF (5.0f, 5.0f);
				// Adds a 5-pixel margin: a measured size of 80x14 becomes 85x19.
				tipBox.Size = (FSize)size;
				// Places the tip at the element's right edge, centered vertically. With Top 40,
				// Height 20 and a tip Height 30, y is 40 + (20 - 30) / 2 = 35.
				tipBox.Location = new Vector (currentHoverElement.Right, currentHoverElement.Top + (currentHoverElement.Height - tipBox.Height) / 2);

				SolidFill	fill = tipBox.Fill as SolidFill;
				Color		back_color = fill.Color;
				Color		fore_color = tipBox.TextAppearance.Color;
				Program.Log_Info (MethodInfo.GetCurrentMethod (), "Show ToolTip ({0}) backcolor:{1},{2},{3}  forecolor:{4},{5},{6}", text, back_color.R, back_color.G, back_color.B, fore_color.R, fore_color.G, fore_color.B);

				Elements.Add (tipBox);

				// The next tick, after autoPopDelay, removes the tip.
				tipTimer.Interval = autoPopDelay;
				tipTimer.Start ();
			}
		}

		void		HideTip ()
		{
			// If this is currently in tool tip, then just hide; while no tip is shown yet, cancel the pending one
			if (tipPicture != this)
			{
				// No tip is shown anywhere, so a pending delay is cancelled. If another picture's
				// tip is shown, it is left alone.
				if (tipPicture == null)
				{
					tipTimer.Stop ();
					currentHoverElement = null;
				}
				return;
			}

			Program.Log_Info (MethodInfo.GetCurrentMethod (), "", null);

			tipTimer.Stop ();

			// Only the element named tipName is removed. The shared box object is kept for the
			// next tip.
			Element	tipElement = tipPicture.Elements[tipName];
			if (tipElement != null)
				tipPicture.Elements.Remove (tipElement);

			tipPicture			= null;
			currentHoverElement	= null;
		}
		#endregion
	}
}
