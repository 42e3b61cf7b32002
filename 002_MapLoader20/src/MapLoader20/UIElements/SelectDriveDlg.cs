/*
 * The view of the choose-a-card dialog: a caption, a header text, column titles (device,
 * capacity, available), one row per card with a check box, a hint and an OK button. Checking a row
 * unchecks the others; OK with no row checked shows CHOOSEDRIVENODRIVE and keeps the dialog open.
 * Digit keys check the row with that number, Return presses OK.
 */
using System.Collections.Generic;
using System.Drawing;
using Prodige.Drawing;

namespace MapLoader20.UIElements
{
	public class SelectDriveDlg : Picture
	{
		private Prodige.Drawing.Rectangle background;
		private MsgBoxCaption msgBoxCaption1;
		private PointText ptHeaderDevice;
		private PointText ptHeaderCapacity;
		private PointText ptHeaderAvailable;
		private Prodige.Drawing.Rectangle ptHeader;
		private Prodige.Drawing.Rectangle ptHint;
		private MsgBoxButton okButton;
		/// <summary>
		/// Holds one check box per drive, in the order AddDrive was called; HandleKey and
		/// SelectFirstDrive index into it.
		/// </summary>
		private List<CheckBox> _checkboxes = new List<CheckBox>();
		/// <summary>
		/// Every element added for the drives (each check box and its two size texts), kept so
		/// ClearDrives can take exactly those out of Elements.
		/// </summary>
		private List<Element> _rows = new List<Element>();

		public new Prodige.Drawing.TranslucentForm Parent { get; set; }

		public bool DialogResult { get; set; }

		/// <summary>
		/// The getter returns the Tag of the first checked box, or null when none is checked. The
		/// setter checks the box whose Tag equals value and unchecks all the rest, so null unchecks
		/// every row.
		/// </summary>
		public DriveInfo SelectedDrive
		{
			get
			{
				foreach (CheckBox cbox in _checkboxes)
					if (cbox.Checked)
						return (DriveInfo)cbox.Tag;
				return null;
			}
			set
			{
				foreach (CheckBox cbox in _checkboxes)
					cbox.Checked = value != null && cbox.Tag == value;
			}
		}

		public SelectDriveDlg()
		{
			// Must run first: the fields and the "text" and "mainHeader" styles used on the next
			// lines are created there.
			InitializeComponent();
			okButton.SetImage("ok");
			msgBoxCaption1.Caption = Program.AppTitle;
			msgBoxCaption1.Width = background.Width;
			// Closing through the caption's close button records a cancel; it does not close
			// Parent here.
			msgBoxCaption1.CloseButton.Click += delegate { DialogResult = false; };
			Program.SetStyleFont(Styles["text"], Program.MLFonts.MLFONT_LIGHT);
			Program.SetStyleFont(Styles["mainHeader"], Program.MLFonts.MLFONT_BOLD);
		}

		/// <summary>
		/// Drive rows take their top from ptHeaderDevice.Top, and rows already added do not move,
		/// so set the header text before adding drives.
		/// </summary>
		public void SetHeaderText(Graphics g, string text)
		{
			ptHeader.Text = text;
			FitControlToText(g, ptHeader);
			ptHeaderDevice.Top = ptHeaderCapacity.Top = ptHeaderAvailable.Top = ptHeader.Bottom + 10;
		}

		public void SetHintText(Graphics g, string text)
		{
			ptHint.Text = text;
			FitControlToText(g, ptHint);
			Arrange();
		}

		public void SetHeaderDeviceText(string text) { ptHeaderDevice.Text = text; }
		public void SetHeaderCapacityText(string text) { ptHeaderCapacity.Text = text; }
		public void SetHeaderAvailableText(string text) { ptHeaderAvailable.Text = text; }

