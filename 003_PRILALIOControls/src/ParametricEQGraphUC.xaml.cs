/*
 * Runs an interactive parametric EQ graph: six draggable handle rectangles on a canvas, each tied
 * to one entry of Data.EQControls. A click on the middle line either starts dragging the handle
 * under the pointer or places the first unused handle there. Dragging turns the handle's canvas
 * position into a frequency and a boost or cut. The frequency comes from the piecewise axis
 * segments the constructor builds from the vertical grid lines, and the gain from 10 pixels per dB
 * around y = 200. Each move writes the band's values, records its position in
 * GlobalVar.RecPosition and passes the band index and Data to the point calculator's
 * CalculateEQPoints and then DrawEQSum. The capture flag and the last pointer position are shared
 * fields that link button-down, move and button-up, and showing or hiding a handle rebuilds its
 * stored position from the band data through the inverse conversions.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PRILALIO.Controls.ParametricEQMonoGraph;

namespace PRILALIO.Controls
{
   //------------------------------------------------------------------------------------------------
   public partial class ParametricEQGraphUC : UserControl, INotifyPropertyChanged
   {
      /// <summary>
      /// True only between a button-down that starts a drag and the button-up or out-of-bounds move
      /// that ends it; Rec_MouseMove does nothing while it is false.
      /// </summary>
      private bool _isMouseCaptured;
      /// <summary>
      /// Last pointer position in canvas coordinates, used as the origin for the next move delta
      /// and set to -1 when a drag ends. ConvertMousePositionToFrequency also reads the horizontal
      /// value to choose its axis segment, so it must be current before that call.
      /// </summary>
      private double _mouseVerticalPosition;
      private double _mouseHorizontalPosition;
      /// <summary>
      /// The handler delegates are kept in fields so Dispose detaches the same instances the
      /// constructor attached to all six handles.
      /// </summary>
      private MouseEventHandler _myRec_MouseMove;
      private MouseButtonEventHandler _myRec_MouseLeftButtonDown;
      private MouseButtonEventHandler _myRec_MouseLeftButtonUp;
      private DependencyPropertyChangedEventHandler _myRectangleToMove_IsVisibleChanged;
      /// <summary>
      /// Built once from Data.CurvePoints and Data.SampleRate in the data constructor; the
      /// parameterless constructor leaves it null.
      /// </summary>
      private readonly CalculatePoints _pointCalculator;
      public delegate void ReDrawLineDelegate(object sender, EventArgs e);
      /// <summary>
      /// Raised when a drag ends, either on button-up or when a move would push the handle outside
      /// the allowed area.
      /// </summary>
      public event ReDrawLineDelegate ReDrawLine_graph;
      ParametricEQGraphUCData _Data;
      /// <summary>
      /// Setting a different instance also makes it the DataContext, so XAML bindings follow it,
      /// and raises PropertyChanged; assigning the same reference returns without doing either.
      /// </summary>
      public ParametricEQGraphUCData Data
      {
         get { return _Data; }
         set
         {
            if (value == _Data)
               return;
            _Data = value;
            this.DataContext = _Data;
            OnPropertyChanged("Data");
         }
      }

      //------------------------------------------------------------------------------------------
      public ParametricEQGraphUC()
      {
      }

      //------------------------------------------------------------------------------------------
      public ParametricEQGraphUC(ParametricEQGraphUCData inData)
      {
         // InitializeComponent must run first: every named element used below (handles, number
         // labels, vertical lines, Canvas) is null until the XAML is loaded.
         InitializeComponent();
         _myRec_MouseMove = Rec_MouseMove;
         _myRec_MouseLeftButtonDown = Rec_MouseLeftButtonDown;
         _myRec_MouseLeftButtonUp = Rec_MouseLeftButtonUp;
         _myRectangleToMove_IsVisibleChanged = rectangleToMove_IsVisibleChanged;

         // All six handles share the same four handlers, which tell them apart by the sender's
         // Name. Each handle and its number label start hidden, so no band appears until one is
         // placed.
         rectangleToMove.MouseMove += _myRec_MouseMove;
         rectangleToMove.MouseLeftButtonDown += _myRec_MouseLeftButtonDown;
         rectangleToMove.MouseLeftButtonUp += _myRec_MouseLeftButtonUp;
         rectangleToMove.IsVisibleChanged += _myRectangleToMove_IsVisibleChanged;
         rectangleToMove.Visibility = Visibility.Hidden;
         Num1.Visibility = Visibility.Hidden;

         rectangleToMove2.MouseMove += _myRec_MouseMove;
         rectangleToMove2.MouseLeftButtonDown += _myRec_MouseLeftButtonDown;
         rectangleToMove2.MouseLeftButtonUp += _myRec_MouseLeftButtonUp;
         rectangleToMove2.IsVisibleChanged += _myRectangleToMove_IsVisibleChanged;
         rectangleToMove2.Visibility = Visibility.Hidden;
         Num2.Visibility = Visibility.Hidden;

         rectangleToMove3.MouseMove += _myRec_MouseMove;
         rectangleToMove3.MouseLeftButtonDown += _myRec_MouseLeftButtonDown;
         rectangleToMove3.MouseLeftButtonUp += _myRec_MouseLeftButtonUp;
         rectangleToMove3.IsVisibleChanged += _myRectangleToMove_IsVisibleChanged;
         rectangleToMove3.Visibility = Visibility.Hidden;
         Num3.Visibility = Visibility.Hidden;

         rectangleToMove4.MouseMove += _myRec_MouseMove;
         rectangleToMove4.MouseLeftButtonDown += _myRec_MouseLeftButtonDown;
         rectangleToMove4.MouseLeftButtonUp += _myRec_MouseLeftButtonUp;
         rectangleToMove4.IsVisibleChanged += _myRectangleToMove_IsVisibleChanged;
         rectangleToMove4.Visibility = Visibility.Hidden;
         Num4.Visibility = Visibility.Hidden;

         rectangleToMove5.MouseMove += _myRec_MouseMove;
         rectangleToMove5.MouseLeftButtonDown += _myRec_MouseLeftButtonDown;
         rectangleToMove5.MouseLeftButtonUp += _myRec_MouseLeftButtonUp;
         rectangleToMove5.IsVisibleChanged += _myRectangleToMove_IsVisibleChanged;
         rectangleToMove5.Visibility = Visibility.Hidden;
         Num5.Visibility = Visibility.Hidden;

         rectangleToMove6.MouseMove += _myRec_MouseMove;
         rectangleToMove6.MouseLeftButtonDown += _myRec_MouseLeftButtonDown;
         rectangleToMove6.MouseLeftButtonUp += _myRec_MouseLeftButtonUp;
         rectangleToMove6.IsVisibleChanged += _myRectangleToMove_IsVisibleChanged;
         rectangleToMove6.Visibility = Visibility.Hidden;
         Num6.Visibility = Visibility.Hidden;

         // inData must not be null, because Data.CurvePoints and Data.SampleRate are read right
         // after.
         Data = inData;
         this.DataContext = Data;

         _pointCalculator = new CalculatePoints(Data.CurvePoints, Data.SampleRate);

         // Builds the frequency axis as 15 consecutive segments, each mapping a pixel range
         // Xaxis1..Xaxis2 linearly onto a frequency range Frequency1..Frequency2. Segment edges
         // come from the X2 of the vertical grid lines, so the mapping follows wherever the XAML
         // places those lines; the first segment starts at pixel 0 for 20 Hz and the last ends at
         // the 20K line. Delta is the segment width in pixels and is the divisor in every
         // conversion.
         ObservableCollection<GraphXAxis> owner = new ObservableCollection<GraphXAxis>();

         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_30.Name.ToString(), Xaxis1 = 0, Xaxis2 = VerticalLine_30.X2, Delta = VerticalLine_30.X2 - 0, Frequency1 = 20, Frequency2 = 30 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_40.Name.ToString(), Xaxis1 = VerticalLine_30.X2, Xaxis2 = VerticalLine_40.X2, Delta = VerticalLine_40.X2 - VerticalLine_30.X2, Frequency1 = 30, Frequency2 = 40 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_50.Name.ToString(), Xaxis1 = VerticalLine_40.X2, Xaxis2 = VerticalLine_50.X2, Delta = VerticalLine_50.X2 - VerticalLine_40.X2, Frequency1 = 40, Frequency2 = 50 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_100.Name.ToString(), Xaxis1 = VerticalLine_50.X2, Xaxis2 = VerticalLine_100.X2, Delta = VerticalLine_100.X2 - VerticalLine_50.X2, Frequency1 = 50, Frequency2 = 100 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_200.Name.ToString(), Xaxis1 = VerticalLine_100.X2, Xaxis2 = VerticalLine_200.X2, Delta = VerticalLine_200.X2 - VerticalLine_100.X2, Frequency1 = 100, Frequency2 = 200 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_300.Name.ToString(), Xaxis1 = VerticalLine_200.X2, Xaxis2 = VerticalLine_300.X2, Delta = VerticalLine_300.X2 - VerticalLine_200.X2, Frequency1 = 200, Frequency2 = 300 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_400.Name.ToString(), Xaxis1 = VerticalLine_300.X2, Xaxis2 = VerticalLine_400.X2, Delta = VerticalLine_400.X2 - VerticalLine_300.X2, Frequency1 = 300, Frequency2 = 400 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_500.Name.ToString(), Xaxis1 = VerticalLine_400.X2, Xaxis2 = VerticalLine_500.X2, Delta = VerticalLine_500.X2 - VerticalLine_400.X2, Frequency1 = 400, Frequency2 = 500 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_1K.Name.ToString(), Xaxis1 = VerticalLine_500.X2, Xaxis2 = VerticalLine_1K.X2, Delta = VerticalLine_1K.X2 - VerticalLine_500.X2, Frequency1 = 500, Frequency2 = 1000 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_2K.Name.ToString(), Xaxis1 = VerticalLine_1K.X2, Xaxis2 = VerticalLine_2K.X2, Delta = VerticalLine_2K.X2 - VerticalLine_1K.X2, Frequency1 = 1000, Frequency2 = 2000 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_3K.Name.ToString(), Xaxis1 = VerticalLine_2K.X2, Xaxis2 = VerticalLine_3K.X2, Delta = VerticalLine_3K.X2 - VerticalLine_2K.X2, Frequency1 = 2000, Frequency2 = 3000 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_4K.Name.ToString(), Xaxis1 = VerticalLine_3K.X2, Xaxis2 = VerticalLine_4K.X2, Delta = VerticalLine_4K.X2 - VerticalLine_3K.X2, Frequency1 = 3000, Frequency2 = 4000 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_5K.Name.ToString(), Xaxis1 = VerticalLine_4K.X2, Xaxis2 = VerticalLine_5K.X2, Delta = VerticalLine_5K.X2 - VerticalLine_4K.X2, Frequency1 = 4000, Frequency2 = 5000 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_10K.Name.ToString(), Xaxis1 = VerticalLine_5K.X2, Xaxis2 = VerticalLine_10K.X2, Delta = VerticalLine_10K.X2 - VerticalLine_5K.X2, Frequency1 = 5000, Frequency2 = 10000 });
         owner.Add(new GraphXAxis { FrequencyLable = VerticalLine_20K.Name.ToString(), Xaxis1 = VerticalLine_10K.X2, Xaxis2 = VerticalLine_20K.X2, Delta = VerticalLine_20K.X2 - VerticalLine_10K.X2, Frequency1 = 10000, Frequency2 = 20000 });

         // Rec_MouseMove and the conversion methods below read the segments from GlobalVar, so
         // they depend on this constructor having run.
         GlobalVar.GraphXAxises = owner;

      }

      //------------------------------------------------------------------------------------------
      ~ParametricEQGraphUC()
      {
         // The finalizer reuses Dispose to detach the handle event handlers.
         Dispose();
      }

      //------------------------------------------------------------------------------------------
      public void Dispose()
      {
         // The parameterless constructor creates no handles, so there is nothing to unhook.
         if (rectangleToMove == null)
            return;
         // The fields are nulled only after all six handles are detached; nulling them first would
         // make each -= pass null and remove nothing.
         rectangleToMove.MouseMove -= _myRec_MouseMove;
         rectangleToMove.MouseLeftButtonDown -= _myRec_MouseLeftButtonDown;
         rectangleToMove.MouseLeftButtonUp -= _myRec_MouseLeftButtonUp;
         rectangleToMove.IsVisibleChanged -= _myRectangleToMove_IsVisibleChanged;

         rectangleToMove2.MouseMove -= _myRec_MouseMove;
         rectangleToMove2.MouseLeftButtonDown -= _myRec_MouseLeftButtonDown;
         rectangleToMove2.MouseLeftButtonUp -= _myRec_MouseLeftButtonUp;
         rectangleToMove2.IsVisibleChanged -= _myRectangleToMove_IsVisibleChanged;

         rectangleToMove3.MouseMove -= _myRec_MouseMove;
         rectangleToMove3.MouseLeftButtonDown -= _myRec_MouseLeftButtonDown;
         rectangleToMove3.MouseLeftButtonUp -= _myRec_MouseLeftButtonUp;
         rectangleToMove3.IsVisibleChanged -= _myRectangleToMove_IsVisibleChanged;

         rectangleToMove4.MouseMove -= _myRec_MouseMove;
         rectangleToMove4.MouseLeftButtonDown -= _myRec_MouseLeftButtonDown;
         rectangleToMove4.MouseLeftButtonUp -= _myRec_MouseLeftButtonUp;
         rectangleToMove4.IsVisibleChanged -= _myRectangleToMove_IsVisibleChanged;

         rectangleToMove5.MouseMove -= _myRec_MouseMove;
         rectangleToMove5.MouseLeftButtonDown -= _myRec_MouseLeftButtonDown;
         rectangleToMove5.MouseLeftButtonUp -= _myRec_MouseLeftButtonUp;
         rectangleToMove5.IsVisibleChanged -= _myRectangleToMove_IsVisibleChanged;

         rectangleToMove6.MouseMove -= _myRec_MouseMove;
         rectangleToMove6.MouseLeftButtonDown -= _myRec_MouseLeftButtonDown;
         rectangleToMove6.MouseLeftButtonUp -= _myRec_MouseLeftButtonUp;
         rectangleToMove6.IsVisibleChanged -= _myRectangleToMove_IsVisibleChanged;

         _myRec_MouseMove = null;
         _myRec_MouseLeftButtonDown = null;
         _myRec_MouseLeftButtonUp = null;
         _myRectangleToMove_IsVisibleChanged = null;
      }

      /// <summary>
      /// Creates one 4x4 dot per curve point, adds it to the canvas and to Data.Sum, then sets
      /// Data.firstSumDrawn so later calls add nothing. If adding any dot throws, it returns at
      /// once with the flag still false and the dots created so far left in place.
      /// </summary>
      public void DrawFirstSumLine()
      {
         if (!Data.firstSumDrawn)
         {
            for (int i = 0; i < Data.CurvePoints; ++i)
            {
               try
               {
                  Ellipse sumOne = new Ellipse();
                  {
                     SolidColorBrush dotBrush = new SolidColorBrush();
                     // Alpha 64 of 255 makes the dots about a quarter opaque black.
                     dotBrush.Color = Color.FromArgb(64, 0, 0, 0);
                     sumOne.Stroke = dotBrush;
                     sumOne.Fill = dotBrush;
                     sumOne.Width = 4;
                     sumOne.Height = 4;

                     Canvas.Children.Add(sumOne);

                     // Data.Sum holds every dot created here, in creation order, one per curve
                     // point.
                     Data.Sum.Add(sumOne);
                  }
               }
               catch
               {
                  return;
               }
            }

            Data.firstSumDrawn = true;
         }
      }
      #region TRACK_MOUSE
      //------------------------------------------------------------------------------------------------
      void Rec_MouseMove(object sender, MouseEventArgs e)
      {
         // Moves a handle while a drag is active, then converts its new position into the band's
         // frequency and gain. Because the handle captured the mouse on button-down, moves keep
         // arriving here even when the pointer leaves the handle.
         Rectangle tempRect = (Rectangle)sender;
         decimal EQFrequency = 0;
         decimal EQBoostCut = 0;
         if (_isMouseCaptured)
         {
            // The delta from the previous pointer position is added to the handle's current
            // Canvas.Top and Left, so the grab offset inside the handle stays constant. Example:
            // the pointer moves from y 190 to 196 with Top at 185, so the new Top is 191.
            double Dy;
            {
               Dy = e.GetPosition(Canvas).Y - _mouseVerticalPosition;
            }
            double DX;
            {
               DX = e.GetPosition(Canvas).X - _mouseHorizontalPosition;
            }

            double targetPositionY = 0;
            double targetPositionX = 0;
            {
               int rectangleIdx = 0;

               targetPositionY = Dy + (double)tempRect.GetValue(Canvas.TopProperty);
               targetPositionX = DX + (double)tempRect.GetValue(Canvas.LeftProperty);

               #region Limit within canvas
               // The handle's centre may not go within 50 pixels of the top or bottom, nor past
               // either side. Crossing any edge ends the drag just as button-up does: capture is
               // released, the fill returns to translucent, the stored pointer becomes -1 and
               // ReDrawLine_graph is raised. The handle stays at its last position because the
               // return comes before the SetValue calls.
               if ((targetPositionY < 50 - (tempRect.ActualHeight / 2)) ||
                  (targetPositionY > (Canvas.ActualHeight - 50 - (tempRect.ActualHeight / 2))) ||
                  (targetPositionX < -(tempRect.ActualWidth / 2)) ||
                  (targetPositionX > Canvas.ActualWidth - (tempRect.ActualWidth / 2)))
               {
                  _isMouseCaptured = false;
                  tempRect.ReleaseMouseCapture();
                  tempRect.Fill = new SolidColorBrush(Color.FromArgb(0x63, 255, 255, 255));
                  _mouseVerticalPosition = -1;
                  _mouseHorizontalPosition = -1;

                  if (ReDrawLine_graph != null)
                  {
                     ReDrawLine_graph(this, new System.EventArgs());
                  }

                  return;
               }

               if (targetPositionY < 50 - (tempRect.ActualHeight / 2))
               {
                  targetPositionY = 50 - (tempRect.ActualHeight / 2);
                  tempRect.ReleaseMouseCapture();
                  tempRect.Fill = new SolidColorBrush(Color.FromArgb(0x63, 255, 255, 255));
               }
               #endregion 

               // Only positions inside the bounds reach here; the handle is moved and the pointer
               // position saved as the origin for the next delta.
               tempRect.SetValue(Canvas.TopProperty, targetPositionY);
               tempRect.SetValue(Canvas.LeftProperty, targetPositionX);

               _mouseVerticalPosition = e.GetPosition(Canvas).Y;
               _mouseHorizontalPosition = e.GetPosition(Canvas).X;

               // Finds the axis segment containing the pointer X and interpolates linearly inside
               // it, adding 5 to the handle's Left, the same offset MiddleLine_MouseLeftButtonDown
               // subtracts when placing a handle. Example for a segment of 1000-2000 Hz spanning
               // pixels 300 to 350 (Delta 50): a Left of 319.7 rounds with the +0.4 to 320, plus 5
               // is 325, halfway through, giving 1500 Hz.
               foreach (GraphXAxis line in GlobalVar.GraphXAxises)
               {
                  if (_mouseHorizontalPosition >= line.Xaxis1 && _mouseHorizontalPosition <= line.Xaxis2)
                  {
                     double FrequencyValue = 0;
                     FrequencyValue = Math.Round(line.Frequency1 + ((line.Frequency2 - line.Frequency1) * ((Math.Round(targetPositionX + 0.4, 0) + 5 - line.Xaxis1) / line.Delta)), 2);
                     // Resolution depends on the region: above the 10K line to the nearest 100 Hz,
                     // from 1K to 10K to the nearest 10 Hz, from 100 to 1K to whole hertz, below
                     // 100 to 0.1 Hz. The break keeps the first matching segment; if none matches,
                     // EQFrequency stays 0.
                     if (targetPositionX > VerticalLine_10K.X2)
                     {
                        EQFrequency = decimal.Parse((Math.Round(FrequencyValue / 100, 0) * 100).ToString());
                     }
                     else if (targetPositionX >= VerticalLine_1K.X2 && targetPositionX <= VerticalLine_10K.X2)
                     {
                        EQFrequency = decimal.Parse((Math.Round(FrequencyValue / 10, 0) * 10).ToString());
                     }
                     else if (targetPositionX >= VerticalLine_100.X2 && targetPositionX <= VerticalLine_1K.X2)
                     {
                        EQFrequency = decimal.Parse(Math.Round(FrequencyValue, 0).ToString());
                     }
                     else
                     {
                        EQFrequency = decimal.Parse(Math.Round(FrequencyValue, 1).ToString());
                     }
                     break;
                  } //END: if boxes within the correct XAxis
               }

               // Gain is 10 pixels per dB around y = 200, measured at the handle's Top plus 5.
               // Both branches compute (200 - (round(Top) + 5)) / 10; the pointer's Y only picks
               // the branch. Example: Top 145 gives +5 dB, Top 245 gives -5 dB.
               if (_mouseVerticalPosition <= 200)
               {
                  double boostResult = Math.Round((200 - (Math.Round(targetPositionY, 0) + 5)) / 10, 2);
                  EQBoostCut = decimal.Parse(boostResult.ToString());
               }
               else
               {
                  double cutResult = Math.Round((((Math.Round(targetPositionY, 0) + 5) - 200) / 10 * -1), 2);
                  EQBoostCut = decimal.Parse(cutResult.ToString());
               }

               // Maps the handle's XAML name to its band index; names for handles 7 to 12 are also
               // accepted here, and any other name falls back to index 0.
               switch (tempRect.Name.ToString())
               {
                  case "rectangleToMove":
                     rectangleIdx = 0;
                     break;
                  case "rectangleToMove2":
                     rectangleIdx = 1;
                     break;
                  case "rectangleToMove3":
                     rectangleIdx = 2;
                     break;
                  case "rectangleToMove4":
                     rectangleIdx = 3;
                     break;
                  case "rectangleToMove5":
                     rectangleIdx = 4;
                     break;
                  case "rectangleToMove6":
                     rectangleIdx = 5;
                     break;
                  case "rectangleToMove7":
                     rectangleIdx = 6;
                     break;
                  case "rectangleToMove8":
                     rectangleIdx = 7;
                     break;
                  case "rectangleToMove9":
                     rectangleIdx = 8;
                     break;
                  case "rectangleToMove10":
                     rectangleIdx = 9;
                     break;
                  case "rectangleToMove11":
                     rectangleIdx = 10;
                     break;
                  case "rectangleToMove12":
                     rectangleIdx = 11;
                     break;
               }

               // Writes the band's new values and the rounded pointer position, which
               // MiddleLine_MouseLeftButtonDown later uses for hit testing. It then calls
               // CalculateEQPoints for this band, followed by DrawEQSum over all of Data.
               Data.EQControls[rectangleIdx].Frequency = EQFrequency;
               Data.EQControls[rectangleIdx].BoostCut = EQBoostCut;
               GlobalVar.RecPosition[rectangleIdx, 0] = int.Parse(Math.Round(_mouseHorizontalPosition, 0).ToString());
               GlobalVar.RecPosition[rectangleIdx, 1] = int.Parse(Math.Round(_mouseVerticalPosition, 0).ToString());


               _pointCalculator.CalculateEQPoints(rectangleIdx, Data);
               _pointCalculator.DrawEQSum(Data);
            }
         }
      }
      #endregion 

      //------------------------------------------------------------------------------------------------
      #region MOUSE_CLIC
      //------------------------------------------------------------------------------------------------
      void Rec_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         // Starts a drag: the handle turns opaque white, the pointer position becomes the origin
         // for move deltas, and CaptureMouse keeps moves and the button-up coming to this handle
         // even when the pointer outruns it. MiddleLine_MouseLeftButtonDown also calls this
         // directly to begin dragging a handle it has just placed or hit.
         Rectangle element = (Rectangle)sender;

         element.Fill = new SolidColorBrush(Color.FromArgb(0xff, 255, 255, 255));

         _mouseVerticalPosition = e.GetPosition(Canvas).Y;
         _mouseHorizontalPosition = e.GetPosition(Canvas).X;
         _isMouseCaptured = true;

         element.CaptureMouse();
      }
      #endregion 
      //------------------------------------------------------------------------------------------------
      void Rec_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         // Ends a drag the same way the out-of-bounds exit in Rec_MouseMove does: translucent fill
         // (alpha 0x63), capture flag cleared and capture released, stored pointer reset to -1,
         // and ReDrawLine_graph raised for any subscribers.
         Rectangle element = (Rectangle)sender;

         element.Fill = new SolidColorBrush(Color.FromArgb(0x63, 255, 255, 255));

         _isMouseCaptured = false;
         element.ReleaseMouseCapture();

         _mouseVerticalPosition = -1;
         _mouseHorizontalPosition = -1;

         if (ReDrawLine_graph != null)
         {
            ReDrawLine_graph(this, new System.EventArgs());
         }
      }
      //------------------------------------------------------------------------------------------------
      void Mouse_Enter(object sender, MouseEventArgs e)
      {
         // Shows a hand cursor over a handle, first saving the cursor to restore on leave. The
         // check never saves a Hand cursor, so leaving never restores Hand.
         Rectangle element = (Rectangle)sender;

         if ((_MouseCursor != element.Cursor) && (element.Cursor != Cursors.Hand))
            _MouseCursor = element.Cursor;

         element.Cursor = Cursors.Hand;
      }
      //------------------------------------------------------------------------------------------------
      void Mouse_Leave(object sender, MouseEventArgs e)
      {
         // Restores the cursor saved by Mouse_Enter, or Cursors.None if nothing has been saved
         // yet.
         Rectangle element = (Rectangle)sender;

         element.Cursor = _MouseCursor;
      }
      //------------------------------------------------------------------------------------------------
      Cursor _MouseCursor = Cursors.None;
      //------------------------------------------------------------------------------------------------
      private void MiddleLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         // A click on the middle line either grabs the handle under the pointer or places a new
         // one. When every band is already shown, the method only records the pointer position and
         // returns without grabbing or placing anything.
         int freeRec = 0;
         bool MouseInRec = false;
         int MouseOnRec = 0;
         bool recFree = false;
         _mouseVerticalPosition = e.GetPosition(Canvas).Y;
         _mouseHorizontalPosition = e.GetPosition(Canvas).X;

         //------------------------------------------------------------------------------   determine which Rectangles are free
         #region Discover Free Rec
         for (int ii = 0; ii < Data.EQControls.Count(); ii++)
         {
            #region If REC is Free
            // RecMoveShow false marks an unused band; the lowest such index is taken, so bands
            // fill in order 0, 1, 2 and so on.
            if (!Data.EQControls[ii].RecMoveShow)
            {
               freeRec = ii;
               recFree = true;
               break;
            }
            #endregion 
         }
         #endregion 
         //------------------------------------------------------------------------------   go through all rectangles to see if REC Clicked
         #region Discover Occupied Rec
         if (recFree)
         {
            // Hit test against shown handles using stored positions: X from 7 pixels left to just
            // under 10 pixels right of the stored X, and a stored Y from 186 to 204, that is, a
            // handle still near the 0 dB line at y = 200. If several match, the last one wins.
            for (int ii = 0; ii < Data.EQControls.Count(); ii++)
            {
               #region If REC Occupied and mouse inside REC
               if ((Data.EQControls[ii].RecMoveShow) &&
                   (_mouseHorizontalPosition >= GlobalVar.RecPosition[ii, 0] - 7) &&
                   (_mouseHorizontalPosition < GlobalVar.RecPosition[ii, 0] + 10) &&
                   (GlobalVar.RecPosition[ii, 1] >= 186) &&
                   (GlobalVar.RecPosition[ii, 1] <= 204) &&
                   (Data.EQControls[ii].RecMoveShow))
               {
                  MouseInRec = true;
                  MouseOnRec = ii;
               }
               #endregion 
            }

            #region If Mouse not within 10 pixels from REC
            // No handle was hit, so the free band's handle is placed with its corner 5 pixels up
            // and left of the pointer and its label 15 pixels up and left, but only if that handle
            // is hidden. Only bands 0 to 5 have a handle here.
            if (!MouseInRec)
            {
               switch (freeRec)
               {
                  case 0:
                     if (rectangleToMove.Visibility == Visibility.Hidden)
                     {
                        rectangleToMove.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 5);
                        rectangleToMove.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 5);
                        Num1.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 15);
                        Num1.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 15);
                     }
                     break;
                  case 1:
                     if (rectangleToMove2.Visibility == Visibility.Hidden)
                     {
                        rectangleToMove2.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 5);
                        rectangleToMove2.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 5);
                        Num2.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 15);
                        Num2.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 15);
                     }
                     break;
                  case 2:
                     if (rectangleToMove3.Visibility == Visibility.Hidden)
                     {
                        rectangleToMove3.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 5);
                        rectangleToMove3.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 5);
                        Num3.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 15);
                        Num3.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 15);
                     }
                     break;
                  case 3:
                     if (rectangleToMove4.Visibility == Visibility.Hidden)
                     {
                        rectangleToMove4.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 5);
                        rectangleToMove4.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 5);
                        Num4.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 15);
                        Num4.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 15);
                     }
                     break;

                  case 4:
                     if (rectangleToMove5.Visibility == Visibility.Hidden)
                     {
                        rectangleToMove5.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 5);
                        rectangleToMove5.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 5);
                        Num5.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 15);
                        Num5.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 15);
                     }
                     break;

                  case 5:
                     if (rectangleToMove6.Visibility == Visibility.Hidden)
                     {
                        rectangleToMove6.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 5);
                        rectangleToMove6.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 5);
                        Num6.SetValue(Canvas.TopProperty, _mouseVerticalPosition - 15);
                        Num6.SetValue(Canvas.LeftProperty, _mouseHorizontalPosition - 15);
                     }
                     break;
               }

               // Frequency comes from the pointer X minus 5, which the +5 in the conversion
               // cancels, and gain starts at 0 dB. The band is marked shown and counted, then
               // Rec_MouseLeftButtonDown starts a drag at once, so the same press keeps moving the
               // new handle.
               Data.EQControls[freeRec].Frequency = ConvertMousePositionToFrequency(_mouseHorizontalPosition - 5);
               Data.EQControls[freeRec].BoostCut = 0;
               GlobalVar.RecPosition[freeRec, 0] = (int.Parse(Math.Round(_mouseHorizontalPosition, 0).ToString()));
               GlobalVar.RecPosition[freeRec, 1] = (int.Parse(Math.Round(_mouseVerticalPosition, 0).ToString()));
               Data.EQControls[freeRec].RecMoveShow = true;
               Data.NumberOfRectanglesShown += 1;

               switch (freeRec)
               {
                  case 0: Rec_MouseLeftButtonDown(rectangleToMove, e); break;
                  case 1: Rec_MouseLeftButtonDown(rectangleToMove2, e); break;
                  case 2: Rec_MouseLeftButtonDown(rectangleToMove3, e); break;
                  case 3: Rec_MouseLeftButtonDown(rectangleToMove4, e); break;
                  case 4: Rec_MouseLeftButtonDown(rectangleToMove5, e); break;
                  case 5: Rec_MouseLeftButtonDown(rectangleToMove6, e); break;
               }
            }
            #endregion 

            #region If Mouse inside REC
            else
            {
               // The pointer is on an existing handle, so that handle is dragged instead of
               // placing a new one.
               switch (MouseOnRec)
               {
                  case 0:
                     Rec_MouseLeftButtonDown(rectangleToMove, e);
                     break;
                  case 1:
                     Rec_MouseLeftButtonDown(rectangleToMove2, e);
                     break;
                  case 2:
                     Rec_MouseLeftButtonDown(rectangleToMove3, e);
                     break;
                  case 3:
                     Rec_MouseLeftButtonDown(rectangleToMove4, e);
                     break;
                  case 4:
                     Rec_MouseLeftButtonDown(rectangleToMove5, e);
                     break;
                  case 5:
                     Rec_MouseLeftButtonDown(rectangleToMove6, e);
                     break;
               }
            }
            #endregion 
         }
         #endregion 
      }
      //------------------------------------------------------------------------------------------------
      private void rectangleToMove_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         // Runs when a handle is shown or hidden. It first creates the summed-curve dots the same
         // way DrawFirstSumLine does, if they do not exist yet. It then rebuilds the handle's
         // stored position from its band's frequency and gain, so the hit test in
         // MiddleLine_MouseLeftButtonDown matches the data. An exception while creating a dot
         // returns before the position is updated.
         int recIndex = 0;

         if (!Data.firstSumDrawn)
         {
            for (int i = 0; i < Data.CurvePoints; ++i)
            {
               try
               {
                  Ellipse sumOne = new Ellipse();
                  {
                     SolidColorBrush dotBrush = new SolidColorBrush();
                     dotBrush.Color = Color.FromArgb(64, 0, 0, 0);
                     sumOne.Stroke = dotBrush;
                     sumOne.Fill = dotBrush;
                     sumOne.Width = 4;
                     sumOne.Height = 4;
                     Canvas.Children.Add(sumOne);

                     Data.Sum.Add(sumOne);
                  }
               }
               catch
               {
                  return;
               }
            }

            Data.firstSumDrawn = true;
         }

         Rectangle tempRect = (Rectangle)sender;

         // Same name-to-index mapping as Rec_MouseMove; unmatched names use index 0.
         switch (tempRect.Name)
         {
            case "rectangleToMove":
               recIndex = 0;
               break;
            case "rectangleToMove2":
               recIndex = 1;
               break;
            case "rectangleToMove3":
               recIndex = 2;
               break;
            case "rectangleToMove4":
               recIndex = 3;
               break;
            case "rectangleToMove5":
               recIndex = 4;
               break;
            case "rectangleToMove6":
               recIndex = 5;
               break;
            case "rectangleToMove7":
               recIndex = 6;
               break;
            case "rectangleToMove8":
               recIndex = 7;
               break;
            case "rectangleToMove9":
               recIndex = 8;
               break;
            case "rectangleToMove10":
               recIndex = 9;
               break;
            case "rectangleToMove11":
               recIndex = 10;
               break;
            case "rectangleToMove12":
               recIndex = 11;
               break;
         }

         // Both stored values already include the -5 offset the two converters subtract.
         GlobalVar.RecPosition[recIndex, 0] = int.Parse((ConvertFrequencyToPixel(Data.EQControls[recIndex].Frequency)).ToString());
         GlobalVar.RecPosition[recIndex, 1] = int.Parse((ConvertBoostCutToPixel(Data.EQControls[recIndex].BoostCut)).ToString());
      }

      //------------------------------------------------------------------------------------------
      public event PropertyChangedEventHandler PropertyChanged;
      protected void OnPropertyChanged(string name)
      {
         // Copying to a local means a subscriber detaching between the null check and the call
         // cannot cause a null invocation.
         PropertyChangedEventHandler handler = PropertyChanged;
         if (handler != null)
         {
            handler(this, new PropertyChangedEventArgs(name));
         }
      }

      //------------------------------------------------------------------------------------------
      private decimal ConvertMousePositionToFrequency(double Frequency)
      {
         // Maps a pixel X, despite the parameter name, to a frequency with the same segment
         // interpolation and resolution bands as Rec_MouseMove. The segment is chosen by the
         // _mouseHorizontalPosition field, not by the parameter, so the caller must set that field
         // first. The loop has no break, so at a shared segment edge the later segment is used; if
         // no segment matches, the result is 0.
         decimal EQFrequency = 0;
         {
            foreach (GraphXAxis line in GlobalVar.GraphXAxises)
            {
               if (_mouseHorizontalPosition >= line.Xaxis1 && _mouseHorizontalPosition <= line.Xaxis2)
               {
                  double FrequencyValue;
                  {
                     FrequencyValue = 0;
                     FrequencyValue =
                        Math.Round(line.Frequency1 + ((line.Frequency2 - line.Frequency1) * ((Math.Round(Frequency + 0.4, 0) + 5 - line.Xaxis1) / line.Delta)), 2);
                     if (Frequency > VerticalLine_10K.X2)
                     {
                        EQFrequency = decimal.Parse((Math.Round(FrequencyValue / 100, 0) * 100).ToString());
                     }
                     else if (Frequency >= VerticalLine_1K.X2 && Frequency <= VerticalLine_10K.X2)
                     {
                        EQFrequency = decimal.Parse((Math.Round(FrequencyValue / 10, 0) * 10).ToString());
                     }
                     else if (Frequency >= VerticalLine_100.X2 && Frequency <= VerticalLine_1K.X2)
                     {
                        EQFrequency = decimal.Parse(Math.Round(FrequencyValue, 0).ToString());
                     }
                     else
                     {
                        EQFrequency = decimal.Parse(Math.Round(FrequencyValue, 1).ToString());
                     }
                  }
               } //END: if boxes within the correct XAxis
            }
         }
         // The final rounding to one decimal leaves the band results unchanged, since each already
         // has at most one decimal.
         return decimal.Parse(Math.Round(EQFrequency, 1).ToString());
      }
      //------------------------------------------------------------------------------------------
      private int ConvertFrequencyToPixel(decimal Frequency)
      {
         // Inverse of the pixel-to-frequency mapping: finds a segment whose frequency range
         // contains the value and interpolates its pixel. Example: 1500 Hz in a 1000-2000 Hz
         // segment at pixels 300 to 350 gives 300 + 50 * 500 / 1000 = 325. Without a break the
         // later matching segment wins at an edge, but both give the same pixel because each
         // segment starts where the previous one ends. A frequency below 20 Hz or above 20 kHz
         // matches none and yields -5.
         decimal Frequency1 = Frequency;
         double Pixel = 0;

         var boxes = GlobalVar.GraphXAxises;

         foreach (var box in boxes)
         {
            if (double.Parse(Frequency1.ToString()) >= box.Frequency1 && double.Parse(Frequency1.ToString()) <= box.Frequency2)
            {
               Pixel = box.Xaxis1 + (box.Delta * (double.Parse(Frequency1.ToString()) - box.Frequency1) / (box.Frequency2 - box.Frequency1));
            }
         }
         // The -5 turns the interpolated point into the handle's Canvas.Left, matching the 5-pixel
         // offset used when handles are placed; 325 becomes 320.
         Pixel = Math.Round(Pixel - 5, 0);

         return int.Parse(Pixel.ToString()); ;
      }
      //------------------------------------------------------------------------------------------
      //The following line function converts the parametric EQ data from DB to pixel
      private int ConvertBoostCutToPixel(decimal BoostCut)
      {
         // Converts gain in dB to the handle's Canvas.Top at 10 pixels per dB, with +20 dB at y =
         // 0; both branches reduce to 20 - db. Examples: 0 dB gives 195, +5 dB gives 145, -5 dB
         // gives 245. Adding 5 and applying Rec_MouseMove's gain formula returns the same dB.
         decimal db = BoostCut;
         decimal pixTemp = 0;

         if (db >= 0)
         {
            pixTemp = 20 - db;// 20 DB offset from the top of the Y Axis 
         }
         else
         {
            pixTemp = 20 + (db * -1);// 20 DB offset from the top of the Y Axis 
         }
         // Rounding to zero decimals removes any fraction left by a gain with more than one
         // decimal, so int.Parse gets a whole number.
         pixTemp = Math.Round((pixTemp * 10 - 5), 0);
         return int.Parse(pixTemp.ToString()); ;
      }
   }
}
