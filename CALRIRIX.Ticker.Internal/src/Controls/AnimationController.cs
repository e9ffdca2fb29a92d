/*
 * Drives a scrolling ticker: each stock is drawn by a Sprite, the sprites are laid end to end in
 * one off-screen bitmap along the scroll axis, and the AnimationPanel shows a window of that
 * bitmap at _bitmapPosition. A timer tick or a mouse drag moves that position. Once it travels one
 * sprite past its rest point, it snaps back and every sprite shifts to the next or previous stock,
 * so the strip appears endless. Control must be assigned first, because it hooks the panel events
 * and loads the speed table, and Stocks must be set before sprites are built. Entry points that
 * rebuild sprites or start the timer re-enter themselves on the control's thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.Ticker.Internal.Business;
using CALRIRIX.Ticker.Properties;
using CALRIRIX.GeneralFunctionLibrary;

namespace CALRIRIX.Ticker.Internal.Controls
	{

	public class AnimationController : Component
		{
		/// <summary>
		/// Each assignment adds another subscription of the Resize and mouse handlers and reapplies
		/// the speed settings to the new control's panel.
		/// </summary>
		public TickerCtrl Control
			{
			get { return _ctrl; }
			set
				{
				_ctrl = value;
				_ctrl.AnimationPanel.Resize += PanelResize;
				ConstructorInit();
				}
			}

		/// <summary>
		/// The list is kept by reference; sprites are matched to entries through
		/// Stock.IndexInCollection, which NormalizeStockIndex treats as a position in this list.
		/// </summary>
		public List<Stock> Stocks { set { _stocks = value; } }

		public enum EDirection
			{
			LEFT_TO_RIGHT,
			RIGHT_TO_LEFT,
			TOP_TO_BOTTOM,
			BOTTOM_TO_TOP
			}

		private TickerCtrl _ctrl;
		private EDirection _direction = EDirection.RIGHT_TO_LEFT;
		private List<Stock> _stocks;
		/// <summary>
		/// When true, AnimationStart returns early; it does not stop a timer that is already
		/// running.
		/// </summary>
		private bool _animationIgnoreStart;
		/// <summary>
		/// Screen position of the last processed drag point; Point.Empty marks that no drag is in
		/// progress.
		/// </summary>
		private Point _pointMouseBegin = Point.Empty;
		private Bitmap _fullBitmap;
		private Graphics _fullBitmapGraphics;
		/// <summary>
		/// Offset of the full bitmap relative to the panel; at rest it is minus one sprite, so the
		/// first sprite lies hidden before the leading edge.
		/// </summary>
		private Point _bitmapPosition = new Point(0, 0);
		private readonly List<Sprite> _sprites = new List<Sprite>();
		/// <summary>
		/// One hidden sprite before the visible ones and one spare after them give enough length
		/// for the position to range from minus two sprites to zero without showing past the
		/// bitmap's end.
		/// </summary>
		private const int ADDITIONAL_SPRITES = 2;
		/// <summary>
		/// Guards the one-time fill of the static speed table shared by all instances.
		/// </summary>
		private static readonly object LockSpeedData = new object();
		private IContainer components = null;

		/// <summary>
		/// Movement per timer tick: Pixels is how far the strip moves and Interval is assigned to
		/// the timer.
		/// </summary>
		private class SpeedData
			{
			public int Pixels { get { return (int)_pixels; } }
			public uint Interval { get { return _interval; } }
			private readonly ESpeed _speed;
			private readonly uint _pixels = 1;
			private readonly uint _interval = 30;
		
			public SpeedData (ESpeed speed, uint pixels, uint interval)
				{
				_speed = speed;
				_pixels = pixels;
				_interval = interval;
				}
			}

		public enum ESpeed
			{
			SLOWEST,
			SLOWER,
			NORMAL,
			FASTER,
			FASTEST
			}

		/// <summary>
		/// Shared across instances and filled once by LoadSpeedData; before that,
		/// UpdateAnimationDeltaAndInterval leaves the timer and delta unchanged.
		/// </summary>
		private static readonly Dictionary<ESpeed, SpeedData> _speedData = new Dictionary<ESpeed, SpeedData>();
		private ESpeed _speed = ESpeed.NORMAL;
		private bool _startPermamentlyDisabled;
		/// <summary>
		/// Default matches RIGHT_TO_LEFT: one pixel toward negative X per tick.
		/// </summary>
		private Point _animationDelta = new Point(-1, 0);
		private ThreadTimer _timer_animation;

		/// <summary>
		/// Adding itself to the container lets the container dispose this component along with its
		/// other components.
		/// </summary>
		public AnimationController (IContainer container)
			{
			container.Add(this);
			InitializeComponent();
			}

		public AnimationController ()
			{
			InitializeComponent();
			}

		/// <summary>
		/// Runs from the Control setter rather than a constructor because it needs the panel;
		/// speeds are applied before the mouse handlers are attached.
		/// </summary>
		private void ConstructorInit ()
			{
			LoadSpeedData();
			UpdateAnimationDeltaAndInterval();
			_ctrl.AnimationPanel.MouseEnter += PanelMouseEnter;
			_ctrl.AnimationPanel.MouseLeave += PanelMouseLeave;
			_ctrl.AnimationPanel.MouseDown += PanelMouseDown;
			_ctrl.AnimationPanel.MouseUp += PanelMouseUp;
			_ctrl.AnimationPanel.MouseMove += PanelMouseMove;
			_ctrl.AnimationPanel.MouseHover += PanelMouseHover;
			}
	
		#region --- Speed ------------------------------------------------------

		/// <summary>
		/// The Count check makes later calls return early, so Dictionary.Add never meets a
		/// duplicate key. NORMAL moves 1 pixel per 60 interval units, FASTER 1 per 40, and FASTEST
		/// 2 per 60, twice NORMAL's distance per tick at the same interval.
		/// </summary>
		private static void LoadSpeedData ()
			{
			lock (LockSpeedData)
				{
				if (_speedData.Count > 0)
					return;

				_speedData.Add(ESpeed.SLOWEST, new SpeedData(ESpeed.SLOWEST, 1, 100));
				_speedData.Add(ESpeed.SLOWER, new SpeedData(ESpeed.SLOWER, 1, 80));
				_speedData.Add(ESpeed.NORMAL, new SpeedData(ESpeed.NORMAL, 1, 60));
				_speedData.Add(ESpeed.FASTER, new SpeedData(ESpeed.FASTER, 1, 40));
				_speedData.Add(ESpeed.FASTEST, new SpeedData(ESpeed.FASTEST, 2, 60));
				}
			}

		/// <summary>
		/// Changing speed re-reads the table, which rewrites both the timer interval and the
		/// per-tick delta for the current direction.
		/// </summary>
		public ESpeed Speed
			{
			get { return _speed; }
			set
				{
				if (_speed == value) return;
				_speed = value;
				UpdateAnimationDeltaAndInterval();
				}
			}

		private ToolTip _tooltip;

		#endregion
		#region --- Start/Stop -------------------------------------------------

		public bool AnimationIgnoreStart
			{
			get { return _animationIgnoreStart; }
			set
				{
				_animationIgnoreStart = value;
				}
			}

		/// <summary>
		/// Starts the timer only if neither flag blocks it and there are more stocks than whole
		/// sprites fit on the panel.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public void AnimationStart ()
			{
			if (_ctrl.InvokeRequired)
				{
				_ctrl.Invoke(new MethodInvoker(AnimationStart));
				return;
				}
			if (_animationIgnoreStart)
				return;
			if (_startPermamentlyDisabled)
				return;
			if (!IsAnimationPossible())
				return;

			_timer_animation.Start();
			}

		/// <summary>
		/// Unlike AnimationStart, this runs on the caller's thread. When the strip cannot scroll,
		/// it snaps back to the rest position so the stocks sit aligned, and the panel is repainted
		/// at once.
		/// </summary>
		public void AnimationStop ()
			{
			_timer_animation.Stop();
			if (!IsAnimationPossible())
				ResetPosition();
			_ctrl.AnimationPanel.Refresh();
			}

		private bool IsAnimationPossible ()
			{
			// LEFT_TO_RIGHT and RIGHT_TO_LEFT are the first two enum values, so <= selects the
			// horizontal case. Example: a 500-pixel panel with 100-pixel sprites fits 5 whole
			// sprites, so 6 stocks scroll and 5 do not.
			var howManyCanDisplay = _direction <= EDirection.RIGHT_TO_LEFT ? _ctrl.AnimationPanel.Width / Sprite.Width : _ctrl.AnimationPanel.Height / Sprite.Height;
			return _stocks.Count > howManyCanDisplay;
			}

		public void AnimationIncreaseSpeed ()
			{
			// The increment relies on ESpeed values being consecutive from SLOWEST to FASTEST; the
			// check keeps Speed inside the table.
			if (Speed != ESpeed.FASTEST) Speed++;
			}

		public void AnimationDecreaseSpeed ()
			{
			if (Speed != ESpeed.SLOWEST) Speed--;
			}

		#endregion
		#region --- Mouse Scrolling --------------------------------------------

		private bool IsMouseScrollingPossible ()
			{
			// dealt last sprite seperatelly so can display only number of stock + 1
			return IsAnimationPossible();
			}

		public bool IsMouseScroll ()
			{
			return !_pointMouseBegin.IsEmpty;
			}

		public void MouseScroll ()
			{
			if (!IsMouseScroll())
				return;

			// No movement since the last event leaves nothing to scroll.
			if (Cursor.Position == _pointMouseBegin)
				return;
			
			// Example: a last point of (100, 50) and a cursor at (112, 53) give (12, 3); a
			// horizontal ticker then keeps (12, 0).
			var deltagPoint = new Point(Cursor.Position.X - _pointMouseBegin.X, Cursor.Position.Y - _pointMouseBegin.Y);

			switch (_direction)
				{
				case EDirection.LEFT_TO_RIGHT:
				case EDirection.RIGHT_TO_LEFT:
					deltagPoint.Y = 0;
					break;
				case EDirection.TOP_TO_BOTTOM:
				case EDirection.BOTTOM_TO_TOP:
					deltagPoint.X = 0;
					break;
				default:
					throw new Exception("Unexpected direction");
				}
			// Storing the cursor makes each move incremental, so the strip follows the cursor
			// instead of adding the whole drag distance again.
			_pointMouseBegin = Cursor.Position;
			Scroll(deltagPoint);
			}

		private void Scroll (Point delta)
			{
			// A vertical delta has X equal to 0, so only an empty delta returns here.
			if (delta.IsEmpty)
				return;
			
			SetNewBitmap(delta);
			}

		#endregion
		#region --- Bitmap Painting --------------------------------------------

		private void UpdateFullBitmapSize ()
			{
			// With no sprites, the bitmap reference is dropped; the panel keeps whatever bitmap it
			// was last given.
			if (_sprites.Count == 0)
				{
				_fullBitmap = null;
				}
			else
				{
				switch (_direction)
					{
					case EDirection.RIGHT_TO_LEFT:
					case EDirection.LEFT_TO_RIGHT:
						// The strip is one sprite high and count sprites long, or the transpose
						// for vertical scrolling.
						_fullBitmap = new Bitmap(Sprite.Width * _sprites.Count, Sprite.Height);
						break;
					case EDirection.TOP_TO_BOTTOM:
					case EDirection.BOTTOM_TO_TOP:
						_fullBitmap = new Bitmap(Sprite.Width, Sprite.Height * _sprites.Count);
						break;
					default:
						throw new Exception("Unsupported animation direction");
					}

				// A new black bitmap is allocated each time the sprite count changes, and it stays
				// black until a repaint draws sprites into it.
				_fullBitmapGraphics = Graphics.FromImage(_fullBitmap);
				_fullBitmapGraphics.FillRectangle(new SolidBrush(Color.Black), 0, 0, _fullBitmap.Width, _fullBitmap.Height);
				_ctrl.AnimationPanel.FullBitmap = _fullBitmap;
				}
			}

		/// <summary>
		/// Sprites are laid out in list order, advancing one sprite size per entry whether or not
		/// that sprite was drawn, so sprite i always lands at i times the sprite size.
		/// </summary>
		private void RepaintFullBitmap (bool forceRepaint)
			{
			var x = 0;
			var y = 0;
			for (var spriteIndex = 0; spriteIndex < _sprites.Count; spriteIndex++)
				{
				var sprite = _sprites[spriteIndex];
				// The non-short-circuit | calls IsRepaintSpriteRequired on every sprite, even when
				// forceRepaint is true.
				if (sprite.IsRepaintSpriteRequired() | forceRepaint)
					{
					// prevent AUDIT bad performance warnings
					lock (_fullBitmap)
						{
						// AnimationPanel.OnPaint locks the same bitmap while copying it, so
						// drawing here and copying there never overlap.
						sprite.RepaintSprite(_fullBitmapGraphics, new Point(x, y), forceRepaint);
						}
					}
				switch (_direction)
					{
					case EDirection.LEFT_TO_RIGHT:
					case EDirection.RIGHT_TO_LEFT:
						x += Sprite.Width;
						break;
					case EDirection.TOP_TO_BOTTOM:
					case EDirection.BOTTOM_TO_TOP:
						y += Sprite.Height;
						break;
					default:
						throw new Exception("Unsupported animation direction");
					}
				}
			}

		/// <summary>
		/// Each step redraws changed sprites, hands the current position to the panel, refreshes,
		/// and only then applies the delta, so the shown frame lags the stored position by one
		/// step.
		/// </summary>
		private void SetNewBitmap (Point delta)
			{
			if (_sprites.Count == 0)
				return;
			
			// As repainting is lenghly operation - do it outside of visable range
			RepaintFullBitmap(false);
			SetFullBitmapLocationOnPanel();
			RefreshAnimationPanel();
			RefreshPosition(delta);
			}

		private void RefreshAnimationPanel ()
			{
			// Before the handle exists there is nothing to refresh. Off the UI thread, the refresh
			// is queued with BeginInvoke and the caller does not wait for painting.
			if (_ctrl.IsHandleCreated)
				{
				if (_ctrl.InvokeRequired)
					{
					_ctrl.BeginInvoke(new MethodInvoker(RefreshAnimationPanel));
					}
				else
					_ctrl.AnimationPanel.Refresh();
				}
			}

		/// <summary>
		/// With sprites W pixels wide, the position rests at -W. Scrolling right to left by 1 per
		/// tick reaches -2W - 1, past the lower bound, so it snaps back to -W and RollStocks(-1)
		/// moves every sprite to its next stock. Scrolling the other way, X passes 0, snaps to -W,
		/// and each sprite takes its previous stock.
		/// </summary>
		private void RefreshPosition (Point delta)
			{
			if (_sprites.Count == 0)
				return;

			_bitmapPosition.Offset(delta);

			var rollStocks = false;
			var direction = 0;
			switch (_direction)
				{
				case EDirection.LEFT_TO_RIGHT:
				case EDirection.RIGHT_TO_LEFT:
					if (_bitmapPosition.X < -2 * Sprite.Width || 0 < _bitmapPosition.X)
						{
						rollStocks = true;
						// Only the sign of this step picks the roll, so a single step larger than
						// a sprite still rolls by one stock.
						direction = Math.Sign(delta.X);
						}
					break;

				case EDirection.TOP_TO_BOTTOM:
				case EDirection.BOTTOM_TO_TOP:
					if (_bitmapPosition.Y < -2 * Sprite.Height || 0 < _bitmapPosition.Y)
						{
						rollStocks = true;
						direction = Math.Sign(delta.Y);
						}
					break;

				default:
					throw new Exception("Unexpected direction");
				}

			if (rollStocks)
				{
				ResetPosition();
				RollStocks(direction);
				}
			}

		private void SetFullBitmapLocationOnPanel ()
			{
			// prevent AUDIT bad performance warning
			lock (_fullBitmap)
				{
				// Point is a value type, so the panel receives a copy; later Offset calls on
				// _bitmapPosition reach it only when this runs again.
				_ctrl.AnimationPanel.FullBitmapOffset = _bitmapPosition;
				}
			}

		#endregion
		#region --- Include/Exclude Stocks -------------------------------------

		/// <summary>
		/// Resizes the sprite set against the current Stocks list and then tries to restart the
		/// animation.
		/// </summary>
		public void AddStock (Stock stock)
			{
			UpdateSprites();
			}

		public void Clear ()
			{
			if (_ctrl.InvokeRequired)
				{
				_ctrl.Invoke(new MethodInvoker(Clear));
				return;
				}
			// The timer is stopped before the sprites are removed, and removing the last sprite
			// leaves _fullBitmap null.
			AnimationStop();
			ClearSprites();
			}

		private void ClearSprites ()
			{
			while (_sprites.Count > 0)
				RemoveSprite();
			}

		/// <summary>
		/// Adds or removes one sprite at a time at the end until the count from
		/// HowManySpritesNecessary is reached, and each step reallocates the full bitmap.
		/// AnimationStart then decides whether scrolling may resume.
		/// </summary>
		private void UpdateSprites ()
			{
			if (_ctrl.InvokeRequired)
				{
				_ctrl.Invoke(new MethodInvoker(UpdateSprites));
				return;
				}

			AnimationStop();

			int howManyRequired = HowManySpritesNecessary();
			while (_sprites.Count != howManyRequired)
				{
				if (_sprites.Count < howManyRequired)
					{
					AddSprite();
					}
				else if (_sprites.Count > howManyRequired)
					{
					RemoveSprite();
					}
				}

			AnimationStart();
			}

		/// <summary>
		/// The sprite's Updated event drives SpriteUpdated. Adding the first sprite also sets the
		/// rest position.
		/// </summary>
		private void AddSprite ()
			{
			Sprite sprite = new Sprite();
			sprite.Updated += SpriteUpdated;
			_sprites.Add(sprite);
			UpdateFullBitmapSize();
			AddSpriteUpdateStock(sprite);
			if (_sprites.Count == 1)
				{
				ResetPosition();
				}
			}

		/// <summary>
		/// Gives the new last sprite the stock that continues the sequence and refreshes the
		/// neighbours at both ends so the order wraps around the stock list. It reads sprites at
		/// count-3, count-2 and 1, so with two or more stocks those earlier sprites must already
		/// hold stocks.
		/// </summary>
		private void AddSpriteUpdateStock (Sprite lastSprite)
			{
			// new sprite is always last
			if (_stocks.Count == 1)
				{
				lastSprite.Stock = _stocks[0];
				}
			else
				{
				// replace new preceding last sprite with new preceding preceding last stock
				int newSecondToLastStockIndex = NormalizeStockIndex(_sprites[_sprites.Count - 2 - 1].Stock.IndexInCollection, 1);
				_sprites[_sprites.Count - 2].Stock = _stocks[newSecondToLastStockIndex];

				// last sprite has preceding last stock
				int newLastStockIndex = NormalizeStockIndex(_sprites[_sprites.Count - 2].Stock.IndexInCollection, 1);
				lastSprite.Stock = _stocks[newLastStockIndex];

				// first sprite has succeeding first stock
				int newFirstStockIndex = NormalizeStockIndex(_sprites[1].Stock.IndexInCollection, -1);
				_sprites[0].Stock = _stocks[newFirstStockIndex];
				}
			}

		/// <summary>
		/// Reassigns every sprite from scratch: inner sprites take stocks 0, 1, 2 in order, and the
		/// two ends take the wrapped neighbours, so 5 stocks and 4 sprites give 4, 0, 1, 2.
		/// Indexing by spriteIndex - 1 relies on the sprite count being at most the stock count
		/// plus two, which HowManySpritesNecessary ensures.
		/// </summary>
		public void StocksAdded ()
			{
			if (_ctrl.InvokeRequired)
				{
				_ctrl.Invoke(new MethodInvoker(StocksAdded));
				return;
				}
			if (_sprites.Count == 0)
				return;
			
			for (int spriteIndex = 1; spriteIndex < _sprites.Count - 1; spriteIndex++)
				{
				_sprites[spriteIndex].Stock = _stocks[spriteIndex - 1];
				}
			_sprites[0].Stock = _stocks[NormalizeStockIndex(_sprites[1].Stock.IndexInCollection, -1)];
			_sprites[_sprites.Count - 1].Stock = _stocks[NormalizeStockIndex(_sprites[_sprites.Count - 2].Stock.IndexInCollection, 1)];
			AnimationStart();
			}

		/// <summary>
		/// Drops the last sprite and resizes the bitmap to match.
		/// </summary>
		private void RemoveSprite ()
			{
			if (_sprites.Count == 0)
				return;

			Sprite lastSprite = _sprites[_sprites.Count - 1];
			_sprites.Remove(lastSprite);
			UpdateFullBitmapSize();
			}

		/// <summary>
		/// Rounds the visible count up so a partly shown sprite counts, then adds the two extras.
		/// Example with 100-pixel sprites on a 450-pixel panel: 4 plus 1 for the remainder gives 5,
		/// so 10 stocks get 7 sprites, while 3 stocks get 3 + 2 = 5.
		/// </summary>
		private int HowManySpritesNecessary ()
			{
			if (_stocks.Count == 0)
				return 0;

			int howManyCanDisplay;
			switch (_direction)
				{
				case EDirection.RIGHT_TO_LEFT:
				case EDirection.LEFT_TO_RIGHT:
					howManyCanDisplay = _ctrl.AnimationPanel.Width / Sprite.Width;
					if (_ctrl.AnimationPanel.Width % Sprite.Width > 0)
						howManyCanDisplay++;
					break;

				case EDirection.TOP_TO_BOTTOM:
				case EDirection.BOTTOM_TO_TOP:
					howManyCanDisplay = _ctrl.AnimationPanel.Height / Sprite.Height;
					if (_ctrl.AnimationPanel.Height % Sprite.Height > 0)
						howManyCanDisplay++;
					break;
				default:
					throw new Exception("Unexpected direction");
				}

			if (_stocks.Count < howManyCanDisplay)
				{
				// We are displaying last sprite as empty when stop animating, but there are no roll either
				// when rerolling so we display all the stocks, just dealing with extra/empty sprites.
				return _stocks.Count + ADDITIONAL_SPRITES;
				}

			howManyCanDisplay += ADDITIONAL_SPRITES;
			return howManyCanDisplay;
			}

		#endregion
		#region --- Rolling ----------------------------------------------------

		/// <summary>
		/// The rest position hides exactly one sprite before the leading edge and is the midpoint
		/// of the range RefreshPosition allows.
		/// </summary>
		private void ResetPosition ()
			{
			if (_sprites.Count == 0)
				return;

			switch (_direction)
				{
				case EDirection.LEFT_TO_RIGHT:
				case EDirection.RIGHT_TO_LEFT:
					_bitmapPosition.X = -Sprite.Width;
					_bitmapPosition.Y = 0;
					break;

				case EDirection.TOP_TO_BOTTOM:
				case EDirection.BOTTOM_TO_TOP:
					_bitmapPosition.X = 0;
					_bitmapPosition.Y = -Sprite.Height;
					break;

				default:
					throw new Exception("Unexpected direction");
				}
			}

		/// <summary>
		/// The delta sign is inverted, so moving toward negative coordinates advances each sprite
		/// to its next stock. With fewer than two stocks it returns before the modulo, and sprites
		/// without a stock are skipped.
		/// </summary>
		private void RollStocks (int direction)
			{
			if (_stocks.Count < 2)
				return;

			direction = -direction;
			foreach (Sprite sprite in _sprites)
				{
				if (sprite.Stock == null)
					continue;

				int stockIndex = NormalizeStockIndex(sprite.Stock.IndexInCollection, direction);
				sprite.Stock = _stocks[stockIndex];
				}
			}

		/// <summary>
		/// C# % keeps the sign of the left operand, so negative results are shifted up. Example
		/// with 5 stocks: 0 + -1 gives -1, which maps to 4, and 4 + 1 gives 0. With no stocks, %
		/// throws DivideByZeroException.
		/// </summary>
		private int NormalizeStockIndex (int startIndex, int offset)
			{
			int inderIndex = (startIndex + offset) % _stocks.Count;
			if (inderIndex < 0)
				inderIndex = _stocks.Count + inderIndex;
			return inderIndex;
			}

		#endregion
		#region --- Events -----------------------------------------------------

		private void PanelMouseHover (object sender, EventArgs e)
			{
			DisplayTooltip();
			}

		private void PanelMouseMove (object sender, MouseEventArgs e)
			{
			MouseScroll();
			}

		private void PanelMouseUp (object sender, MouseEventArgs e)
			{
			MouseScrollStop();
			}

		/// <summary>
		/// Only the left button starts a drag, while any button release ends it.
		/// </summary>
		private void PanelMouseDown (object sender, MouseEventArgs e)
			{
			if (e.Button != MouseButtons.Left)
				return;

			MouseScrollStart();
			}

		/// <summary>
		/// PanelMouseEnter stops the timer while the cursor is over the panel; leaving resumes it
		/// through the usual start checks.
		/// </summary>
		private void PanelMouseLeave (object sender, EventArgs e)
			{
			AnimationStart();
			}

		/// <summary>
		/// Returns early until a sprite has created the full bitmap; Show calls it directly. When
		/// all stocks fit, it parks the strip at rest and blanks the last sprite. It then repaints
		/// every sprite, because the bitmap may have been reallocated.
		/// </summary>
		private void PanelResize (object sender, EventArgs e)
			{
			if (_fullBitmap == null)
				return;

			UpdateSprites();
			if (!IsAnimationPossible()) { ResetPosition(); }
			MakeLastSpriteInvisible(!IsAnimationPossible());
			RepaintFullBitmap(true);
			SetFullBitmapLocationOnPanel();
			_ctrl.AnimationPanel.Invalidate();
			}

		/// <summary>
		/// After resize last sprite is not displayed, just black rectangle instead.
		/// </summary>
		private void MakeLastSpriteInvisible (bool invisible)
			{
			if (_sprites.Count == 0)
				return;

			_sprites[_sprites.Count - 1].DisplayBlackBackground = invisible;
			}
		#endregion
		#region --- Design -----------------------------------------------------

		/// <summary>
		/// The tooltip and timer are owned by components, so Dispose releases them. The interval
		/// set here is replaced from the speed table once Control is assigned.
		/// </summary>
		private void InitializeComponent ()
			{
			components = new Container();
			_tooltip = new ToolTip(components);
			_timer_animation = new ThreadTimer(components);
			_tooltip.AutomaticDelay = 1000;
			_tooltip.AutoPopDelay = 1000;
			_tooltip.InitialDelay = 1000;
			_tooltip.ReshowDelay = 200;
			_timer_animation.Interval = 50;
			_timer_animation.Tick += TimerAnimationTick;
			}

		protected override void Dispose (bool disposing)
			{
			if (disposing)
				if (components != null) components.Dispose();
			base.Dispose(disposing);
			}

		#endregion

		private void PanelMouseEnter (object sender, EventArgs e)
			{
			AnimationStop();
			}

		#region --- Direction --------------------------------------------------

		/// <summary>
		/// Switching direction changes the axis and sign of the delta, resets the position for the
		/// new axis, and reshapes the full bitmap, which starts black again.
		/// </summary>
		public EDirection Direction
			{
			get { return _direction; }
			set
				{
				if (_direction == value) return;

				_direction = value;
				UpdateAnimationDeltaAndInterval();
				ResetPosition();
				UpdateFullBitmapSize();
				}
			}

		#endregion

		/// <summary>
		/// Returns early when every stock already fits, so a static ticker cannot be dragged.
		/// Otherwise it records the start point and shows a resize cursor along the scroll axis.
		/// </summary>
		public void MouseScrollStart ()
			{
			if (!IsMouseScrollingPossible())
				return;

			_pointMouseBegin = Cursor.Position;
			switch (_direction)
				{
				case EDirection.LEFT_TO_RIGHT:
				case EDirection.RIGHT_TO_LEFT:
					_ctrl.AnimationPanel.Cursor = Cursors.SizeWE;
					break;
				case EDirection.TOP_TO_BOTTOM:
				case EDirection.BOTTOM_TO_TOP:
					_ctrl.AnimationPanel.Cursor = Cursors.SizeNS;
					break;
				default:
					throw new Exception("Unexpected direction");
				}
			}

		public void MouseScrollStop ()
			{
			_pointMouseBegin = Point.Empty;
			_ctrl.AnimationPanel.Cursor = Cursors.Default;
			}

		/// <summary>
		/// Converts the cursor to panel coordinates and removes the bitmap offset to get a position
		/// on the full strip. Example with 100-pixel sprites at rest (offset -100): client x 30
		/// becomes 130, which is sprite 1. When scrolling is impossible, the blanked last sprite
		/// yields null.
		/// </summary>
		public Stock GetStockForMousePosition ()
			{
			if (_sprites.Count == 0)
				return null;
			
			Point point = _ctrl.AnimationPanel.PointToClient(Cursor.Position);
			point.Offset(-_bitmapPosition.X, -_bitmapPosition.Y);
			int spriteIndex;
			switch (_direction)
				{
				case EDirection.LEFT_TO_RIGHT:
				case EDirection.RIGHT_TO_LEFT:
					spriteIndex = point.X / Sprite.Width;
					break;
				case EDirection.TOP_TO_BOTTOM:
				case EDirection.BOTTOM_TO_TOP:
					spriteIndex = point.Y / Sprite.Height;
					break;
				default:
					throw new Exception("Unexpected direction");
				}

			if (spriteIndex > _sprites.Count - 1)
				return null;

			if (!IsAnimationPossible() && spriteIndex == _sprites.Count - 1)
				return null;

			return _sprites[spriteIndex].Stock;
			}

		private void DisplayTooltip ()
			{
			Stock stock = GetStockForMousePosition();
			if (stock == null)
				{
				// Empty text clears the tooltip when the cursor is not over a stock.
				_tooltip.SetToolTip(_ctrl.AnimationPanel, "");
				}
			else
				{
				string message = stock.Symbol;
				_tooltip.SetToolTip(_ctrl.AnimationPanel, message);
				}
			}

		public bool StartPermamentlyDisabled
			{
			get { return _startPermamentlyDisabled; }
			set
				{
				_startPermamentlyDisabled = value;
				if (_startPermamentlyDisabled)
					AnimationStop();
				else
					AnimationStart();
				}
			}

		/// <summary>
		/// Returns early until the speed table is loaded. Pixels becomes the per-tick delta, with
		/// axis and sign chosen by the direction.
		/// </summary>
		private void UpdateAnimationDeltaAndInterval ()
			{
			if (_speedData.ContainsKey(_speed))
				{
				SpeedData speedData = _speedData[_speed];
				_timer_animation.Interval = speedData.Interval;
				switch (_direction)
					{
					case EDirection.LEFT_TO_RIGHT:
						_animationDelta = new Point(speedData.Pixels, 0);
						break;
					case EDirection.RIGHT_TO_LEFT:
						_animationDelta = new Point(-1 * speedData.Pixels, 0);
						break;
					case EDirection.TOP_TO_BOTTOM:
						_animationDelta = new Point(0, speedData.Pixels);
						break;
					case EDirection.BOTTOM_TO_TOP:
						_animationDelta = new Point(0, -1 * speedData.Pixels);
						break;
					}
				}
			}

		/// <summary>
		/// While the timer runs, sprite changes are picked up by the next tick's RepaintFullBitmap
		/// instead.
		/// </summary>
		private void SpriteUpdated (object sender, EventArgs e)
			{
			// only do repaint if animation stoped as repaint means pause of scrolling
			if (!_timer_animation.Stopped)
				return;
			
			// reflect the change made to the Sprite
			RepaintFullBitmap(false);
			RefreshAnimationPanel();
			}

		/// <summary>
		/// Each tick moves the strip by the current speed delta.
		/// </summary>
		private void TimerAnimationTick (object sender, EventArgs e)
			{
			Scroll(_animationDelta);
			}

		/// <summary>
		/// Runs the resize path without an event, which returns early until the full bitmap exists.
		/// </summary>
		public void Show ()
			{
			PanelResize(null, null);
			}
		}
	}
