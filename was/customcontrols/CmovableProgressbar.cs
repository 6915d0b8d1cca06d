/*
 * Implements a progress bar whose position can also be set by dragging a thin button used as a
 * handle. CurrentPosition and a step size derived from the width map a position value to the
 * handle's pixel centre, and dragging maps the centre back to a value. OnPaint stretches the bar
 * image from the left border up to the handle and writes the current and remaining counts or
 * times. Releasing the handle raises OnSliderPositionMovedEvent with the position reached.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace was.customcontrols
{       
  /// <summary>
  /// Summary description for movableProgressbar.
  /// </summary>
  public class CmovableProgressbar : System.Windows.Forms.UserControl
  {

    /// <summary>
    /// Selects the embedded bar image; black loads no image, so the image already loaded stays in
    /// use.
    /// </summary>
    public enum BarColor: int {Blue = 0,Green,black};

    private System.ComponentModel.Container components = null;
    private Button buttonSlider;
    /// <summary>
    /// True between a press and a release on the handle; only then do mouse moves drag it.
    /// </summary>
    private bool _mouseIsDown;
    /// <summary>
    /// Mouse X inside the handle at the press, used as the reference point for each drag step.
    /// </summary>
    private int _startMoveMousePos;
    /// <summary>
    /// _minPos stays 0, so the range checks below amount to testing for a positive maximum.
    /// </summary>
    private int _minPos, _maxPos, _currentPos;


    string _centerString;

    Bitmap _progressGraphic;

    public event SliderPositionMoved OnSliderPositionMovedEvent;

    /// <summary>
    /// Pixels per position unit, Width / MaximumPosition; it stays 0 until a positive maximum is
    /// set.
    /// </summary>
    float _stepSize;

    bool _withHandle;

    bool _withText;

    bool _textIsTime;

    BarColor _barColor;

    public bool WithHandle
    {
      get { return _withHandle; }
      set 
      {
        _withHandle = value;
        // Hiding the button removes the only way to drag, which leaves a plain progress bar.
        buttonSlider.Visible = value;
      }
    }

    //Der Fortschrittstext in der Mitte - Ganz links - zero
    public bool WithText 
    {
      get { return _withText; }
      set { _withText = value; }
    }

    //Der Fortschrittstext in der Mitte und links-rechts visualisiert in Zeit
    public bool TextIsTime 
    {
      get { return _textIsTime; }
      set { _textIsTime = value; }
    }


    //Der Text in der Mitte des Schiebereglers
    public string CenterString
    {
      get {return _centerString; }
      set {_centerString = value; }
    }

    public BarColor ProgressBarColor
    {
      set { _barColor = value;
               // Each assignment loads the bar image from an embedded resource whose name is
               // relative to this type's namespace; the image it replaces is released.
               if (_barColor == BarColor.Blue || _barColor == BarColor.Green)
                   _progressGraphic.Dispose();
               if (_barColor == BarColor.Blue)
                   _progressGraphic = new System.Drawing.Bitmap(typeof(CmovableProgressbar), "barprogress.png");              
               else if (_barColor == BarColor.Green) 
                   _progressGraphic = new System.Drawing.Bitmap(typeof(CmovableProgressbar), "barprogressGreen.png");              
           }
      get { return _barColor; }
    }

    /// <summary>
    /// Max.Position - Integer-Bereich
    /// </summary>
    public int MaximumPosition
    {
      get 
      { 
        return _maxPos; 
      }
      set 
      { 
        _maxPos = value;
        // For example, width 184 and maximum 92 give a step of 2 pixels per unit. Setting the
        // maximum does not move the handle; the next CurrentPosition assignment or resize does.
        if (_maxPos - _minPos > 0)
          _stepSize = (float)Width / _maxPos;
      }
    }

    /// <summary>
    /// Current Position of slider (ever between 0 und MaximumPosition)
    /// </summary>
    public int CurrentPosition
    {
      get { return _currentPos; }
      set 
      {          
        _currentPos = value;

        // The handle centre goes to step times value; with step 2, value 10 puts the centre at
        // pixel 20 and an 8-pixel button's left edge at 16.
        if (value == 0)
          SetSliderLocation(0);
        else
          SetSliderLocation((int)(_stepSize * _currentPos));             
        Refresh();

      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public CmovableProgressbar()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      _mouseIsDown = false;
      // Starts with the blue image, which matches the default colour value 0.
      _progressGraphic = new System.Drawing.Bitmap(typeof(CmovableProgressbar), "barprogress.png");
      // The handle sits at Top 1, so Height - 2 keeps it inside the one-pixel frame.
      buttonSlider.Height = Height - 2;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
        // Releases the bar image, which this control creates and owns.
        _progressGraphic.Dispose();
      }
      base.Dispose( disposing );
    }

    #region bitmap transparency
    /// <summary>
    /// Draws the frame, the progress bar up to the slider and the texts.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      base.OnPaint (e);

      Graphics g = e.Graphics;
      
      g.DrawRectangle(Pens.Black, 0, 0, Width-1,Height-1); 

      int xy = 1;

      // The bar is drawn only when the handle's left edge is past the frame and left of the pixel
      // for the maximum; otherwise only the frame and background show.
      if (buttonSlider.Left > 2 && 
        buttonSlider.Left < MaximumPosition * _stepSize)
        {
        //progressbar bar - pale after slider
          g.DrawImage(_progressGraphic, xy,xy,buttonSlider.Left-xy*2,Height-xy*2);
          
          g.DrawLine(Pens.Black,buttonSlider.Left,xy, buttonSlider.Left,Height-xy*2);
        }

      // Remaining units for the right text; maximum 100 and position 30 give 70.
      int rest = (_maxPos - _currentPos);

      if (WithText) 
        {
        StringFormat format = new StringFormat();
        format.LineAlignment = StringAlignment.Center;
        format.Alignment = StringAlignment.Far;
        Font f = new Font(Font.FontFamily,7,FontStyle.Bold);

        //center text
        if (_centerString != null && _centerString != "")
          {
            // The bold centre text is skipped entirely when it measures half the width or more, so
            // it cannot run into the side texts.
            SizeF s = g.MeasureString(_centerString,f,Width, format);
            if (s.Width < Width / 2) 
              {
                format.Alignment = StringAlignment.Center;
                g.DrawString(_centerString,f, Brushes.Black, new RectangleF(0,0,Width,Height),format);              
              }               
          }

        f.Dispose();
        f = new Font(Font.FontFamily,7,FontStyle.Regular);
        format.Alignment = StringAlignment.Far;

        //right text / remaining items / time

        string sText;
        // In time mode the units are milliseconds; nothing shows when the remainder is zero or
        // less, because ConvertToTime then returns an empty string.
        if (_textIsTime) 
          {
          sText = ConvertToTime(rest);
          if (sText != "")
            sText = "- " + ConvertToTime(rest);
          }
			    else
            sText = "- " + Convert.ToString(rest);

        // Right half of the bar, right-aligned with a 3-pixel margin.
        g.DrawString(sText, f, Brushes.Black, new RectangleF(Width / 2,
          0,
          Width / 2 - 3, 
          Height-1),format);


        format.Alignment = StringAlignment.Near;

        // Left text is the current position, in the same form as the right text.
        if (_textIsTime) 
          sText = ConvertToTime(_currentPos);
        else 
          sText = Convert.ToString(_currentPos);

        //left text / current item / time
        g.DrawString(sText, f, Brushes.Black, new RectangleF(3, 
          0,
          Width / 2, 
          Height-1),format);
        f.Dispose();
        format.Dispose();
        }
    }
    #endregion

    #region event handles
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CmovableProgressbar));
      this.buttonSlider = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // buttonSlider
      // 
      this.buttonSlider.BackColor = System.Drawing.SystemColors.ControlText;
      this.buttonSlider.Cursor = System.Windows.Forms.Cursors.Hand;
      this.buttonSlider.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonSlider.Location = new System.Drawing.Point(24, 0);
      this.buttonSlider.Name = "buttonSlider";
      this.buttonSlider.Size = new System.Drawing.Size(8, 16);
      this.buttonSlider.TabIndex = 0;
      this.buttonSlider.Top = 1;
      this.buttonSlider.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonSlider_MouseUp);
      this.buttonSlider.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonSlider_MouseMove);
      this.buttonSlider.MouseDown += new MouseEventHandler(buttonSlider_MouseDown);
      // 
      // CmovableProgressbar
      // 
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Controls.Add(this.buttonSlider);
      this.Name = "CmovableProgressbar";
      this.Size = new System.Drawing.Size(184, 16);
      this.Resize += new System.EventHandler(this.CmovableProgressbar_Resize);
      this.ResumeLayout(false);

		}

	private void buttonSlider_MouseDown(object sender, MouseEventArgs e)
	{	
		_mouseIsDown = true;
		// e.X is relative to the button, not to this control.
		_startMoveMousePos = e.X;	
	}

	private void buttonSlider_MouseUp(object sender, MouseEventArgs e)
	{
		// Listeners are told only on release, not during the drag; manualMoved marks the change as
		// made by the user.
		if (OnSliderPositionMovedEvent != null) 
		{
			SliderPositionMovedEventArgs spmea = new SliderPositionMovedEventArgs();
			spmea.Position = _currentPos;
			spmea.manualMoved = true;
			OnSliderPositionMovedEvent(this, spmea);
			Refresh();
		}
		_mouseIsDown = false;
	}

	private void buttonSlider_MouseMove(object sender, MouseEventArgs e)
	{	
		if (_mouseIsDown) 
		{
			// e.X is measured from the button, which has already moved; adding the offset from the
			// press point keeps that point under the cursor.
			buttonSlider.Left += e.X - _startMoveMousePos;
			
			//corrections
			if (GetSliderLocation() < 0) 
			{
				SetSliderLocation(0);
			}
			// The centre is clamped to 0..Width, so half of the button may hang past either edge.
			if (GetSliderLocation() > Width) 
			{
        SetSliderLocation(Width);
			}
			// Converts pixels back to units and truncates. For example, centre 92 with step 2
			// gives position 46. Without a maximum there is no step, and the position stays 0.
			_currentPos = _stepSize > 0 ? (int)(GetSliderLocation() / _stepSize) : 0;
			Refresh();
		}
    }
    #endregion   

    #region Helper
    private int GetSliderLocation()
    {
      // The handle's position is its centre: Left 16 with width 8 gives 20.
      return buttonSlider.Left + buttonSlider.Width / 2;
    }

  	private void SetSliderLocation(int pos)
      {
        buttonSlider.Left = pos - buttonSlider.Width / 2;
      }

    private void CmovableProgressbar_Resize(object sender, System.EventArgs e)
  	{
      // Recomputes pixels per unit so the handle keeps the same position value at the new width;
      // without a maximum the step is left as it is.
      if (_maxPos - _minPos > 0)
        _stepSize = (float)Width / _maxPos;
      SetSliderLocation((int)(_stepSize * _currentPos));  
  		Refresh();
  	}
    #endregion
  
    #region convert to time
    /// <summary>
    /// Formats milliseconds as minutes and two-digit seconds and drops leftover milliseconds:
    /// 125000 gives 2 minutes with 5000 left, then 5 seconds, so "2:05". Zero or negative input
    /// returns an empty string.
    /// </summary>
    public string ConvertToTime(int milliseconds) 
      {
      string sTime = "";
      int millis = milliseconds;
      int mins = 0;
      int secs = 0;

      if (milliseconds <= 0)
        return "";

      mins = millis / 60000;
      millis -= mins * 60000; 

      if (mins != 0)
        sTime = mins.ToString() + ":";
      else
        sTime = "0:";

      secs = millis / 1000;
      // The format "{0:0#}" pads seconds to two digits, so 5 becomes "05".
      sTime += String.Format("{0:0#}",secs);

      return sTime;
    }
    #endregion
  }
}