		private void FitControlToText(Graphics g, Prodige.Drawing.Rectangle control)
		{
			// Measures with the "text" style font, wrapped at the control's width, so only the
			// height changes to fit the wrapped lines.
			SizeF size = g.MeasureString(control.Text, Styles["text"].TextAppearance.ToFont(), (int)control.Width, new StringFormat(StringFormatFlags.NoClip));
			if (!size.IsEmpty)
				control.Height = size.Height;
		}

		public void ClearDrives()
		{
			foreach (Element e in _rows)
				Elements.Remove(e);
			_rows.Clear();
			_checkboxes.Clear();
			// With no rows left, Arrange pulls the hint and OK back up under the column titles.
			Arrange();
		}

		public void AddDrive(DriveInfo drive)
		{
			// The check box spans from the device column to the capacity column, and its label
			// holds the phone name and drive name.
			CheckBox cbox = new CheckBox(ptHeaderCapacity.Left - ptHeaderDevice.Left);
			// The box sits 15 left of the device column, and rows are spaced 1.5 box heights
			// apart, starting 25 below the titles. With titles at 90 and a box 20 high, the third
			// row (Count 2) is at 90 + 25 + 2 × 20 × 1.5 = 175.
			cbox.Location = new Vector(ptHeaderDevice.Left - 15, ptHeaderDevice.Top + 25 + _checkboxes.Count * cbox.Height * 1.5f);
			cbox.Name = "checkBox" + _checkboxes.Count;
			cbox.FontSize = 10;
			cbox.Text = drive.Phone.friendly_name() + " (" + drive.Drive.drive_name() + ")";
			cbox.Tag = drive;
			cbox.Checked = false;
			// Clicking goes through the SelectedDrive setter, which unchecks every other row; that
			// is what keeps the selection to one row.
			cbox.Click += delegate(object sender, InputEventArgs e) { SelectedDrive = drive; };
			_checkboxes.Add(cbox);
			AddRow(cbox);
			AddRow(RowText(ptHeaderCapacity.Left, cbox.Top, AppHelpers.format_byte_size((long)drive.Capacity)));
			AddRow(RowText(ptHeaderAvailable.Left, cbox.Top, AppHelpers.format_byte_size(drive.FreeQuotaBytes)));
			Arrange();
		}

		// removes the card's row; returns how many cards are left
		public int RemoveDrive(uint id)
		{
			List<DriveInfo> left = new List<DriveInfo>();
			foreach (CheckBox cbox in _checkboxes)
				if (((DriveInfo)cbox.Tag).Drive.id() != id)
					left.Add((DriveInfo)cbox.Tag);
			ClearDrives();
			foreach (DriveInfo drive in left)
				AddDrive(drive);
			return left.Count;
		}

		/// <summary>
		/// With no drives, nothing gets checked and DialogResult becomes false. Parent is not
		/// closed either way.
		/// </summary>
		public void SelectFirstDrive()
		{
			SelectedDrive = _checkboxes.Count > 0 ? (DriveInfo)_checkboxes[0].Tag : null;
			DialogResult = _checkboxes.Count > 0;
		}

		public bool HandleKey(char key)
		{
			// Return goes through okButton_Click, so with no selection it shows the message and
			// the dialog stays open.
			if (key == '\r')
				okButton.OnClick(new InputEventArgs());
			else if (key == (char)27)
				msgBoxCaption1.CloseButton.OnClick(new InputEventArgs());
			else if (key > '0' && key - '1' < _checkboxes.Count)
				SelectedDrive = (DriveInfo)_checkboxes[key - '1'].Tag;
			else
				return false;
			// Escape first runs the close button's handler, which sets DialogResult false, and
			// then closes the form.
			if (key == (char)27)
				Parent.Close();
			// False means the key was not used, so the caller can handle it.
			return true;
		}

		private void AddRow(Element e)
		{
			_rows.Add(e);
			Elements.Add(e);
		}

		private static PointText RowText(float left, float top, string text)
		{
			PointText pt = new PointText();
			pt.Location = new Vector(left, top + 3);
			pt.Style = "text";
			pt.Text = text;
			return pt;
		}

