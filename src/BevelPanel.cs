using System.Drawing;
using System.Windows.Forms;

internal sealed class BevelPanel : Control
{
    private BevelStyle bevelStyle;
	private BorderStyle borderStyle;
	private Color shadowColor = SystemColors.ButtonShadow;
	private Color highlightColor = SystemColors.ButtonHighlight;

	public BevelPanel()
	{
	}

	/// <summary>
	/// base.OnPaint raises Paint first, so the border is drawn over anything the handlers paint.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		switch (borderStyle)
		{
			case BorderStyle.Frame:
				using (Pen pen = new Pen(SystemColors.WindowFrame))
				{
					// A 1-pixel pen covers Width + 1 columns, so Width - 1 keeps the right and
					// bottom edges visible; at Width 328 the frame spans x 0 to 327.
					e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
				}
				break;
			case BorderStyle.Flat:
				ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(1, 1, Width - 2, Height - 2), Border3DStyle.Flat);
				break;
			// Each side style paints a 2-pixel etched line: shadow on the upper or left row,
			// highlight below or right of it.
			case BorderStyle.Top:
				using (Pen shadow = new Pen(shadowColor))
				{
					e.Graphics.DrawLine(shadow, 0, 0, Width, 0);
				}
				using (Pen highlight = new Pen(highlightColor))
				{
					e.Graphics.DrawLine(highlight, 0, 1, Width, 1);
				}
				break;
			case BorderStyle.Bottom:
				using (Pen shadow = new Pen(shadowColor))
				{
					e.Graphics.DrawLine(shadow, 0, Height - 2, Width, Height - 2);
				}
				using (Pen highlight = new Pen(highlightColor))
				{
					e.Graphics.DrawLine(highlight, 0, Height - 1, Width, Height - 1);
				}
				break;
			case BorderStyle.Left:
				using (Pen shadow = new Pen(shadowColor))
				{
					e.Graphics.DrawLine(shadow, 0, 0, 0, Height);
				}
				using (Pen highlight = new Pen(highlightColor))
				{
					e.Graphics.DrawLine(highlight, 1, 0, 1, Height);
				}
				break;
			case BorderStyle.Right:
				using (Pen shadow = new Pen(shadowColor))
				{
					e.Graphics.DrawLine(shadow, Width - 2, 0, Width - 2, Height);
				}
				using (Pen highlight = new Pen(highlightColor))
				{
					e.Graphics.DrawLine(highlight, Width - 1, 0, Width - 1, Height);
				}
				break;
			case BorderStyle.None:
				// Only the designer gets an outline, so a panel with no border can still be found
				// there.
				if (DesignMode)
				{
					ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(0, 0, Width - 1, Height - 1), Border3DStyle.RaisedInner);
				}
				break;
		}
	}
}

internal enum BevelStyle
{
	Lowered = 0,
	Raised = 1
}

/// <summary>
/// Declared in the global namespace, so in this assembly it hides System.Windows.Forms.BorderStyle
/// wherever both are in scope.
/// </summary>
internal enum BorderStyle
{
	/// <summary>
	/// Zero, so a borderStyle field left unset paints a frame.
	/// </summary>
	Frame = 0,
	Flat = 1,
	Top = 2,
	Bottom = 3,
	Left = 4,
	Right = 5,
	None = 6
}
