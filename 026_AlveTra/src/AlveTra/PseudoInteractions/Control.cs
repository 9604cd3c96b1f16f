/*
 * Holds a control's parent, name, size, location, text and focus state. Focus and invalidation
 * requests are passed on to delegates the caller assigns; the control draws nothing itself.
 */
using System;

namespace AlveTra.PseudoInteractions
{
	public class Control
	{
		public Control Parent { get; set; }
		public PseudoDrawing.Size Size { get; set; }
		public string Name { get; set; }
		public bool Focused { get; set; }


		public Action OnFocus;
		public void Focus()
		{
			Focused = true;
			OnFocus?.Invoke();
		}

		#region Size Changes
		/// <summary>
		/// Size is replaced as a whole, so setting Height keeps the current Width. Location works
		/// the same way for Top and Left.
		/// </summary>
		public int Height { get => Size.Height;
			set => Size = new PseudoDrawing.Size(Width, value);
		}
		public int Width { get => Size.Width;
			set => Size = new PseudoDrawing.Size(value, Height);
		}
		public PseudoDrawing.Point Location { get; set; }
		public int Top { get => Location.Y;
			set => Location = new PseudoDrawing.Point(Left, value);
		}
		public int Left { get => Location.X;
			set => Location = new PseudoDrawing.Point(value, Top);
		}
		#endregion

		public Action<Rectangle> OnInvalidateRect;
		public void Invalidate(Rectangle rectangle)
		{
			OnInvalidateRect?.Invoke(rectangle);
		}
		public Action OnInvalidate;
		/// <summary>
		/// The flag does not change anything: OnInvalidate runs whenever it is assigned, and
		/// Refresh goes through here.
		/// </summary>
		public void Invalidate(bool invalidate = true)
		{
			OnInvalidate?.Invoke();
		}

		public void Update() { }

		public Rectangle ClientRectangle { get; set; }

		public string Text { get; internal set; }
		public void Refresh()
		{
			Invalidate(true);
		}
	}
}
