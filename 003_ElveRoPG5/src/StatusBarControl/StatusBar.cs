using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ElveRo.PG5.StatusBarControl
{
/// <summary>
/// A status bar control with an owner drawn message panel and panels for the
/// caps lock, num lock and insert states.
/// </summary>
public class StatusBar : System.Windows.Forms.StatusBar {
    /// <summary>
    /// Allows importing of the Windows GetKeyState. This is for checking the
    /// state of the capsLock.
    /// </summary>
    [DllImport("user32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
    public static extern short GetKeyState(int keyCode);

    /// <summary>
    /// The X keyboard's indicator lights, where Mono on X11 answers IsKeyLocked only for the
    /// toggles its own windows have seen: bit 0 is Caps Lock and bit 1 Num Lock.
    /// </summary>
    [DllImport("libX11")]
    private static extern IntPtr XOpenDisplay(IntPtr displayName);
    [DllImport("libX11")]
    private static extern int XkbGetIndicatorState(IntPtr display, uint deviceSpec, out uint state);
    private static IntPtr xDisplay;

    // Variables for the panels
    private System.Windows.Forms.StatusBarPanel    messagePanel;
    private System.Windows.Forms.StatusBarPanel    capsLockPanel;
    private System.Windows.Forms.StatusBarPanel    numLockPanel;
    private System.Windows.Forms.StatusBarPanel    insertPanel;

    // Variables for text display
    protected string[]        panelTexts = new string[] {"CAP", "NUM", "INS", "OVR"};
    protected SolidBrush      errorBrush;
    protected bool            isError = false;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// This constructor is used by the designer. The control adds itself to the container before
    /// anything else, so the container owns it and disposes it along with the form.
    /// </summary>
    public StatusBar(IContainer container) {
        // This allows the statusBar to provide the IDesigner Interface with a
        // container to add itself to. This is necessary as System.Windows.Form.Control
        // is just a IComponent, not a DesignerComponent. This container determines
        // what form the control should be added to.

        container.Add(this);
        // InitializeComponent creates the components container. Dispose relies on that container
        // existing.
        InitializeComponent();

        // Creates the statusBar.
        createStatusBar();
    }

    /// <summary>
    /// This constructor is for code that creates the bar directly, without a designer container.
    /// </summary>
    public StatusBar() {
        InitializeComponent();

        createStatusBar();
    }

    /**
     * Creates the statusBar. Performs all the setup.
     */
    protected void createStatusBar() {
        // Sets the flags. So we can do our own drawing (UserPaint) and double Buffer it
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

        // Set the font
        this.Font = new Font("Tahoma", 8);

        // ShowPanels must be true, otherwise the panel collection is not shown and none of the
        // owner-drawn panels get painted.
        ShowPanels = true;

        // Message panel
        messagePanel = new System.Windows.Forms.StatusBarPanel();
        // Panels are added in display order: message, caps lock, num lock, insert. OnPaint lays
        // them out left to right in this same order.
        Panels.Add(messagePanel);

        // CapsLock panel
        capsLockPanel = new System.Windows.Forms.StatusBarPanel();
        Panels.Add(capsLockPanel);

        // numLock panel
        numLockPanel = new System.Windows.Forms.StatusBarPanel();
        Panels.Add(numLockPanel);

        // insert panel
        insertPanel = new System.Windows.Forms.StatusBarPanel();
        Panels.Add(insertPanel);

        // Measure all the panel texts, and set the width of the corresponding
        // panels so that the text is not obscured.
        Graphics g = this.CreateGraphics();
        // All three indicator panels share one width, the widest of the four labels. The insert
        // panel switching between "INS" and "OVR" therefore never changes the layout.
        float maxWidth = 0;
        foreach (string s in panelTexts) {
            SizeF size = g.MeasureString(s, this.Font);
            if (size.Width > maxWidth) {
                maxWidth = size.Width;
            }
        }


        // The 2.5 pixels are padding. Convert.ToInt32 rounds to nearest, with ties going to the
        // even number. For example, a widest label of 22.3 gives 24.8, which rounds to a width of
        // 25.
        int maxWidthInt = Convert.ToInt32(maxWidth + 2.5F); // Floats and ints dont mix

        //-------------------
        //Size and Location
        //-------------------
        this.Size = new System.Drawing.Size(300, this.FontHeight+7);

        //-------------------
        // messagePanel
        //-------------------
        // Set the border
        messagePanel.BorderStyle = StatusBarPanelBorderStyle.None;

        // Set the panel to work on its own
        messagePanel.AutoSize = StatusBarPanelAutoSize.Spring;

        // Set the width
        messagePanel.Width = 10;

        // Set the draw mode to user drawn
        messagePanel.Style = StatusBarPanelStyle.OwnerDraw;

        // Set the Text
        messagePanel.Text = "Ready";

        //-------------------
        // capsLockPanel
        //-------------------
        // Set the width
        capsLockPanel.Width = maxWidthInt;

        // Set the border
        capsLockPanel.BorderStyle = StatusBarPanelBorderStyle.None;

        // Set the text Alignment
        capsLockPanel.Alignment = HorizontalAlignment.Center;

        // Set the draw mode to user drawn
        capsLockPanel.Style = StatusBarPanelStyle.OwnerDraw;

        //-------------------
        // numLockPanel
        //-------------------
        // Set the width
        numLockPanel.Width = maxWidthInt;

        // Set the border
        numLockPanel.BorderStyle = StatusBarPanelBorderStyle.None;

        // Set the text Alignment
        numLockPanel.Alignment = HorizontalAlignment.Center;

        // Set the draw mode to user drawn
        numLockPanel.Style = StatusBarPanelStyle.OwnerDraw;


        //-------------------
        // insertPanel
        //-------------------
        insertPanel.Width = maxWidthInt;

        // Set the border
        insertPanel.BorderStyle = StatusBarPanelBorderStyle.None;

        // Set the text Alignment
        insertPanel.Alignment = HorizontalAlignment.Center;

        // Set the draw mode
        insertPanel.Style = StatusBarPanelStyle.OwnerDraw;

        // Create error brush
        errorBrush = new SolidBrush( Color.Red );

        // Attach to the event to allow for checking of the capsLock status
        Application.Idle += new EventHandler(OnIdle);
    }

    /** 
     * Determines the caps lock, num lock and insert status and updates the
     * texts of the corresponding panels.
     */
    protected void OnIdle( object sender, EventArgs e ) {
        // IsKeyLocked gives the toggle state of the keys where the platform keeps it (user32
        // GetKeyState on Windows); Mono keeps none for Insert, whose panel then stays blank.
        bool capsLockStatus = IsKeyLocked(Keys.CapsLock);
        bool numLockStatus = IsKeyLocked(Keys.NumLock);
        uint indicators;
        if( xDisplay == IntPtr.Zero && Environment.OSVersion.Platform == PlatformID.Unix )
            xDisplay = XOpenDisplay(IntPtr.Zero);
        // 0x100 is XkbUseCoreKbd; 0 is Success.
        if( xDisplay != IntPtr.Zero && XkbGetIndicatorState(xDisplay, 0x100, out indicators) == 0 ) {
            capsLockStatus = (indicators & 1) != 0;
            numLockStatus = (indicators & 2) != 0;
        }
        bool? insertStatus = null;
        try {
            insertStatus = IsKeyLocked(Keys.Insert);
        }
        catch (NotSupportedException) {
        }

        // Application.Idle is subscribed inside the constructor chain. The null checks guard any
        // idle event that arrives before the panels exist.
        if( capsLockPanel != null ) {
            // Caps and num lock show an empty string when off, so the panel stays blank.
            capsLockPanel.Text = capsLockStatus ? panelTexts[0] : "";
        }
        if( numLockPanel != null ) {
            numLockPanel.Text = numLockStatus ? panelTexts[1] : "";
        }
        if( insertPanel != null && insertStatus.HasValue ) {
            // Where its state is known, Insert always shows a label: "INS" when toggled on and "OVR"
            // otherwise. The order of panelTexts is part of this contract.
            insertPanel.Text = insertStatus.Value ? panelTexts[2] : panelTexts[3];
        }
    }

    /** 
     * Sets the text of messagePanel and determines if this text should be
     * displayed in an error color or not.
     */
    public void SetMessage( string text, bool isError ) {
        //This sets the control's isError to the parameter.
        this.isError = isError;
        //Sets the text of the messagePanel
        messagePanel.Text = text;
        // Invalidate the form so the that drawing will redraw the form with the new values.
        this.Invalidate();
    }

    /** 
     * Handles the drawing of the text on the panels values are drawn differently
     * for the messagePanel.
     */
    protected override void OnDrawItem( StatusBarDrawItemEventArgs sBDIevent ) {
        // The base handler runs first, so DrawItem subscribers see the event before the text is
        // painted over it.
        base.OnDrawItem ( sBDIevent );

		// OnPaint calls this for every panel with panel set explicitly. Bounds come from OnPaint,
		// not from the native control.
		StatusBarPanel panel = sBDIevent.Panel;
        
        // Create a new format
        StringFormat format = new StringFormat();

        // Vertically align
        format.LineAlignment = StringAlignment.Center;
        // NoWrap keeps a long message on a single line inside the fixed panel height.
        format.FormatFlags = StringFormatFlags.NoWrap;

        // The panel's HorizontalAlignment is mapped onto the GDI+ StringAlignment. Center maps to
        // Center, Left to Near, and anything else to Far.
        if (panel.Alignment == HorizontalAlignment.Center) {
            format.Alignment = StringAlignment.Center;
        }
        else if (panel.Alignment == HorizontalAlignment.Left) {
            format.Alignment = StringAlignment.Near;
        }
        else {
            format.Alignment = StringAlignment.Far;
        }

        // The Graphics object belongs to the paint event. It is not disposed here.
        Graphics graphics = sBDIevent.Graphics;

        // If this panel is not messagePanel the text is clearly
        // a status text.
        if(panel != messagePanel) {
            // Copy the bounds of this panel
            Rectangle r = sBDIevent.Bounds;

            // The sunken frame is shrunk inside the bounds: 1 pixel narrower, starting 1 pixel
            // lower and 4 pixels shorter. This lets the light edge lines fit inside the filled
            // area.
            r.Width -= 1;
            r.Y += 1;
            r.Height -= 4;

            // Fill the area of the panel with control color.
            graphics.FillRectangle(SystemBrushes.Control, sBDIevent.Bounds);

            // The dark outline followed by light bottom and right edges draws a sunken 3D frame.
            // The message panel gets no frame.
            graphics.DrawRectangle(SystemPens.ControlDark, r);
            // Bottom edge in the highlight color.
            graphics.DrawLine(
                SystemPens.ControlLightLight,
                new Point(r.X, r.Y+r.Height),
                new Point(r.X+r.Width, r.Y+r.Height)
            );
            // Right edge in the highlight color.
            graphics.DrawLine(
                SystemPens.ControlLightLight,
                new Point (r.X+r.Width, r.Y),
                new Point (r.X+r.Width, r.Y+r.Height)
            );
        } // End if
        // Test if it is an error based message
        if( panel == messagePanel && isError == true ) {
            // Draw the text to red
            graphics.DrawString( panel.Text, this.Font, errorBrush, sBDIevent.Bounds, format );
        }
        else {
            // Draw the text
            graphics.DrawString( panel.Text, this.Font, SystemBrushes.ControlText, sBDIevent.Bounds, format );
        } // End code that actually does the text drawing
    }

    /** 
     * This is the real meat of the statusbar. Here the display is managed.
     * Each panel is a specialized call to OnDrawItem using a different 
     * rectangle.
     */
    protected override void OnPaint( PaintEventArgs e ) {
        // Because UserPaint is set, the native bar does not draw the panels. This method places
        // every panel itself, starting at x = 0.
        int startDrawingPointX = 0; // The left view rectangle

        // Each panel rectangle is 2 pixels narrower than the panel and starts 2 pixels down,
        // leaving a gap between neighbouring frames. The message panel width is the one computed
        // by Spring auto-sizing.
        OnDrawItem(new StatusBarDrawItemEventArgs(e.Graphics,
                                                  this.Font,
                                                  new Rectangle(startDrawingPointX, 2,
                                                                messagePanel.Width - 2,
                                                                this.Height - 1),
                                                  1,
                                                  DrawItemState.Default,
                                                  messagePanel)
        );

        // Changes the placement of the panels
        startDrawingPointX += messagePanel.Width;

        // The x position advances by the full panel width, while the drawn rectangle is 2 pixels
        // narrower.
        OnDrawItem(new StatusBarDrawItemEventArgs(e.Graphics,
                                                  this.Font,
                                                  new Rectangle(startDrawingPointX, 2,
                                                                capsLockPanel.Width - 2,
                                                                this.Height - 1),
                                                  1,
                                                  DrawItemState.Default,
                                                  capsLockPanel)
        );

        // Changes the placement of the panels
        startDrawingPointX += capsLockPanel.Width;

        // Num lock panel follows caps lock at the accumulated x offset.
        OnDrawItem(new StatusBarDrawItemEventArgs(e.Graphics,
                                                  this.Font,
                                                  new Rectangle(startDrawingPointX, 2,
                                                                numLockPanel.Width - 2,
                                                                this.Height - 1),
                                                  1,
                                                  DrawItemState.Default,
                                                  numLockPanel)
        );

        // Changes the placement of the panels
        startDrawingPointX += numLockPanel.Width;

        // The insert panel is the last one and is drawn at full width.
        OnDrawItem(new StatusBarDrawItemEventArgs(e.Graphics,
                                                  this.Font,
                                                  new Rectangle(startDrawingPointX, 2,
                                                                insertPanel.Width,
                                                                this.Height - 1),
                                                  1,
                                                  DrawItemState.Default,
                                                  insertPanel)
        );

        // Draws the sizing grip if this applicatiuon has one.
        if (SizingGrip) {
            // The grip is a 16x16 square, 1 pixel in from the bottom right corner. For example, on
            // a 300x20 bar it starts at (283, 3).
            ControlPaint.DrawSizeGrip(e.Graphics,
                                      SystemColors.Control,
                                      new Rectangle(this.Width-17, this.Height-17, 16, 16)
            );
        }

        // The base paint runs last, after all custom drawing, so Paint subscribers draw on top of
        // the panels.
        base.OnPaint(e);
    }

    /**
     * Checks if the sizingGrip should be drawn.
     */
    protected override void OnResize(System.EventArgs e) {
        // Only a parent Form is considered. Inside any other container the SizingGrip value is
        // left unchanged.
        Form parentForm = Parent as Form;
        if (parentForm != null) {
            // A maximized window cannot be resized, so the grip is hidden in that state and shown
            // otherwise.
            SizingGrip = !(parentForm.WindowState == FormWindowState.Maximized);
        }
        base.OnResize(e);
    }

    /// <summary>
    /// Clean up any resources that are being used by the designer.
    /// </summary>
    protected override void Dispose( bool disposing ) {
        // Only managed components are disposed, and only when called from Dispose rather than the
        // finalizer.
        if( disposing && components != null ) {
            components.Dispose();
        }
        if( disposing ) {
            Application.Idle -= new EventHandler(OnIdle);
        }
        base.Dispose( disposing );
    }
    /// <summary>
    /// This keeps designer support: it only creates the components container.
    /// </summary>
    void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
    }
} // End StatusBar class
} // End of name space
