/*
 * Carries the position at which the slider handle was released to listeners.
 */
using System;
using System.Windows.Forms;

namespace was.customcontrols
{
  #region event definitions - sliders
  public class SliderPositionMovedEventArgs : EventArgs
  {
    public int Position;
    /// <summary>
    /// Set to true when the event comes from releasing the dragged handle.
    /// </summary>
    public bool manualMoved;

  }		
  
  public delegate void SliderPositionMoved(object sender, SliderPositionMovedEventArgs spmea);
  
  #endregion

}
