/*
 * Overlays a deformation readout for one point on a WPF Canvas, as either a small minimised box or
 * a larger maximised box. The minimised box exists from construction, and the maximised box is
 * created only on first maximise and then reused. The state setter swaps which box is a child, and
 * OnRender draws a leader line from the point to the maximised box. The point position and the
 * maximised box position are tracked separately, so the box can be dragged away from its point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CoreObjects {
	public class deformationBox : Canvas {
		public enum boxState {min, max};
		public deformationMaxBox dmaxb;
		public deformationMinBox dminb;
		public Point pointPos;
		private Point dmbPos;
		private boxState state_;
		private int pointNr_;
		public double defox_;
		public double defoy_;
		public double defoz_;
        private Brush defoBrush_;
        public DeformationArrow3D arrow;	//zugeordneter Deformationspfeil
        public bool hideLength;
		
		public deformationBox(int pointnr, double pointx, double pointy, double defox, double defoy, double defoz, Brush defoBrush, bool _hideLength = false) {
            hideLength = _hideLength;
			dmaxb = null;
			dminb = new deformationMinBox();
			dminb.OnMaximiseClick += new deformationMinBox.maximiseClickEvent(maximiseClick);
			pointPos = new Point(pointx,pointy);
			// Provisional only, because the first switch to max replaces it with the point
			// position plus (40,40).
			dmbPos = new Point(pointx+20, pointy+20);
			state_ = boxState.min;
			pointNr_ = pointnr;
			defox_ = defox;
			defoy_ = defoy;
			defoz_ = defoz;
            defoBrush_ = defoBrush;
			this.Children.Add(dminb);
			Canvas.SetTop(dminb, 10);
			Canvas.SetLeft(dminb, 10);
		}
			
		/// <summary>
		/// Stores the new point position without moving any child or redrawing. The boxes follow on
		/// the next movePoint or state change.
		/// </summary>
		public void Update(double pointx, double pointy, double defox, double defoy, double defoz, Brush defoBrush) {
			pointPos.X = pointx;
			pointPos.Y = pointy;
			Update(pointNr_,defox,defoy,defoz, defoBrush);
		}
		
		public void Update(int pointnr, double defox, double defoy, double defoz, Brush defoBrush) {
			pointNr_ = pointnr;
			defox_ = defox;
			defoy_ = defoy;
			defoz_ = defoz;
            defoBrush_ = defoBrush;
			// A still-minimised box has no maximised view, and the stored values are used when it
			// is created.
			if (dmaxb != null) dmaxb.Update(pointnr, defox,defoy,defoz, defoBrush);
		}

        public void Update(Brush defoBrush) {
            defoBrush_ = defoBrush;
            if (dmaxb != null) dmaxb.Update(defoBrush);
        }

        public Brush DefoBrush {
            get { return defoBrush_; }
        }

        protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			if (state_ == boxState.max) {
				// Ends 10 units inside the box corner, for example a box at (140,90) gives a line
				// ending at (150,100).
				drawingContext.DrawLine(new Pen(Brushes.Black,1),pointPos,new Point(dmbPos.X+10,dmbPos.Y+10));
			}
		}

		public boxState state {
			get { return (state_); }
			set {
				// Repeated assignment of the same state does nothing, so the children are not
				// added twice.
				if (state_ == value) return;
				state_ = value;
				if (state_ == boxState.min) {
					if (dmaxb != null) this.Children.Remove(dmaxb);
					this.Children.Add(dminb);
					Canvas.SetTop(dminb, pointPos.Y);
					Canvas.SetLeft(dminb, pointPos.X);
				} else {
					this.Children.Remove(dminb);
					if (dmaxb == null) {
						dmaxb = new deformationMaxBox(pointNr_, defox_, defoy_, defoz_, defoBrush_, hideLength);
						dmaxb.OnMinimiseClick += new deformationMaxBox.minimiseClickEvent(minimiseClick);
						dmaxb.OnBoxMove += new deformationMaxBox.boxMoveEvent(moveBox);
						dmbPos = new Point(pointPos.X+40, pointPos.Y+40);
					}
					this.Children.Add(dmaxb);
					// The minimised box is not a child in max state, so these two positions take
					// effect only when the state returns to min, where they are set again anyway.
					dmaxb.BringToFront();
					Canvas.SetTop(dmaxb, dmbPos.Y);
					Canvas.SetLeft(dmaxb, dmbPos.X);
					Canvas.SetTop(dminb, pointPos.Y+10);
					Canvas.SetLeft(dminb, pointPos.X+10);
				}
				this.InvalidateVisual();
			}
		}
		
		public void movePoint(double x, double y) {
			pointPos.X = x;
			pointPos.Y = y;
			// In max state the detached box stays where it is and only the leader line's start
			// moves.
			if (state_ == boxState.max) {
				Canvas.SetTop(dmaxb, dmbPos.Y);
				Canvas.SetLeft(dmaxb, dmbPos.X);
				Canvas.SetTop(dminb, pointPos.Y+10);
				Canvas.SetLeft(dminb, pointPos.X+10);
			} else {
				Canvas.SetTop(dminb, pointPos.Y);
				Canvas.SetLeft(dminb, pointPos.X);
			}
			this.InvalidateVisual();
		}
		
		public int pointNr {
			get {return pointNr_;}
		}
		
		private void minimiseClick() {
			state = boxState.min;
		}
		
		public void maximiseClick() {
			state = boxState.max;
		}
		
		/// <summary>
		/// Takes a relative offset, and a zero offset is ignored without redrawing. Outside max
		/// state the offset is still stored, so the box reappears at the shifted spot on the next
		/// maximise.
		/// </summary>
		private void moveBox(double x, double y) {
			if (x == 0 && y == 0) return;
			dmbPos.X += x;
			dmbPos.Y += y;
			if (state_ == boxState.max) {
				Canvas.SetTop(dmaxb, dmbPos.Y);
				Canvas.SetLeft(dmaxb, dmbPos.X);
				this.InvalidateVisual();
			}
		}
		
		/// <summary>
		/// Absolute counterpart of moveBox with no zero check. Before the first maximise, the value
		/// is overwritten with the point position plus (40,40).
		/// </summary>
		public void setBoxPos(double X, double Y) {
			dmbPos.X = X;
			dmbPos.Y = Y;
			if (state_ == boxState.max) {
				Canvas.SetTop(dmaxb, dmbPos.Y);
				Canvas.SetLeft(dmaxb, dmbPos.X);
				this.InvalidateVisual();
			}
		}
		
		public void moveBoxTo(double x, double y) {
			// Turns an absolute target into an offset, for example from (100,50) to (130,40) gives
			// moveBox(30,-10).
			moveBox(x-dmbPos.X, y-dmbPos.Y);
		}
	}
}