		// the hint under the last row, OK under the hint, the background around both
		private void Arrange()
		{
			// With no rows, the hint goes 15 + 20 below the column titles, e.g. 90 + 35 = 125; OK
			// goes 20 below the hint and the background ends 20 below OK.
			float top = _checkboxes.Count > 0 ? _checkboxes[_checkboxes.Count - 1].Bottom : ptHeaderDevice.Top + 15;
			ptHint.Top = top + 20;
			okButton.Top = ptHint.Bottom + 20;
			background.Height = okButton.Bottom + 20;
		}

		private void okButton_Click(object sender, InputEventArgs e)
		{
			// Without a selection, DialogResult is left unchanged and the form stays open until a
			// row is chosen or the caption closes it.
			if (SelectedDrive == null)
			{
				new MessageBox(Parent, Program.GetString("CHOOSEDRIVENODRIVE")).ShowDialog();
				return;
			}
			DialogResult = true;
			Parent.Close();
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(112, 113, 107));
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(Color.Black);
			Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(Color.White);
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.TopToBottom);
			this.background = new Prodige.Drawing.Rectangle();
			this.msgBoxCaption1 = new MsgBoxCaption();
			this.ptHeaderDevice = new PointText();
			this.ptHeaderCapacity = new PointText();
			this.ptHeaderAvailable = new PointText();
			this.ptHeader = new Prodige.Drawing.Rectangle();
			this.ptHint = new Prodige.Drawing.Rectangle();
			this.okButton = new MsgBoxButton();
			((System.ComponentModel.ISupportInitialize)(this.okButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.background.CornerRadii = new Radii(2F, 2F);
			this.background.Location = new Vector(0F, 0F);
			this.background.Size = new FSize(572F, 296F);
			this.background.Style = "background";
			this.ptHeaderDevice.Location = new Vector(35F, 90F);
			this.ptHeaderDevice.Style = "text";
			this.ptHeaderCapacity.Location = new Vector(330F, 90F);
			this.ptHeaderCapacity.Style = "text";
			this.ptHeaderAvailable.Location = new Vector(450F, 90F);
			this.ptHeaderAvailable.Style = "text";
			foreach (Prodige.Drawing.Rectangle text in new Prodige.Drawing.Rectangle[] { this.ptHeader, this.ptHint })
			{
				text.DrawAction = ShapeDrawAction.Fill;
				text.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
				text.Size = new FSize(530F, 20F);
				text.Style = "text";
			}
			this.ptHeader.Location = new Vector(20F, 50F);
			this.ptHint.Location = new Vector(20F, 145F);
			this.okButton.Location = new Vector(261F, 244F);
			this.okButton.Click += new InputEventHandler(this.okButton_Click);
			this.Elements.AddRange(new Element[] {
				this.background,
				this.msgBoxCaption1,
				this.okButton,
				this.ptHeaderDevice,
				this.ptHeaderCapacity,
				this.ptHeaderAvailable,
				this.ptHeader,
				this.ptHint});
			stroke1.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke1.Width = 1F;
			textAppearance1.FaceName = "DejaVu Sans";
			textAppearance1.HorizontalAlignment = StringAlignment.Near;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 10F;
			textAppearance1.VerticalAlignment = StringAlignment.Near;
			textAppearance1.Wrap = true;
			textAppearance2.FaceName = "DejaVu Sans";
			textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance2.Size = 15F;
			textAppearance2.SizeUnit = GraphicsUnit.Pixel;
			linearGradientFill1.EndColor = Color.FromArgb(90, 90, 80);
			linearGradientFill1.StartColor = Color.FromArgb(60, 59, 54);
			this.Styles.Add(new Prodige.Drawing.Styles.Style("background", stroke1, new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(201, 201, 201)), null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("text", null, null, textAppearance1, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("mainHeader", null, linearGradientFill1, textAppearance2, null));
			((System.ComponentModel.ISupportInitialize)(this.okButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
	}
}
